/*
 * Provides static entry points for the dictionary service and builds GSQL scripts that write
 * dictionaries, their items and their translated strings. Lookups and the process-wide language
 * and connection settings are passed on to LocalDictionaryFactory, LangContext and DbConnection.
 * GetDictionaryGsql first deletes a fixed F_ID range, then inserts each dictionary with IDs
 * counted up from minID, and walks each item tree depth first through InsertDictItemSql and
 * InsertLangRes. GetPublishDictionaryGsql instead emits guarded inserts that skip rows already
 * present and take their IDs from the database when the script runs, through
 * InsertPublishDictItemSql and InsertPublishLangRes. Input strings placed between quotes are
 * passed through EscapeSqlText first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALRELIO.Runtime.Ioc;
using VALRELIO.Runtime.Ioc.Dictionary.Model;
using VALRELIO.Runtime.Ioc.Dictionary;
using System.Globalization;
using VALRELIO.Services.Lang;
using VALRELIO.Services.Dictionary.DAL;
using VALRELIO.Runtime.Ioc.Dictionary.DTO;
namespace VALRELIO.Services.Dictionary
{
    public class DictionaryFactory
    {
        /// <summary>
        /// Returns null when no record matches the key, because LocalDictionaryFactory treats an
        /// empty loaded GuidKey as not found.
        /// </summary>
        public static IDictionary GetDictionary(string dictGuidKey)
        {
            return LocalDictionaryFactory.GetDictionary(dictGuidKey);
        }

        /// <summary>
        /// Unlike the single-key overload, this one returns a LocalDictionary object whatever the
        /// lookup finds. If the loaded record is null or has an empty global code, the error
        /// appears only on item access, as EDictionaryServiceException from LocalDictionary's
        /// validation.
        /// </summary>
        public static IDictionary GetDictionary(string dictDomain, string dictAliasKey)
        {
            return LocalDictionaryFactory.GetDictionary(dictDomain, dictAliasKey);
        }

        /// <summary>
        /// Builds one dictionary for each DictionaryInfo in the category by wrapping the record
        /// already loaded, so no lookup by key is made per dictionary; items still load lazily when
        /// first read.
        /// </summary>
        public static List<IDictionary> GetAllDictByCategGuid(string categGuid)
        {           
            List<DictionaryInfo> list = Bll.Dictionary.GetListDictionaryInfo(categGuid);
            List<IDictionary> newList = new List<IDictionary>();
            foreach (var info in list)
            {
                newList.Add(LocalDictionaryFactory.GetDictionary(info));
            }
            return newList;
        }
        /// <summary>
        ///  设置当前语言的local网站程序记录
        /// </summary>
        /// <param name="simpleLangName">简单语言描述，eg：zh-cn\en-us</param>
        public static void SetDictUserPreferenceLanguageID(string simpleLangName)
        {
            var cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(simpleLangName);
            int langId = 2052;
            if (cultureInfo != null)
            {
                langId = cultureInfo.LCID;
            }
            // LangContext stores the culture's LCID, and LocalDictionary.Name later compares it,
            // as a string, against MultiLangInfo.LangID to pick the display name.
            LangContext.SetCurrentUserPreferenceLanguageID(langId);
        }

        /// <summary>
        /// The defaults target SQL Server through the System.Data.SqlClient provider; all three
        /// values are passed unchanged to DbConnection.StudioConnectionString.
        /// </summary>
        public static void SetStudioConnectionString(string connString, string sProviderName = "System.Data.SqlClient", string sDatabaseType = "Microsoft SQL Server")
        {
            DbConnection.StudioConnectionString(connString, sProviderName, sDatabaseType);
        }
        /// <summary>
        /// 作为服务器端的方式生成字典的GSQL脚本
        /// </summary>
        /// <param name="list">字典列表</param>
        /// <param name="minID">开始id值</param>
        /// <param name="maxID">结束id值</param>
        /// <returns></returns>
        public static string GetDictionaryGsql(List<StudioDictionary> list,int minID=1000,int maxID=9999)
        {
            // Item IDs and dictionary IDs both start at minID but advance separately; nextItemID is
            // passed by ref and counts every item in every dictionary.
            int nextItemID = minID;
            // This guard counts dictionaries (1000..9999 allows up to 8999); the item IDs taken
            // from nextItemID are checked against maxID once the script is written.
            if (list.Count > (maxID - minID))
            {
                throw new Exception("分配sequence序列越界！");
            }
            StringBuilder sbGsql = new StringBuilder();
            // The header removes every dictionary and item row whose F_ID lies between minID and
            // maxID before anything is inserted, so rows an earlier run wrote in that range are
            // gone before the new ones go in. @VALUE then holds the category ID looked up for each
            // dictionary.
            sbGsql.AppendFormat("declare @VALUE NUMBER(19,0);\nDELETE FROM T_DIC_DICTIONARY WHERE F_ID between {0} and {1};\nDELETE FROM T_DIC_DICTITEM WHERE  F_ID between {0} and {1};\n ", minID, maxID);
            foreach (var item in list)
            {
                // Looks up the category by full code; when no row matches, max(F_ID) is null and
                // isnull turns it into 1. TO_CHAR(@VALUE) is then stored as the dictionary's
                // module code.
                sbGsql.AppendFormat("SELECT @VALUE=isnull(max(F_ID),1) FROM T_DIC_CATEGORY where F_FULL_CODE='{0}';\n", EscapeSqlText(item.CatgGuid));
                // F_ID is the current minID, so with the defaults the first dictionary gets 1000
                // and the next one 1001.
                sbGsql.AppendFormat("INSERT INTO T_DIC_DICTIONARY (F_DICT_GLOBAL_CODE,F_DICT_ALISE_CODE,F_MODULE_FULL_CODE,F_DICTITEM_CODE_TYPE ,F_DICTITEM_VALUE_TYPE,F_IS_SHOW,F_IS_SYSTEM,F_STOP_FLAG,F_DISP_ORDER,F_ID)VALUES('{0}','{1}',TO_CHAR(@VALUE),{3},{4},{5},{6},{7},{8},{9});\n", EscapeSqlText(item.DictGuidKey), EscapeSqlText(item.DictAliaskey), 0, item.DictKeyType, item.DictValueType, 1, 1, 0, 0, minID);
                // Translations for the dictionary itself are keyed by its global code.
                sbGsql.Append(InsertLangRes(item.DictGuidKey, item.MultiLangProperties));
                if (item.AllRootDataItem != null && item.AllRootDataItem.Count > 0)
                {
                    sbGsql.Append(InsertDictItemSql(item.DictGuidKey, item.AllRootDataItem, ref nextItemID));
                }
                // minID doubles as the dictionary counter from here on. The header's DELETE range
                // was already formatted with the starting value, so changing it does not affect
                // that range.
                minID++;
            }
            // Example: with minID 1000 and three items in total, nextItemID ends at 1003 and the
            // last ID used is 1002. The check fails only when the last item ID assigned exceeds
            // maxID, and only after the whole script has been built.
            if (nextItemID - 1 > maxID)
            {
                throw new Exception("分配sequence序列越界！");
            }
            return sbGsql.ToString();
        }

        /// <summary>
        /// Doubles each single quote, so it's becomes it''s inside a quoted literal. A null passes
        /// through, and AppendFormat writes it as empty text, giving ''.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns an empty string when there are no translations, so callers can append the result
        /// without checking. Otherwise it deletes all existing resource strings for stringID and
        /// inserts one row per language.
        /// </summary>
        private static string InsertLangRes(string stringID, List<MultiLangInfo> list)
        {
            StringBuilder sb = new StringBuilder();
            if (list != null && list.Count > 0)
            {
                sb.AppendFormat("DELETE FROM T_LANG_RESSTRING WHERE F_STRINGID='{0}';\n", EscapeSqlText(stringID));
                foreach (var item in list)
                {
                    // lcId keeps this starting value only if the culture lookup yields null;
                    // otherwise a language name such as zh-cn is turned into that culture's LCID.
                    int lcId = 9;
                    var cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(item.LangName);
                    if (cultureInfo != null)
                    {
                        lcId = cultureInfo.LCID;
                    }
                    // The resource domain is fetched from Bll again for each row written; the four
                    // text fields come from the MultiLangInfo entry.
                    sb.AppendFormat("INSERT INTO T_LANG_RESSTRING (F_RESDOMAIN_ID,F_STRINGID,F_LANG_ID,F_VALUE,F_DESC,F_DEFAULT_VAULE,F_DEFAULT_DESC )VALUES('{0}','{1}',{2},'{3}','{4}','{5}','{6}');\n", Bll.DictItem.GetDictionaryServiceLangResDomain(), EscapeSqlText(stringID), lcId, EscapeSqlText(item.Value), EscapeSqlText(item.Desc), EscapeSqlText(item.DefaultValue), EscapeSqlText(item.DefaultDesc));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Recursive depth-first writer: each item is followed by its translations and then its
        /// children. nextItemID is shared by ref so every item gets a unique F_ID across the tree.
        /// </summary>
        private static string InsertDictItemSql(string dictGuid, List<StudioDataItem> list, ref int nextItemID, StudioDataItem parentDataItem = null)
        {
            StringBuilder sb = new StringBuilder();
            if (list != null && list.Count > 0)
            {
                // dispOrder restarts at 1 for each list of siblings, so display order is the
                // position among siblings and not across the whole dictionary.
                int dispOrder = 1;
                foreach (var item in list)
                {
                    string dictItemGuid = item.DictItemGuid;
                    // Root items get an empty parent code, which also leaves treePath empty and
                    // the level at 0 below.
                    string dictItemParentGuid = object.Equals(parentDataItem, null) ? "" : parentDataItem.DictItemGuid;
                    string dictKey = item.ItemKey;
                    int levelIndex = 0;
                    string treePath = string.Empty;
                    // A child copies its parent's TreePath as it is and takes the parent's Level
                    // plus one, so a parent with Level 0 gives its children level 1. Both values
                    // come from the StudioDataItem input, not from this walk.
                    if (!string.IsNullOrEmpty(dictItemParentGuid))
                    {
                        treePath = parentDataItem.TreePath;
                        levelIndex = parentDataItem.Level + 1;
                        
                    }
                    // Each item row is also deleted by its global code before it is inserted, so
                    // an older copy of the item is removed even when its F_ID lies outside the
                    // range the header cleared.
                    sb.AppendFormat("DELETE FROM T_DIC_DICTITEM WHERE F_DICTITEM_GLOBAL_CODE='{0}';\n", EscapeSqlText(dictItemGuid));
                    // Slot {9} is F_ID, taken from the shared counter before the counter advances.
                    sb.AppendFormat("INSERT INTO T_DIC_DICTITEM (F_ID,F_DICTITEM_GLOBAL_CODE,F_DISP_ORDER,F_DICT_GLOBAL_CODE,F_DICTITEM_KEY,F_IS_SYSTEM,F_STOP_FLAG,F_DICTITEM_PARENT_GLOBAL_CODE,F_TREE_LEVEL,F_TREE_PATH)VALUES({9},'{0}',{1},'{2}','{3}',{4},{5},'{6}',{7},'{8}');\n", EscapeSqlText(dictItemGuid), dispOrder, EscapeSqlText(dictGuid), EscapeSqlText(dictKey), 1, 0, EscapeSqlText(dictItemParentGuid), levelIndex, EscapeSqlText(treePath), nextItemID);
                    nextItemID++;
                    dispOrder++;
                    // Translations follow their item and come before its children, in keeping with
                    // the depth-first order.
                    sb.Append(InsertLangRes(dictItemGuid, item.MultiLangProperties));
                    if (item.AllRootSubDataItem != null && item.AllRootSubDataItem.Count > 0)
                    {
                        // Passing item as parentDataItem gives the children their parent code,
                        // path and level. The ref counter keeps counting through the recursion:
                        // with root A holding A1 and A2, then root B, starting at 1000, A=1000,
                        // A1=1001, A2=1002 and B=1003.
                        sb.Append(InsertDictItemSql(dictGuid, item.AllRootSubDataItem, ref nextItemID, item));
                    }
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// 作为服务器端的方式生成字典的GSQL脚本
        /// </summary>
        /// <param name="list">字典列表</param>
        /// <returns></returns>
        public static string GetPublishDictionaryGsql(List<StudioDictionary> list)
        {
            StringBuilder sbGsql = new StringBuilder();
            // Declares the script variables once: @VALUE for new IDs, @IDVALUE for the category
            // ID, @DispOrder for item order and @ROW_EXISTS for the existence checks. Every later
            // statement reuses them.
            sbGsql.Append(@"declare @VALUE NUMBER(19,0),@IDVALUE NUMBER(19,0),@DispOrder NUMBER(10, 0), @ROW_EXISTS NUMBER(10, 0);
SET @ROW_EXISTS = 0;
");
            foreach (var item in list)
            {
                string dictDivision = string.Empty;
                if (item.DictGuidKey.Contains('.'))
                    dictDivision = item.DictGuidKey.Split('.')[0];
                // The next dictionary F_ID is computed in the script as the current maximum plus
                // one, or 1 when the table is empty, so IDs depend on the database state when the
                // script runs rather than on a counter here.
                sbGsql.AppendFormat("select @VALUE= isnull(max(F_ID),0)+1  from T_DIC_DICTIONARY ;\n");
                sbGsql.AppendFormat("SELECT @IDVALUE=isnull(max(F_ID),1) FROM T_DIC_CATEGORY where F_FULL_CODE='{0}';\n", EscapeSqlText(item.CatgGuid));
                // The insert runs only if no dictionary with this global code exists. An existing
                // dictionary is left unchanged, so running the script twice adds nothing more. The
                // values match GetDictionaryGsql except F_ID, which is @VALUE.
                sbGsql.AppendFormat("SELECT @ROW_EXISTS = COUNT(*)  from T_DIC_DICTIONARY where F_DICT_GLOBAL_CODE='{0}';\n IF(@ROW_EXISTS =0) THEN \n INSERT INTO T_DIC_DICTIONARY (F_DICT_GLOBAL_CODE,F_DICT_ALISE_CODE,F_MODULE_FULL_CODE,F_DICTITEM_CODE_TYPE ,F_DICTITEM_VALUE_TYPE,F_IS_SHOW,F_IS_SYSTEM,F_STOP_FLAG,F_DISP_ORDER,F_ID)VALUES('{0}','{1}',TO_CHAR(@IDVALUE),{3},{4},{5},{6},{7},{8},@VALUE);\n end;\n", EscapeSqlText(item.DictGuidKey), EscapeSqlText(item.DictAliaskey), 0, item.DictKeyType, item.DictValueType, 1, 1, 0, 0);
                sbGsql.Append(InsertPublishLangRes(item.DictGuidKey, item.MultiLangProperties));
                if (item.AllRootDataItem != null && item.AllRootDataItem.Count > 0)
                {
                    sbGsql.Append(InsertPublishDictItemSql(item.DictGuidKey, item.AllRootDataItem));
                }
            }
            return sbGsql.ToString();
        }
        /// <summary>
        /// Unlike InsertLangRes, nothing is deleted here. All inserts for stringID sit inside one
        /// IF, so they run only when the string has no rows in any language; if even one
        /// translation exists, none of the others are added.
        /// </summary>
        private static string InsertPublishLangRes(string stringID, List<MultiLangInfo> list)
        {
            StringBuilder sb = new StringBuilder();
            if (list != null && list.Count > 0)
            {
                sb.AppendFormat("SELECT @ROW_EXISTS = COUNT(*)  FROM T_LANG_RESSTRING WHERE F_STRINGID='{0}';\n IF(@ROW_EXISTS =0) THEN \n", EscapeSqlText(stringID));
                foreach (var item in list)
                {
                    int lcId = 9;
                    var cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(item.LangName);
                    if (cultureInfo != null)
                    {
                        lcId = cultureInfo.LCID;
                    }
                    sb.AppendFormat("INSERT INTO T_LANG_RESSTRING (F_RESDOMAIN_ID,F_STRINGID,F_LANG_ID,F_VALUE,F_DESC,F_DEFAULT_VAULE,F_DEFAULT_DESC )VALUES('{0}','{1}',{2},'{3}','{4}','{5}','{6}');\n", Bll.DictItem.GetDictionaryServiceLangResDomain(), EscapeSqlText(stringID), lcId, EscapeSqlText(item.Value), EscapeSqlText(item.Desc), EscapeSqlText(item.DefaultValue), EscapeSqlText(item.DefaultDesc));
                }
                // Closes the IF opened before the loop.
                sb.Append("end;\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Items are not deleted here, and no ID or order is computed in C#; each item's existence
        /// check, ID and display order are worked out by the script.
        /// </summary>
        private static string InsertPublishDictItemSql(string dictGuid, List<StudioDataItem> list, StudioDataItem parentDataItem = null)
        {
            StringBuilder sb = new StringBuilder();
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    string dictItemGuid = item.DictItemGuid;
                    string dictItemParentGuid = object.Equals(parentDataItem, null) ? "" : parentDataItem.DictItemGuid;
                    string dictKey = item.ItemKey;
                    int levelIndex = 0;
                    string treePath = string.Empty;
                    if (!string.IsNullOrEmpty(dictItemParentGuid))
                    {
                        treePath = parentDataItem.TreePath;
                        levelIndex = parentDataItem.Level + 1;
                    }
                    // The T_DIC_DICTITEM row of VALRELIO_SEQUENCE is incremented and read into
                    // @VALUE for every item, including one that already exists and is then
                    // skipped, so the sequence advances once per item in the input.
                    sb.AppendFormat("update VALRELIO_SEQUENCE set VALUE=VALUE+1 where NAME='T_DIC_DICTITEM';\n select @VALUE =VALUE from VALRELIO_SEQUENCE where NAME='T_DIC_DICTITEM';\n");
                    // For a new item, @DispOrder counts the rows already in the dictionary, so the
                    // item is placed after all of them regardless of its siblings; for example, 4
                    // existing rows give it order 5.
                    sb.AppendFormat("SELECT @ROW_EXISTS = COUNT(*) from T_DIC_DICTITEM where F_DICTITEM_GLOBAL_CODE='{0}';\n  IF(@ROW_EXISTS = 0) THEN  \n select @DispOrder= count(*) from  T_DIC_DICTITEM where F_DICT_GLOBAL_CODE='{2}'; INSERT INTO T_DIC_DICTITEM (F_ID,F_DICTITEM_GLOBAL_CODE,F_DISP_ORDER,F_DICT_GLOBAL_CODE,F_DICTITEM_KEY,F_IS_SYSTEM,F_STOP_FLAG,F_DICTITEM_PARENT_GLOBAL_CODE,F_TREE_LEVEL,F_TREE_PATH)VALUES(@VALUE,'{0}',@DispOrder+1,'{2}','{3}',{4},{5},'{6}',{7},'{8}');\n end;\n", EscapeSqlText(dictItemGuid), 0, EscapeSqlText(dictGuid), EscapeSqlText(dictKey), 1, 0, EscapeSqlText(dictItemParentGuid), levelIndex, EscapeSqlText(treePath));
                    sb.Append(InsertPublishLangRes(dictItemGuid, item.MultiLangProperties));
                    if (item.AllRootSubDataItem != null && item.AllRootSubDataItem.Count > 0)
                    {
                        // Children are written after their parent, with the same parent code, path
                        // and level rules as InsertDictItemSql.
                        sb.Append(InsertPublishDictItemSql(dictGuid, item.AllRootSubDataItem, item));
                    }
                }
            }
            return sb.ToString();
        }
    }
}
