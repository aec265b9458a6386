using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Ioc;
using VALRELIO.Services.Dictionary;
using VALRELIO.Services.Dictionary.Interface;
using Xunit;

// The language and the studio connection are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VALRELIO.Services.Dictionary.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void ServiceGivesBackARegisteredDictionaryWithItsItems()
        {
            string guid = Guid.NewGuid().ToString();
            Assert.True(Bll.Dictionary.RegistDictionary(guid, "MODULE", "颜色", "颜色字典"));
            IDictionary created = DictionaryFactory.GetDictionary(guid);
            created.AddItem("1", "红");
            created.AddItem("2", "绿");

            IDictionary dict = new DictionaryServiceImpl().GetDictionary(guid);

            Assert.Equal("颜色", dict.Name);
            Assert.Equal(new Dictionary<string, string> { { "1", "红" }, { "2", "绿" } }, dict.AllDictItemKeyValue);
        }
    }
}
