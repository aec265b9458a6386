// Stand-in for the platform assembly VALRELIO.Runtime.Ioc.Dictionary: the service contract that the host hands to callers.
using System.Collections.Generic;
using VALRELIO.Runtime.Ioc.Dictionary;

namespace VALRELIO.Runtime.Ioc
{
    public interface IDictionaryService
    {
        IDictionary GetDictionary(string dictGuidKey);

        IDictionary GetDictionary(string dictDomain, string dictAliasKey);

        List<IDictionaryModuleTree> GetAllCategory(string host, string port);
    }
}
