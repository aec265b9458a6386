/*
 * Reads and writes dictionary entries in table T_DIC_DICTIONARY, where each entry is identified by
 * its global code and filed under a module code. Each method builds a parameterized SQL string and
 * hands it to LiteDB, together with a callback that binds the parameters and a connection from
 * DbConnection.GetConnection(). The read methods share GetInfoByReader to copy a row onto a
 * DictionaryInfo. The alias lookup and GetMultiLang also join T_LANG_RESSTRING to attach localized
 * names and descriptions. The write methods report success as a row count above zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using VALRELIO.Services.GSqlWraper;
using VALRELIO.Services.Lang;
using VALRELIO.Runtime.Ioc.Dictionary.Model;

namespace VALRELIO.Services.Dictionary.DAL
{
    /// <summary>
    /// 字典数据访问层
    /// </summary>
    class Dictionary
    {
        /// <summary>
        /// 插入字典单元
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool Insert(DictionaryInfo info)
        {
            // The column list and the VALUES list must stay in the same order, and each :name
            // placeholder needs a matching AddWithValue call in the callback below.
            string insertString =
             "INSERT INTO " +
             " T_DIC_DICTIONARY (F_ID, F_DICT_GLOBAL_CODE " +
             " , F_DICT_ALISE_CODE " +
             " , F_DISP_ORDER " +
             " , F_MODULE_FULL_CODE " +
             " , F_DICTITEM_CODE_TYPE " +
             " , F_DICTITEM_VALUE_TYPE " +
             " , F_IS_SHOW " +
             " , F_IS_SYSTEM " +
             " , F_STOP_FLAG " +
             " )" +
             "VALUES" +
             "(:F_ID," +
             ":F_DICT_GLOBAL_CODE," +
             ":F_DICT_ALISE_CODE," +
             ":F_DISP_ORDER," +
             ":F_MODULE_FULL_CODE," +
             ":F_DICTITEM_CODE_TYPE," +
             ":F_DICTITEM_VALUE_TYPE," +
             ":F_IS_SHOW," +
             ":F_IS_SYSTEM," +
             ":F_STOP_FLAG)";

            // ExecuteNonQuery takes the SQL, a callback that fills the command parameters, and the
            // connection; its return value is used as the number of affected rows.
            var rowCount = LiteDB.ExecuteNonQuery(insertString, p =>
                {
                    p.AddWithValue("F_DICT_GLOBAL_CODE", System.Data.DbType.String, info.DictGlobalCode);
                    p.AddWithValue("F_DICT_ALISE_CODE", System.Data.DbType.String, info.DictAliasCode);
                    // New rows are stored with display order 1 whatever info.DispOrder holds;
                    // info.DispOrder is written only by Update.
                    p.AddWithValue("F_DISP_ORDER", System.Data.DbType.Int32, 1);
                    p.AddWithValue("F_MODULE_FULL_CODE", System.Data.DbType.String, info.ModuleFullCode);
                    p.AddWithValue("F_DICTITEM_CODE_TYPE", System.Data.DbType.Int32, info.DictKeyType);
                    p.AddWithValue("F_DICTITEM_VALUE_TYPE", System.Data.DbType.Int32, info.DictValueType);
                    // Flags are stored as integers: Convert.ToInt32 turns true into 1 and false
                    // into 0, which is the value the F_IS_SHOW=1 filters in the queries test for.
                    p.AddWithValue("F_IS_SYSTEM", Convert.ToInt32(info.IsSystem));
                    p.AddWithValue("F_IS_SHOW", Convert.ToInt32(info.IsShow));
                    p.AddWithValue("F_STOP_FLAG", Convert.ToInt32(info.StopFlag));
                    // The id is the next value of the sequence named after the table, so each
                    // Insert call takes one value; info.ID is neither read nor set here.
                    p.AddWithValue("F_ID", System.Data.DbType.Int64, SequenceGenerator.Default.GetNextSequence("T_DIC_DICTIONARY"));
                },
                DbConnection.GetConnection());

            // True when the insert affected at least one row.
            return rowCount > 0;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool Update(DictionaryInfo info)
        {
            // Rows are matched by F_DICT_GLOBAL_CODE, which is itself never changed. Every other
            // column except F_ID is overwritten from info, so the caller must pass a fully filled
            // object. If several rows share the code, all of them are updated.
            string updateString =
                "UPDATE " +
                " T_DIC_DICTIONARY " +
                "  SET " +
            " F_DICT_ALISE_CODE " +
             " = :F_DICT_ALISE_CODE, " +
             " F_DISP_ORDER " +
             " = :F_DISP_ORDER, " +
             " F_MODULE_FULL_CODE " +
             " = :F_MODULE_FULL_CODE, " +
             " F_DICTITEM_CODE_TYPE " +
             " = :F_DICTITEM_CODE_TYPE, " +
             " F_DICTITEM_VALUE_TYPE " +
             " = :F_DICTITEM_VALUE_TYPE " +
             " , F_IS_SHOW " +
             " = :F_IS_SHOW, " +
             "F_IS_SYSTEM " +
             " = :F_IS_SYSTEM, " +
             "F_STOP_FLAG " +
             " = :F_STOP_FLAG " +
             " where " +
             " F_DICT_GLOBAL_CODE " +
             " = :F_DICT_GLOBAL_CODE";

            // A global code with no row makes the count 0 and the result false.
            return LiteDB.ExecuteNonQuery(updateString, p =>
                {
                    p.AddWithValue("F_DICT_GLOBAL_CODE", System.Data.DbType.String, info.DictGlobalCode);
                    p.AddWithValue("F_DICT_ALISE_CODE", System.Data.DbType.String, info.DictAliasCode);
                    p.AddWithValue("F_DISP_ORDER", System.Data.DbType.Int32, info.DispOrder);
                    p.AddWithValue("F_MODULE_FULL_CODE", System.Data.DbType.String, info.ModuleFullCode);
                    p.AddWithValue("F_DICTITEM_CODE_TYPE", System.Data.DbType.Int32, info.DictKeyType);
                    p.AddWithValue("F_DICTITEM_VALUE_TYPE", System.Data.DbType.Int32, info.DictValueType);
                    p.AddWithValue("F_IS_SYSTEM", Convert.ToInt32(info.IsSystem));
                    p.AddWithValue("F_IS_SHOW", Convert.ToInt32(info.IsShow));
                    p.AddWithValue("F_STOP_FLAG", Convert.ToInt32(info.StopFlag));
                },
                DbConnection.GetConnection()) > 0;
        }

        /// <summary>
        /// 通过GUID得到单个字典
        /// </summary>
        /// <param name="dictGuid"></param>
        /// <returns></returns>
        public DictionaryInfo GetSingleDictionaryInfoByGuid(string dictGuid)
        {
            // Only rows with F_IS_SHOW=1 are returned. A hidden entry is therefore not found by
            // its global code here, although Update and Delete still reach it.
            string selectString =
                   "SELECT F_ID, F_DICT_GLOBAL_CODE " +
                   " , F_DICT_ALISE_CODE " +
                   " , F_IS_SHOW " + //只有生效的才进行查询。
                   " , F_DISP_ORDER " +
                   " " +
                   " , F_MODULE_FULL_CODE " +
                   " , F_DICTITEM_CODE_TYPE " +
                   " , F_DICTITEM_VALUE_TYPE " +
                   " , F_IS_SYSTEM " +
                   " , F_STOP_FLAG " +
                   " " +
                   " FROM " +
                   "  T_DIC_DICTIONARY " +
                   " a where F_IS_SHOW=1 and F_DICT_GLOBAL_CODE=:F_DICT_GLOBAL_CODE";
          var info=
              LiteDB.ExecuteAndGetInstance<DictionaryInfo>(selectString, GetInfoByReader, p =>
                {
                    p.AddWithValue(":F_DICT_GLOBAL_CODE", DbType.String, dictGuid);
                },
                DbConnection.GetConnection());

          return info;
        }


        /// <summary>
        /// 根据Reader，组装实体
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="info"></param>
        void GetInfoByReader(IDataReader dr, DictionaryInfo info)
        {

            // Shared by the DictionaryInfo queries, so each of their SELECT lists must include
            // every column read here. Text columns go through ToString, so a database NULL becomes
            // an empty string. The numeric and flag columns use Convert, which throws on a NULL
            // value.
            info.DictGlobalCode = dr["F_DICT_GLOBAL_CODE"].ToString();
            info.DictAliasCode = dr["F_DICT_ALISE_CODE"].ToString();

            info.ID = Convert.ToInt64(dr["F_ID"]);
            info.DispOrder = Convert.ToInt32(dr["F_DISP_ORDER"]);
            info.ModuleFullCode = dr["F_MODULE_FULL_CODE"].ToString();
            info.DictKeyType = Convert.ToInt32(dr["F_DICTITEM_CODE_TYPE"]);
            info.DictValueType = Convert.ToInt32(dr["F_DICTITEM_VALUE_TYPE"]);

            // Convert.ToBoolean maps any nonzero number to true: a stored 1 gives true and 0 gives
            // false.
            info.IsSystem = Convert.ToBoolean(dr["F_IS_SYSTEM"]);
            info.IsShow = Convert.ToBoolean(dr["F_IS_SHOW"]);
             info.StopFlag = Convert.ToBoolean(dr["F_STOP_FLAG"]);
        }


        /// <summary>
        /// 获取一个分类下的所有字典（只返回IsSHOW=1的字典，即，前台需要显示的）
        /// </summary>
        /// <param name="catgGuid"></param>
        /// <returns></returns>
        public List<DictionaryInfo> GetListDictionaryInfo(string catgGuid)
        {
            // catgGuid is compared with F_MODULE_FULL_CODE, so the category is the module code the
            // entries were filed under. There is no ORDER BY, so the list comes back in whatever
            // order the database returns, not by F_DISP_ORDER.
            string selectString =
                   "SELECT F_ID, F_DICT_GLOBAL_CODE " +
                   " , F_DICT_ALISE_CODE " +
                   " , F_IS_SHOW " + //只有生效的才进行查询。
                   " , F_DISP_ORDER " +
                   " " +
                   " , F_MODULE_FULL_CODE " +
                   " , F_DICTITEM_CODE_TYPE " +
                   " , F_DICTITEM_VALUE_TYPE " +
                   " , F_IS_SYSTEM " +
                   " , F_STOP_FLAG " +
                   " " +
                   " FROM " +
                   "  T_DIC_DICTIONARY " +
                   " a where F_IS_SHOW=1 and F_MODULE_FULL_CODE=:F_MODULE_FULL_CODE";
            var list =
                LiteDB.ExecuteAndGetInstanceList<DictionaryInfo>(selectString, GetInfoByReader, p =>
                {
                    p.AddWithValue(":F_MODULE_FULL_CODE", DbType.String, catgGuid);
                },
                DbConnection.GetConnection());

            return list;
        }

        /// <summary>
        /// 删除字典单元
        /// </summary>
        /// <param name="dictGuid"></param>
        /// <returns></returns>
        public bool Delete(string dictGuid)
        {
            // Deletes every row with this global code, shown or hidden. The language strings that
            // the other queries join in by this code are not removed here.
            string deleteString =
             "DELETE FROM T_DIC_DICTIONARY where F_DICT_GLOBAL_CODE=:F_DICT_GLOBAL_CODE";

            // True when at least one row was deleted.
            return LiteDB.ExecuteNonQuery(deleteString, p =>
          {
              p.AddWithValue(":F_DICT_GLOBAL_CODE", DbType.String, dictGuid);
          },
                DbConnection.GetConnection()) > 0;
        }


        /// <summary>
        /// 通过别名得到单个字典
        /// </summary>
        /// <param name="domainGuid"></param>
        /// <param name="dictAliasKey"></param>
        /// <returns></returns>
        public DictionaryInfo GetSingleDictionaryInfoByGuid(string domainGuid, string dictAliasKey)
        {
            // The alias is looked up within the domain, the module code the entry is filed under.
            // The inner join to T_LANG_RESSTRING means an entry is found only when it has a
            // resource string in the current user's preferred language. Without that string the
            // result is as if the alias did not exist.
            string selectString =
                   "SELECT F_ID,b.F_VALUE,b.F_DESC,b.F_DEFAULT_VAULE,b.F_DEFAULT_DESC, F_DICT_GLOBAL_CODE " +
                   " , F_DICT_ALISE_CODE " +
                   " , F_DISP_ORDER " +
                   " , F_IS_SHOW " + //只有生效的才进行查询。
                   " , F_MODULE_FULL_CODE " +
                   " , F_DICTITEM_CODE_TYPE " +
                   " , F_DICTITEM_VALUE_TYPE " +
                   " , F_IS_SYSTEM " +
                   " , F_STOP_FLAG " +
                   " " +
                   " FROM " +
                   "  T_DIC_DICTIONARY " +
                   " a, T_LANG_RESSTRING "+
                   " b where " +
                   " F_DICT_ALISE_CODE " +
                   " =:F_DICT_ALISE_CODE and F_MODULE_FULL_CODE=:F_MODULE_FULL_CODE " +
                  " and F_IS_SHOW=1 and a.F_DICT_GLOBAL_CODE=b.F_STRINGID and b.F_LANG_ID=:F_LANG_ID";

            // The row mapper first fills the common columns through GetInfoByReader. It then adds
            // the localized name and description, and their defaults, from the joined resource
            // string row.
            var info =
                 LiteDB.ExecuteAndGetInstance<DictionaryInfo>(selectString, (dr, i) =>
            {
                GetInfoByReader(dr, i);
                i.DictName = dr.Get<string>("F_VALUE");
                i.DictDesc = dr.Get<string>("F_DESC");
                i.DictDefaultName = dr.Get<string>("F_DEFAULT_VAULE");
                i.DictDefaultDesc = dr.Get<string>("F_DEFAULT_DESC");
            }, p =>
            {
                p.AddWithValue(":F_DICT_ALISE_CODE", DbType.String, dictAliasKey);
                p.AddWithValue(":F_MODULE_FULL_CODE", DbType.String, domainGuid);
                // The current user's preferred language id is bound in its string form through
                // ToString.
                p.AddWithValue(":F_LANG_ID", DbType.String, LangContext.CurrentUserPreferenceLanguageID.ToString());
            },
                DbConnection.GetConnection());

            return info;
        }
   
        /// <summary>
        /// Returns one entry for each language that has a resource string for this global code,
        /// with T_LANG_LIST supplying the language's native and short names. Languages without a
        /// string for the code are left out. F_IS_SHOW is not checked, so hidden entries still
        /// return their translations.
        /// </summary>
        public  List<MultiLangInfo> GetMultiLang(string guid)   
        {
             string strsql=
             " SELECT a.F_NATIVE_NAME ,a.F_SIMPLE_NAME,"+
             " a.F_LANG_ID,b.F_VALUE,b.F_DEFAULT_VAULE,b.F_DESC ,b.F_DEFAULT_DESC"+ 
             ",c.F_DICT_GLOBAL_CODE FROM "+ 
             " T_LANG_LIST a,T_LANG_RESSTRING b,T_DIC_DICTIONARY c "+ 
             " WHERE a.F_LANG_ID=b.F_LANG_ID "+ 
             " AND b.F_STRINGID=c.F_DICT_GLOBAL_CODE AND c.F_DICT_GLOBAL_CODE=:F_DICT_GLOBAL_CODE";

              var list =
                 LiteDB.ExecuteAndGetInstanceList<MultiLangInfo>(strsql,
                 (dr, info) =>
                   {
                       // F_NATIVE_NAME and F_SIMPLE_NAME come from T_LANG_LIST, the value and
                       // description columns from T_LANG_RESSTRING, and the global code from
                       // T_DIC_DICTIONARY.
                       info.LangName = dr.Get<string>("F_NATIVE_NAME");
                       info.LangID = dr.Get<string>("F_LANG_ID");
                       info.Value = dr.Get<string>("F_VALUE");
                       info.Desc = dr.Get<string>("F_DESC");
                       info.Guid = dr.Get<string>("F_DICT_GLOBAL_CODE");
                       info.SimpleName = dr.Get<string>("F_SIMPLE_NAME");
                       info.DefaultValue = dr.Get<string>("F_DEFAULT_VAULE");
                       info.DefaultDesc = dr.Get<string>("F_DEFAULT_DESC");
                   }
                   , p =>
                   {
                       // The parameter name carries no colon here, as in Insert and Update, while
                       // the SELECT and Delete methods bind theirs with the colon prefix.
                       p.AddWithValue("F_DICT_GLOBAL_CODE", DbType.String, guid);  
                   },
              DbConnection.GetConnection());


              return list;
        }
    }
}
