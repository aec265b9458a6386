/*
 * Gives business-layer access to dictionary definitions, forwarding most calls to one shared
 * data-layer object. The single-GUID lookup also loads the dictionary's multi-language entries and
 * swaps in the texts for the current user's language, and GetDictionaryName builds on it. The
 * domain-and-alias lookups return what the data layer gives. Registration writes the name as a
 * resource string first and the dictionary row second.
 */
using System.Collections.Generic;
using VALRELIO.Services.Dictionary.DAL;
using VALRELIO.Runtime.Ioc.Dictionary.Model;
using VALRELIO.Services.Lang;

namespace VALRELIO.Services.Dictionary.Bll
{
    /// <summary>
    ///  字典表的业务层代码
    /// </summary>
    public class Dictionary
    {
        private static readonly VALRELIO.Services.Dictionary.DAL.Dictionary dictDAL = new VALRELIO.Services.Dictionary.DAL.Dictionary();

        public static bool Insert(DictionaryInfo info)
        {
            return dictDAL.Insert(info);
        }

        public static bool Update(DictionaryInfo info)
        {
            return dictDAL.Update(info);
        }
       
        public static DictionaryInfo GetSingleDictionaryInfoByGuid(string dictGuid)
        {
            var dictInfo = dictDAL.GetSingleDictionaryInfoByGuid(dictGuid);
            if (dictInfo != null)
            {
                // The texts of the entry that matches the user's preferred language replace the
                // name and fill the description and defaults; otherwise the stored name is kept.
                dictInfo.MultiLangProperties = dictDAL.GetMultiLang(dictGuid);
                
                foreach (MultiLangInfo lang in dictInfo.MultiLangProperties)
                {
                    // LangID is compared as a string against the preference ID's ToString form,
                    // and the break makes the first match win.
                    if (lang.LangID == LangContext.CurrentUserPreferenceLanguageID.ToString())
                    {
                        dictInfo.DictName = lang.Value;
                        dictInfo.DictDesc = lang.Desc;
                        dictInfo.DictDefaultName = lang.DefaultValue;
                        dictInfo.DictDefaultDesc = lang.DefaultDesc;
                        break;
                    }
                }
            }
            return dictInfo;
        }

        /// <summary>
        /// Returns the data-layer result as is, with no multi-language substitution and no
        /// MultiLangProperties fill.
        /// </summary>
        public static DictionaryInfo GetSingleDictionaryInfoByGuid(string domainGuid, string dictAliasKey)
        {
            return dictDAL.GetSingleDictionaryInfoByGuid(domainGuid, dictAliasKey);
        }

        public static List<DictionaryInfo> GetListDictionaryInfo(string catgGuid)
        {
            return dictDAL.GetListDictionaryInfo(catgGuid);
        }

        public static bool Delete(string dictGuid)
        {
            return dictDAL.Delete(dictGuid);
        }
        /// <summary>
        /// 根据字典Guid获取字典名称
        /// </summary>
        /// <param name="dictGuid"></param>
        /// <returns></returns>
        public static string GetDictionaryName(string dictGuid)
        {
            // Goes through the localizing lookup, so the name is in the user's preferred language
            // when an entry exists for it.
            var info = GetSingleDictionaryInfoByGuid(dictGuid);
            return info.DictName;
        }

        /// <summary>
        /// 根据域Guid与字典别名获取字典名称
        /// </summary>
        /// <param name="domainGuid"></param>
        /// <param name="dictAliasKey"></param>
        /// <returns></returns>
        public static string GetDictionaryName(string domainGuid, string dictAliasKey)
        {
             // Reads straight from the data layer: the name is the resource string in the user's
             // preferred language that the alias lookup joins.
             var info = dictDAL.GetSingleDictionaryInfoByGuid(domainGuid, dictAliasKey);
             return info.DictName;
        }

        /// <summary>
        /// Inserts the name and description as a resource string in the system work language, keyed
        /// by the dictionary GUID within the dictionary service's language domain, and then inserts
        /// the dictionary row.
        /// </summary>
        public static bool RegistDictionary(string dictGuid, string catgGuid, DictValueType keyType, DictValueType valueType, string dictName, string dictDesc)
        {
            bool rs = false;
            DictionaryInfo info = new DictionaryInfo();
            // The same GUID becomes the resource StringID, and GetSingleDictionaryInfoByGuid later
            // passes this GUID to GetMultiLang.
            info.DictGlobalCode = dictGuid;
            info.ModuleFullCode = catgGuid;
            info.DictKeyType = (int)keyType;
            info.DictValueType = (int)valueType;
            var dbRsInfo = LangFactory.GetEmptyResourceStringInfo();
            dbRsInfo.LangResDomainID=DictItem.GetDictionaryServiceLangResDomain();
            dbRsInfo.StringID = dictGuid;
            dbRsInfo.LangID = LangContext.SystemWorkLanguageID;
            dbRsInfo.ResValue = dictName;
            dbRsInfo.ResDesc = dictDesc;
           

            rs = LangFactory.GetDbResourceManager().Insert(dbRsInfo);
            // The dictionary row is written only when the resource insert returned true, and false
            // from either step makes the method return false.
            if (rs)
            {
                rs = Insert(info);
            }

            return rs;
        }

        /// <summary>
        /// Shorthand overload with integer keys and string values.
        /// </summary>
        public static bool RegistDictionary(string dictGuid, string catgGuid, string dictName, string dictDesc)
        {
            return RegistDictionary(dictGuid, catgGuid, DictValueType.INT, DictValueType.STRING, dictName, dictDesc);
        }

        public static List<MultiLangInfo> GetMultiLang(string guid)
        {
            return dictDAL.GetMultiLang(guid);
        }
    }
}
