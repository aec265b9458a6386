/*
 * Reads dictionary category rows, either the roots or the children of one parent, and maps each
 * row through one shared reader callback; unlike the module tree mapper, it loads no dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using VALRELIO.Runtime.Ioc.Dictionary.Model;
using VALRELIO.Services.GSqlWraper;
using VALRELIO.Services.Lang;

namespace VALRELIO.Services.Dictionary.DAL
{
    internal class Category
    {
        public List<CategoryInfo> GetRootCategoty()
        {
            string sql = "SELECT  F_ID,F_PID,F_FULL_CODE ,F_CATG_NAME FROM  T_DIC_CATEGORY where F_PID=0";

            var categoryList = LiteDB.ExecuteAndGetInstanceList<CategoryInfo>
                                   (sql, GetInfoByReader);

            return categoryList; 
        }

        /// <summary>
        /// Numeric columns go through Convert.ToInt32, so a DBNull in F_PID or F_ID makes Convert
        /// throw InvalidCastException.
        /// </summary>
        private void GetInfoByReader(IDataReader dr, CategoryInfo info)
        {
            info.FullCode = dr["F_FULL_CODE"].ToString();
            info.CatgName = dr["F_CATG_NAME"].ToString();
            info.PID = Convert.ToInt32(dr["F_PID"]);
            info.ID = Convert.ToInt32(dr["F_ID"]);

        }

        public List<CategoryInfo> GetListCategotyByPID(long pID)
        {
            string sql = "SELECT  F_ID,F_PID,F_FULL_CODE ,F_CATG_NAME FROM  T_DIC_CATEGORY where F_PID=:F_PID";
            var categoryList = LiteDB.ExecuteAndGetInstanceList<CategoryInfo>
                 (sql, GetInfoByReader,
                 p =>
                 {
                     // The ID is bound as an Int64 named parameter matching :F_PID instead of
                     // being spliced into the SQL text.
                     p.AddWithValue("F_PID", DbType.Int64, pID);
                 }
                 );
              
                return categoryList;
           
        }
    }
}
