using System.Collections.Generic;
using VALRELIO.Runtime.Ioc;
using VALRELIO.Runtime.Ioc.Dictionary;
using VALRELIO.Runtime.Ioc.Dictionary.Model;

namespace VALRELIO.Services.Dictionary.Interface
{
    /// <summary>
    /// app.exe.config部分须配置
    /// <serviceImplement>
    ///    <algorithm assembly="VALRELIO.Services.Dictionary.dll" type="DictionaryServiceImpl, VALRELIO.Services.Dictionary" />
    /// </serviceImplement>
    /// 此方式为一种启动字典服务的方式
    /// 如果是经由IServiceContext 类来调用，则需配置
    /// <add key="DictionaryService"
    ///       value="VALRELIO.Services.Dictionary.dll,VALRELIO.Services.Dictionary.Interface.DictionaryServiceImpl,VALRELIO.Services.Dictionary.dll"/>
    ///       当然IServiceContext调用还有其他形式，具体见IServiceContext类
    /// 此后
    /// IDictionaryService service=IServiceContext.Current.Gets("DictionaryService") as IDictionaryService;
    /// 即可获取到服务实现对象
    /// </summary>
    public sealed class DictionaryServiceImpl:IDictionaryService
    {
        public IDictionary GetDictionary(string dictGuidKey)
        {
            return DictionaryFactory.GetDictionary(dictGuidKey);
        }

        public IDictionary GetDictionary(string dictDomain, string dictAliasKey)
        {
            return DictionaryFactory.GetDictionary(dictDomain, dictAliasKey);
        }



        /// <summary>
        /// The top-level modules, each with its dictionaries; host and port are ignored.
        /// </summary>
        public List<IDictionaryModuleTree> GetAllCategory(string host,string port)
        {
            return Bll.BizModuleTree.GetRootBizModuleTree().ConvertAll<IDictionaryModuleTree>(m => m);
        }
    }
}
