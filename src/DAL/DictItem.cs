/*
 * Reads and writes dictionary items in T_DIC_DICTITEM, their optional extension row in
 * T_DIC_DICTITEM_EXT, and the per-language strings joined to an item by its global code. Every
 * method builds SQL with colon-prefixed named parameters, runs it through LiteDB on a connection
 * taken from DbConnection, and maps item rows through the shared GetInfoByReader. Items form a
 * tree inside a dictionary: each row holds its parent's global code, a level counted from 0, a
 * path made of the codes from the root down, each followed by '#', and a display order among its
 * siblings. Insert works out level, path and order itself. Update writes whatever values the
 * caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using VALRELIO.Services.GSqlWraper;
using VALRELIO.Runtime.Ioc.Dictionary.Model;

namespace VALRELIO.Services.Dictionary.DAL
{
   /// <summary>
   /// Returns true from each write method when at least one row was affected. The readers return
   /// whatever LiteDB gives for no match.
   /// </summary>
   internal class DictItem
    {
        public bool  Insert(DictItemInfo info)
        {
            const string sql = "INSERT INTO  T_DIC_DICTITEM (F_ID, F_DICTITEM_GLOBAL_CODE  , F_DISP_ORDER , F_DICT_GLOBAL_CODE , F_DICTITEM_KEY , F_IS_SYSTEM , F_IS_DEFAULT , F_STOP_FLAG , F_DICTITEM_PARENT_GLOBAL_CODE , F_TREE_LEVEL , F_TREE_PATH,F_DICTITEM_INNER_CODE )" +
                                 "VALUES(:F_ID,:F_DICTITEM_GLOBAL_CODE,:F_DISP_ORDER," +
                                 " :F_DICT_GLOBAL_CODE, :F_DICTITEM_KEY, :F_IS_SYSTEM, :F_IS_DEFAULT, :F_STOP_FLAG, :F_DICTITEM_PARENT_GLOBAL_CODE,:F_TREE_LEVEL,:F_TREE_PATH,:F_DICTITEM_INNER_CODE)";

            // For a top-level item the next display order comes from top-level items only. A
            // dictionary with 3 root items and 5 nested ones gives order 4.
            var dispLst= from p in  GetListDictItemByDictGid(info.DictGlobalCode) where p.TreeLevel ==0 select p;
            int level = 0;
            int order = dispLst.Count() + 1;
            string parentPath = string.Empty;
            // A null or empty parent code makes the item a root, so level stays 0 and the path is
            // just its own code.
            if (string.IsNullOrEmpty(info.ParentDictItemGlobalCode) == false)
            {
                // Siblings are counted by parent code only, so an item with 2 children gets a new
                // child at order 3.
                var  lst = GetListTreeByParentGuid(info.ParentDictItemGlobalCode);
                // The parent must already exist, because its path and level are read here.
                var parent = GetSingleDictItemByGId(info.ParentDictItemGlobalCode);
                parentPath = parent.TreePath;
                level = parent.TreeLevel + 1;
                order = lst.Count + 1;
            }

            // The ID comes from the sequence before the row exists, and the same value is written
            // to F_ID and to info.ID.
            long nextSeq = SequenceGenerator.Default.GetNextSequence("T_DIC_DICTITEM");
            // The record handed in takes the ID and level it is stored under, so an item object
            // made from it can delete itself and reports its level.
            info.ID = nextSeq;
            info.TreeLevel = level;
            bool result = LiteDB.ExecuteNonQuery(sql, delegate(IParameterSet p)
                {
                    p.AddWithValue("F_DICTITEM_GLOBAL_CODE", DbType.String, info.DictItemGlobalCode);
                    p.AddWithValue("F_DICT_GLOBAL_CODE", DbType.String, info.DictGlobalCode);
                    p.AddWithValue("F_DICTITEM_KEY", DbType.String, info.ItemKey);
                    p.AddWithValue("F_IS_DEFAULT", Convert.ToInt32(info.IsDefaultItem));
                    p.AddWithValue("F_IS_SYSTEM", Convert.ToInt32(info.IsSystem));
                    p.AddWithValue("F_STOP_FLAG", Convert.ToInt32(info.StopFlag));
                    p.AddWithValue("F_DISP_ORDER", DbType.Int32, order);
                    p.AddWithValue("F_DICTITEM_PARENT_GLOBAL_CODE", DbType.String, info.ParentDictItemGlobalCode);
                    p.AddWithValue("F_TREE_LEVEL", DbType.Int32, level);
                    p.AddWithValue("F_DICTITEM_INNER_CODE", DbType.String, info.DictItemInnerCode);
                    // The path appends this item's code and '#' to the parent's path. A parent
                    // path "P#" and code "C" give "P#C#", and a root with code "C" gives "C#".
                    p.AddWithValue("F_TREE_PATH", DbType.String, string.Format("{0}{1}#", parentPath, info.DictItemGlobalCode));
                    p.AddWithValue("F_ID", DbType.Int64, nextSeq);
                }, DbConnection.GetConnection()) > 0;
            return result;
        }
        /// <summary>
        /// Rewrites every column of the row with the same F_ID from info as passed in. Level, path
        /// and order are not recomputed here, so moving an item under another parent needs a
        /// TreePath and TreeLevel that already match, and its descendants' paths are left
        /// unchanged.
        /// </summary>
        public bool Update(DictItemInfo info)
        {
            const string sql =
                             "UPDATE  T_DIC_DICTITEM" +
                             "  SET  F_DISP_ORDER  = :F_DISP_ORDER," +
                             "F_DICTITEM_INNER_CODE=:F_DICTITEM_INNER_CODE," +
                             "  F_DICT_GLOBAL_CODE  = :F_DICT_GLOBAL_CODE," +
                             "  F_DICTITEM_KEY  =:F_DICTITEM_KEY," +
                             " F_IS_SYSTEM  =:F_IS_SYSTEM," +
                             " F_IS_DEFAULT  = :F_IS_DEFAULT," +
                             " F_STOP_FLAG  =:F_STOP_FLAG," +
                             " F_DICTITEM_PARENT_GLOBAL_CODE  = :F_DICTITEM_PARENT_GLOBAL_CODE," +
                             " F_TREE_LEVEL  = :F_TREE_LEVEL," +
                             " F_TREE_PATH  =:F_TREE_PATH ," +
                             " F_DICTITEM_GLOBAL_CODE  = :F_DICTITEM_GLOBAL_CODE WHERE " +
                             "F_ID=:F_ID";
            bool result = LiteDB.ExecuteNonQuery(sql, delegate(IParameterSet p)
            {
                p.AddWithValue("F_DICTITEM_GLOBAL_CODE", DbType.String, info.DictItemGlobalCode);
                p.AddWithValue("F_DICT_GLOBAL_CODE", DbType.String, info.DictGlobalCode);
                p.AddWithValue("F_DICTITEM_KEY", DbType.String, info.ItemKey);
                p.AddWithValue("F_IS_DEFAULT", Convert.ToInt32(info.IsDefaultItem));
                p.AddWithValue("F_IS_SYSTEM", Convert.ToInt32(info.IsSystem));
                p.AddWithValue("F_STOP_FLAG", Convert.ToInt32(info.StopFlag));
                p.AddWithValue("F_DICTITEM_PARENT_GLOBAL_CODE", DbType.String, info.ParentDictItemGlobalCode);
                p.AddWithValue("F_TREE_LEVEL", DbType.Int32, info.TreeLevel);
                p.AddWithValue("F_DISP_ORDER", DbType.Int32, info.DispOrder);
                p.AddWithValue("F_TREE_PATH", DbType.String, info.TreePath);
                p.AddWithValue("F_DICTITEM_INNER_CODE", DbType.String, info.DictItemInnerCode);
                p.AddWithValue(":F_ID", DbType.Int64, info.ID);
            }, DbConnection.GetConnection()) > 0;
            return result;
        }

        /// <summary>
        /// Changes only the display order and matches on the global code rather than F_ID. It
        /// affects every row with that code and returns false when none matches.
        /// </summary>
        public bool UpdateOrder(string dictItemGuid, int dispOrder)
        {
            const string sql = "UPDATE  T_DIC_DICTITEM  SET  " +
                "F_DISP_ORDER  = :F_DISP_ORDER WHERE  F_DICTITEM_GLOBAL_CODE  = :F_DICTITEM_GLOBAL_CODE";
            bool result = VALRELIO.Services.GSqlWraper.LiteDB.ExecuteNonQuery(sql, delegate(IParameterSet p)
            {
                p.AddWithValue("F_DICTITEM_GLOBAL_CODE", DbType.String, dictItemGuid);
                p.AddWithValue("F_DISP_ORDER", DbType.Int32, dispOrder);
            }, DbConnection.GetConnection()) > 0;
            return result;
        }
        /// <summary>
        /// Looks the item up by its global code. Insert uses this to read the parent's level and
        /// path.
        /// </summary>
        public DictItemInfo GetSingleDictItemByGId(string dictItemGuid)
        {
            const string sql ="SELECT F_ID  , F_DICTITEM_INNER_CODE,  a.F_DICTITEM_GLOBAL_CODE, F_DISP_ORDER , F_DICT_GLOBAL_CODE  , F_DICTITEM_KEY , F_IS_SYSTEM , F_IS_DEFAULT  , F_STOP_FLAG , F_DICTITEM_PARENT_GLOBAL_CODE , F_TREE_LEVEL , F_TREE_PATH " +
                " FROM  T_DIC_DICTITEM  a where a.F_DICTITEM_GLOBAL_CODE=:F_DICTITEM_GLOBAL_CODE  ";
            DictItemInfo result=LiteDB.ExecuteAndGetInstance<DictItemInfo>(sql, this.GetInfoByReader, delegate(IParameterSet p)
                {
                    p.AddWithValue(":F_DICTITEM_GLOBAL_CODE", DbType.String, dictItemGuid);

                }, DbConnection.GetConnection());
            return result;
        }
        /// <summary>
        /// Maps one row onto an item. Convert.ToInt32, Convert.ToInt64 and Convert.ToBoolean throw
        /// on DBNull, so F_ID, F_DISP_ORDER, F_TREE_LEVEL and the three flag columns must not be
        /// NULL. Nonzero flags read as true.
        /// </summary>
        private void GetInfoByReader(IDataReader dr, DictItemInfo info)
        {
            info.DictItemGlobalCode = dr["F_DICTITEM_GLOBAL_CODE"].ToString();
            info.DictGlobalCode = dr["F_DICT_GLOBAL_CODE"].ToString();
            info.ItemKey = dr["F_DICTITEM_KEY"].ToString();
            info.ID = Convert.ToInt64(dr["F_ID"]);
            info.DispOrder = Convert.ToInt32(dr["F_DISP_ORDER"]);
            info.IsDefaultItem = Convert.ToBoolean(dr["F_IS_DEFAULT"]);
            info.IsSystem = Convert.ToBoolean(dr["F_IS_SYSTEM"]);
            info.ParentDictItemGlobalCode = dr["F_DICTITEM_PARENT_GLOBAL_CODE"].ToString();
            info.TreeLevel =Convert.ToInt32( dr["F_TREE_LEVEL"]);
            info.TreePath = dr["F_TREE_PATH"].ToString();
            info.StopFlag = Convert.ToBoolean( dr["F_STOP_FLAG"]);
        }
        /// <summary>
        /// Deletes by F_ID only. Child rows and the extension row keyed by the global code are not
        /// touched by this statement.
        /// </summary>
        public bool Delete(long ID)
        {

            bool result = false;
            const string sql = "DELETE FROM T_DIC_DICTITEM where F_ID=:F_ID";

            result = LiteDB.ExecuteNonQuery(sql, delegate(IParameterSet p)
            {
                p.AddWithValue(":F_ID", DbType.Int64, ID);
            }, DbConnection.GetConnection()) > 0;

            return result;
        }
        /// <summary>
        /// Returns items of every tree level in the dictionary, sorted only by display order. Items
        /// at different levels that share an order value are interleaved.
        /// </summary>
        public List<DictItemInfo> GetListDictItemByDictGid(string dictGuid,bool isApplication=false)
        {
            StringBuilder sql=new StringBuilder();
            sql.Append("SELECT F_ID,F_DICTITEM_INNER_CODE,a.F_DICTITEM_GLOBAL_CODE, F_DISP_ORDER , F_DICT_GLOBAL_CODE  , F_DICTITEM_KEY , F_IS_SYSTEM , F_IS_DEFAULT  , F_STOP_FLAG , F_DICTITEM_PARENT_GLOBAL_CODE , F_TREE_LEVEL , F_TREE_PATH " +
                " FROM  T_DIC_DICTITEM  a   " +
                "where a.F_DICT_GLOBAL_CODE=:F_DICT_GLOBAL_CODE");
            // When isApplication is true, rows with a nonzero stop flag are filtered out, leaving
            // only items that are not stopped.
            if (isApplication)
            {
                sql.Append(" and F_STOP_FLAG=0");
            }
            sql.Append(" order by  F_DISP_ORDER");
            var result= LiteDB.ExecuteAndGetInstanceList<DictItemInfo>(sql.ToString(), this.GetInfoByReader, delegate(IParameterSet p)
                {
                    p.AddWithValue(":F_DICT_GLOBAL_CODE", DbType.String, dictGuid);
                },DbConnection.GetConnection());
            return result;
        }
        /// <summary>
        /// Looks the item up by its sequence-generated F_ID, the same value Insert stores in
        /// info.ID.
        /// </summary>
        public DictItemInfo GetSingleDictItemBySequenceID(long id)
        {
            const string sql = "SELECT F_ID,F_DICTITEM_GLOBAL_CODE, F_DISP_ORDER , F_DICT_GLOBAL_CODE , F_DICTITEM_KEY , F_IS_SYSTEM , F_IS_DEFAULT  , F_STOP_FLAG ,F_DICTITEM_PARENT_GLOBAL_CODE,F_TREE_LEVEL , F_TREE_PATH  " +
                " FROM  T_DIC_DICTITEM   where F_ID=:F_ID";
                var result=LiteDB.ExecuteAndGetInstance<DictItemInfo>(sql, this.GetInfoByReader, delegate(IParameterSet p)
                {
                    p.AddWithValue("F_ID", DbType.Int64, id);
                },DbConnection.GetConnection());
            return result;
        }
        /// <summary>
        /// Finds an item by dictionary code plus item key. The query does not stop two items in one
        /// dictionary sharing a key, so which one comes back for a duplicate key depends on LiteDB.
        /// </summary>
        public DictItemInfo GetSingleDictItem(string dictGuid, string itemKey)
        {
            const string sql = "SELECT F_ID, F_DICTITEM_INNER_CODE, F_DICTITEM_GLOBAL_CODE, F_DISP_ORDER , F_DICT_GLOBAL_CODE  , F_DICTITEM_KEY , F_IS_SYSTEM , F_IS_DEFAULT  , F_STOP_FLAG , F_DICTITEM_PARENT_GLOBAL_CODE , F_TREE_LEVEL , F_TREE_PATH " +
                " FROM  T_DIC_DICTITEM  a  " +
                "where a.F_DICT_GLOBAL_CODE=:F_DICT_GLOBAL_CODE and F_DICTITEM_KEY=:F_DICTITEM_KEY ";
                var result=LiteDB.ExecuteAndGetInstance<DictItemInfo>(sql, this.GetInfoByReader, delegate(IParameterSet p)
                {
                    p.AddWithValue("F_DICT_GLOBAL_CODE", DbType.String, dictGuid);
                    p.AddWithValue("F_DICTITEM_KEY", DbType.String, itemKey);
                },DbConnection.GetConnection()); 
            return result;
        }

        /// <summary>
        /// Adds the extension row for an item, with five free string columns keyed by the item's
        /// global code. UpdateExtend calls this when no such row exists yet.
        /// </summary>
        public bool InsertExtend(DictItemInfo info)
        {

            const string sql = "INSERT INTO   T_DIC_DICTITEM_EXT ( " +
                "F_DICTITEM_GLOBAL_CODE , F_EXTEND_0 , F_EXTEND_1" +
                " , F_EXTEND_2 , F_EXTEND_3 , " +
                "F_EXTEND_4 )" +
                "VALUES(:F_DICTITEM_GLOBAL_CODE, :F_EXTEND_0" +
                ", :F_EXTEND_1, :F_EXTEND_2,:" +
                "F_EXTEND_3, :F_EXTEND_4)";

            return LiteDB.ExecuteNonQuery(sql, delegate(IParameterSet p)
                {
                    p.AddWithValue("F_DICTITEM_GLOBAL_CODE", DbType.String, info.DictItemGlobalCode);
                    p.AddWithValue("F_EXTEND_0", DbType.String, info.Extend_0);
                    p.AddWithValue("F_EXTEND_1", DbType.String, info.Extend_1);
                    p.AddWithValue("F_EXTEND_2", DbType.String, info.Extend_2);
                    p.AddWithValue("F_EXTEND_3", DbType.String, info.Extend_3);
                    p.AddWithValue("F_EXTEND_4", DbType.String, info.Extend_4);
                }, DbConnection.GetConnection()) > 0;

        }

        /// <summary>
        /// Returns only direct children of the given parent, in display order. Deeper descendants
        /// are not included.
        /// </summary>
        public List<DictItemInfo> GetListTreeByParentGuid(string parentItemGuid)
        {
            const string sql = "SELECT F_ID ,F_DICTITEM_INNER_CODE, a.F_DICTITEM_GLOBAL_CODE, F_DISP_ORDER , F_DICT_GLOBAL_CODE  , F_DICTITEM_KEY , F_IS_SYSTEM , F_IS_DEFAULT  , F_STOP_FLAG , F_DICTITEM_PARENT_GLOBAL_CODE , F_TREE_LEVEL , F_TREE_PATH " +
                " FROM  T_DIC_DICTITEM  a where a.F_DICTITEM_PARENT_GLOBAL_CODE=:F_DICTITEM_PARENT_GLOBAL_CODE   order by F_DISP_ORDER";
               var result= LiteDB.ExecuteAndGetInstanceList<DictItemInfo>(sql, this.GetInfoByReader, delegate(IParameterSet p)
                {
                    p.AddWithValue(":F_DICTITEM_PARENT_GLOBAL_CODE", DbType.String, parentItemGuid);
                },DbConnection.GetConnection());
            return result;
        }

        /// <summary>
        /// Works as an upsert. A count query decides whether to insert a new extension row or
        /// overwrite all five extension columns of the existing one, so two calls for a new item
        /// run at the same time can both take the insert branch.
        /// </summary>
        public bool UpdateExtend(DictItemInfo info)
        {
            bool result = false;
            var flag = IsExistsExtend(info.DictItemGlobalCode);
            if (!flag)
            {
                result=this.InsertExtend(info);
                return result;
            }
            const string sql =
                "UPDATE  T_DIC_DICTITEM_EXT SET  F_EXTEND_0  = :" +
                "F_EXTEND_0,  F_EXTEND_1  = :" +
                "F_EXTEND_1,  F_EXTEND_2  = :" +
                "F_EXTEND_2,  F_EXTEND_3  = :" +
                "F_EXTEND_3, F_EXTEND_4  = :" +
                "F_EXTEND_4 WHERE  F_DICTITEM_GLOBAL_CODE  = :" +
                "F_DICTITEM_GLOBAL_CODE";

            result= LiteDB.ExecuteNonQuery(sql, delegate(IParameterSet p)
                {
                    p.AddWithValue("F_DICTITEM_GLOBAL_CODE", DbType.String, info.DictItemGlobalCode);
                    p.AddWithValue("F_EXTEND_0", DbType.String, info.Extend_0);
                    p.AddWithValue("F_EXTEND_1", DbType.String, info.Extend_1);
                    p.AddWithValue("F_EXTEND_2", DbType.String, info.Extend_2);
                    p.AddWithValue("F_EXTEND_3", DbType.String, info.Extend_3);
                    p.AddWithValue("F_EXTEND_4", DbType.String, info.Extend_4);
                }, DbConnection.GetConnection()) > 0;
            return result;

        }


        /// <summary>
        /// Counts only direct children, matched by parent global code. An item with two children,
        /// each having one child, returns 2.
        /// </summary>
        public int GetDictItemChildCountByItemGuid(string itemGuid)
        {
            const string sql = "SELECT COUNT(*) FROM T_DIC_DICTITEM WHERE F_DICTITEM_PARENT_GLOBAL_CODE=:parentItemGuid";
            return LiteDB.ExecuteScalar<int>(sql, delegate(IParameterSet p)
                {
                    p.AddWithValue("parentItemGuid", DbType.String, itemGuid);
                }, DbConnection.GetConnection());
        }

        /// <summary>
        /// Returns true for one or more extension rows with this code. Any count above zero counts
        /// as present.
        /// </summary>
        public bool IsExistsExtend(string dictItemGuid)
        {
            const string sql = "select count(*) from  T_DIC_DICTITEM_EXT  WHERE  F_DICTITEM_GLOBAL_CODE  = :F_DICTITEM_GLOBAL_CODE";
            int count = LiteDB.ExecuteScalar<int>(sql, delegate(IParameterSet p)
                {
                    p.AddWithValue(":F_DICTITEM_GLOBAL_CODE", DbType.String, dictItemGuid);
                }, DbConnection.GetConnection());
            return count > 0;
        }

        /// <summary>
        /// Joins the language list, resource strings and items, so one entry comes back for each
        /// language that has a resource string whose string ID equals the item's global code.
        /// Languages with no such string are absent, and an unknown code gives an empty result.
        /// </summary>
        public List<MultiLangInfo> GetMultiLang(string guid)
        {
            const string sql = " SELECT a.F_NATIVE_NAME,a.F_SIMPLE_NAME, a.F_LANG_ID,b.F_VALUE,b.F_DEFAULT_VAULE,b.F_DESC ,b.F_DEFAULT_DESC,c.F_DICTITEM_GLOBAL_CODE" +
                               " FROM  T_LANG_LIST a,T_LANG_RESSTRING b,T_DIC_DICTITEM c " +
                               "WHERE a.F_LANG_ID=b.F_LANG_ID AND " +
                               "b.F_STRINGID=c.F_DICTITEM_GLOBAL_CODE " +
                               "AND c.F_DICTITEM_GLOBAL_CODE=:F_DICTITEM_GLOBAL_CODE";
            // Fields are read with dr.Get<string> rather than GetInfoByReader, because these rows
            // describe a language and its text, not an item.
            var result = LiteDB.ExecuteAndGetInstanceList<MultiLangInfo>(sql, delegate(IDataReader dr, MultiLangInfo info)
            {

                info.LangName = dr.Get<string>("F_NATIVE_NAME");
                info.LangID = dr.Get<string>("F_LANG_ID");
                info.Value = dr.Get<string>("F_VALUE");
                info.Desc = dr.Get<string>("F_DESC");
                info.Guid = dr.Get<string>("F_DICTITEM_GLOBAL_CODE");
                info.SimpleName = dr.Get<string>("F_SIMPLE_NAME");
                info.DefaultValue = dr.Get<string>("F_DEFAULT_VAULE");
                info.DefaultDesc = dr.Get<string>("F_DEFAULT_DESC");
            }, delegate(IParameterSet p)
            {
                p.AddWithValue("F_DICTITEM_GLOBAL_CODE", DbType.String, guid);
            }, DbConnection.GetConnection());
            return result;
        }
    }
}
