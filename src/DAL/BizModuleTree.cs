/*
 * Reads the top-level rows of the module tree table and maps each row into a BizModuleTreeInfo.
 * The row mapper also calls back up into the business layer to fetch the dictionaries under each
 * module's full code, so each returned node already carries its dictionary list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using VALRELIO.Runtime.Ioc.Dictionary.Model;
using VALRELIO.Services.GSqlWraper;
using VALRELIO.Services.Lang;


namespace VALRELIO.Services.Dictionary.DAL
{
    /// <summary>
    /// 字典树状结构对应的数据层代码
    /// </summary>
    internal class BizModuleTree
    {

        /// <summary>
        /// 获取根字典树状结构
        /// </summary>
        /// <returns></returns>
        public List<BizModuleTreeInfo> GetRootBizModuleTree()
        {
           
            // Only rows with parent 0 and level 1 are read, matching the single-level business
            // modules.
            string sql = "SELECT F_ID,F_PID,F_IS_LEAF,F_LEVEL,F_FULL_CODE,F_NAME FROM  T_MODULE_TREE WHERE F_PID=0 AND F_LEVEL=1";

            var modulelist = LiteDB.ExecuteAndGetInstanceList<BizModuleTreeInfo>
                                   (sql, GetInfoByReader);

                                 return modulelist; 

        }



        /// <summary>
        /// 获取字典实例
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="info"></param>
        private void GetInfoByReader(IDataReader dr, BizModuleTreeInfo info)
        {
            info.FullCode = dr["F_FULL_CODE"].ToString();
            info.Name = dr["F_NAME"].ToString();
            info.PID = Convert.ToInt32(dr["F_PID"]);
            info.ID = Convert.ToInt32(dr["F_ID"]);
            info.IsLeaf = Convert.ToBoolean(dr["F_IS_LEAF"]);
            info.TreeLevel= Convert.ToInt32(dr["F_LEVEL"]);
            // Runs one further dictionary query per row, from inside the mapping callback.
            info.GetSubDictionaries = VALRELIO.Services.Dictionary.Bll.Dictionary.GetListDictionaryInfo(info.FullCode);
        }



    }
}
