/*
 * Serves dictionary categories from the data layer: root categories come back with their
 * dictionary lists attached, while child categories fetched by parent ID come back without them.
 */
using System.Collections.Generic;
using VALRELIO.Services.Dictionary.DAL;
using VALRELIO.Runtime.Ioc.Dictionary.Model;

namespace VALRELIO.Services.Dictionary.Bll
{
    public class Category
    {
        private static DAL.Category cateDAL = new DAL.Category();

        public static List<CategoryInfo> GetRootCategoty()
        {
            List<CategoryInfo> lstCate = cateDAL.GetRootCategoty();
           
            // Each root category gets the dictionaries registered under its full code, one query
            // per category.
            lstCate.ForEach(info =>
                    {
                        info.GetSubDictionaries = Services.Dictionary.Bll.Dictionary.GetListDictionaryInfo(info.FullCode);
                      
                    });
           
            return lstCate;
        }

        /// <summary>
        /// Returns only the category rows, with GetSubDictionaries left as the data layer filled
        /// it, unlike the root query above.
        /// </summary>
        public static List<CategoryInfo> GetListCategotyByPID(long pID)
        {
            return cateDAL.GetListCategotyByPID(pID);
        }
    }
}
