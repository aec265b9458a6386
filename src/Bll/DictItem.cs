/*
 * Gives business-layer access to dictionary items, mostly by forwarding to one shared data-layer
 * object. Several lookups read the whole item list of a dictionary and pick from it in memory: the
 * enum map, the root item and the default key. Display values come from LocalDictionaryDataItem
 * wrapping an item. Alias-based lookups first resolve the dictionary through Dictionary, then use
 * its DictGlobalCode as the item list key. The language-resource domain ID returned here is also
 * used by Dictionary when it registers dictionary names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Services.Dictionary.DAL;
using VALRELIO.Runtime.Ioc.Dictionary.Model;

namespace VALRELIO.Services.Dictionary.Bll
{
    public class DictItem
    {
        private static readonly VALRELIO.Services.Dictionary.DAL.DictItem dictItemDAL = new VALRELIO.Services.Dictionary.DAL.DictItem();

        public static bool Insert(DictItemInfo info)
        {
            return dictItemDAL.Insert(info);
        }

        public static bool Update(DictItemInfo info)
        {
            return dictItemDAL.Update(info);
        }

        public static bool UpdateOrder(string dictItemGuid, int dispOrder)
        {
            return dictItemDAL.UpdateOrder(dictItemGuid, dispOrder);
        }

        public static DictItemInfo GetSingleDictItemById(string dictItemGuid)
        {
            return dictItemDAL.GetSingleDictItemByGId(dictItemGuid);
        }

        public static bool Delete(long ID)
        {
            return dictItemDAL.Delete(ID);
        }

        /// <summary>
        /// Looks the item up by dictionary GUID and key, then deletes it by its numeric ID, so two
        /// data-layer calls are made.
        /// </summary>
        public static bool Delete(string dictGuid, string itemKey)
        {
            var info = GetSingleDictItem(dictGuid, itemKey);
            return dictItemDAL.Delete(info.ID);

        }

        /// <summary>
        /// 查询给定字典树的列表（不是树，是列表）
        /// </summary>
        /// <param name="dictGuid"></param>
        /// <returns></returns>
        public static List<DictItemInfo> GetListDictItemByDictGid(string dictGuid, bool isApplication = false)  //lofcode:RESOURCE-PUB
        {
            // isApplication is passed through unchanged, while the in-class lookups below always
            // pass false.
            return dictItemDAL.GetListDictItemByDictGid(dictGuid, isApplication);//lofcode:RESOURCE-PUB
        }
        /// <summary>
        /// 获取枚举字典
        /// </summary>
        /// <param name="dictGuid"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetEnumDictItem(string dictGuid)
        {
            // Builds a key-to-display-value map, where ToDictionary throws ArgumentException when
            // two items share an ItemKey and an empty list gives an empty map.
            var itemInfoList = dictItemDAL.GetListDictItemByDictGid(dictGuid, false);  //lofcode:RESOURCE-PUB
            return itemInfoList.Select(p =>
                                           {
                                               return new { p.ItemKey, new LocalDictionaryDataItem(p).ItemValue };
                                           }).ToDictionary(p => p.ItemKey, p => p.ItemValue);
        }

        public static Dictionary<string, string> GetEnumDictItem(string domainGUID, string dictAliasKey)
        {
            // Resolves the dictionary by domain and alias, then reuses its DictGlobalCode as the
            // dictionary GUID for the item list; this lookup skips the language substitution done
            // by the single-argument dictionary overload.
            var dictInfo = Dictionary.GetSingleDictionaryInfoByGuid(domainGUID, dictAliasKey);
            return GetEnumDictItem(dictInfo.DictGlobalCode);
        }

        /// <summary>
        /// 根据序列ID获取字典条目
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static DictItemInfo GetSingleDictItemBySequenceID(long id)
        {

            return dictItemDAL.GetSingleDictItemBySequenceID(id);

        }

        /// <summary>
        /// 获取字典条目
        /// </summary>
        /// <param name="dictGuid">字典条目</param>
        /// <param name="itemkey"></param>
        /// <returns></returns>
        public static DictItemInfo GetSingleDictItem(string dictGuid, string itemkey)
        {
            return dictItemDAL.GetSingleDictItem(dictGuid, itemkey);
        }

        public static DictItemInfo GetSingleRootDictItem(string dictGuid)
        {
            var list = dictItemDAL.GetListDictItemByDictGid(dictGuid, false);//lofcode:RESOURCE-PUB
            if (list.Count > 0)
            {
                // SingleOrDefault returns null when no item has TreeLevel 0 and throws
                // InvalidOperationException when more than one does.
                var info = list.SingleOrDefault(p => p.TreeLevel == 0);
                if (!object.Equals(info, null))
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取字典条目值
        /// </summary>
        /// <param name="dictGuid">字典条目</param>
        /// <param name="itemkey"></param>
        /// <returns></returns>
        public static string GetDictItemValue(string dictGuid, string itemkey)
        {
            // The value comes from LocalDictionaryDataItem rather than the raw item, the same
            // mapping GetEnumDictItem uses.
            var info = dictItemDAL.GetSingleDictItem(dictGuid, itemkey);
            return new LocalDictionaryDataItem(info).ItemValue;
        }

        /// <summary>
        /// 根据字典GUID获取字典默认项
        /// </summary>
        /// <param name="dictGuid"></param>
        /// <returns></returns>
        public static string GetDefaultDictItemKey(string dictGuid)
        {
            var listDictItem = dictItemDAL.GetListDictItemByDictGid(dictGuid, false);//lofcode:RESOURCE-PUB
            // SingleOrDefault throws InvalidOperationException if more than one item is flagged
            // default. With none flagged, the first item in the returned order is used, and an
            // empty list makes the indexer throw ArgumentOutOfRangeException.
            DictItemInfo dictItem = listDictItem.Where(p => p.IsDefaultItem).SingleOrDefault();
            if (dictItem == null)
            {
                dictItem = listDictItem[0];
            }
            return dictItem.ItemKey;
        }

        /// <summary>
        /// 根据指定字典项GUID获取该节点下的树状结构
        /// </summary>
        /// <param name="parentGuid"></param>
        /// <returns></returns>
        public static List<DictItemInfo> GetListTreeByParentGuid(string parentGuid)
        {
            return dictItemDAL.GetListTreeByParentGuid(parentGuid);
        }

        /// <summary>
        /// 根据GUID获取字典项子节点个数
        /// </summary>
        /// <param name="itemGuid"></param>
        /// <returns></returns>
        public static int GetDictItemChildCountByItemGuid(string itemGuid)
        {
            return dictItemDAL.GetDictItemChildCountByItemGuid(itemGuid);

        }

        #region 多语言

        /// <summary>
        /// Fixed domain ID for the resource strings that hold dictionary names;
        /// Dictionary.RegistDictionary stamps it on each name it inserts.
        /// </summary>
        public static string GetDictionaryServiceLangResDomain()
        {
            return "8631A8BB-205F-47A0-88D6-0E6E3A74FAEC";
        }

        public static List<MultiLangInfo> GetMultiLang(string guid)
        {
            return dictItemDAL.GetMultiLang(guid);
        }
        #endregion
    }
}
