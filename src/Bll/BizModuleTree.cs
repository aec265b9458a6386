/*
 * Exposes the top-level business-module tree nodes by handing the call to one shared data-layer
 * instance, which also attaches each node's dictionaries.
 */
using System.Collections.Generic;
using VALRELIO.Services.Dictionary.DAL;
using VALRELIO.Runtime.Ioc.Dictionary.Model;
using VALRELIO.Services.Lang;

namespace VALRELIO.Services.Dictionary.Bll
{
    /// <summary>
    /// 模块类型(基础数据类型，业务模块类型)对应的字典树状结构的统一管理模型
    /// </summary> 
    public class BizModuleTree
    {
        /// <summary>
        /// One data-layer object shared by all callers; it declares no fields of its own.
        /// </summary>
        private static DAL.BizModuleTree bizModuleTree = new DAL.BizModuleTree();

        /// <summary>
        /// 获取顶级业务模块树状图节点（业务类型只有一级）
        /// </summary>
        /// <returns></returns>
        public static List<BizModuleTreeInfo> GetRootBizModuleTree()
        {
           return  bizModuleTree.GetRootBizModuleTree();
        }

        

    }
}
