/*
 * Exercises DictionaryServiceImpl against a live database. Each test first writes its own rows,
 * either through the library's Bll.Dictionary calls or as raw SQL through TestDb. It then reads
 * them back through the service by guid, by module and alias, or as the top-level module list.
 * Fresh guids and random ids keep one test's rows apart from rows left behind by earlier runs.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Ioc;
using VALRELIO.Runtime.Ioc.Dictionary;
using VALRELIO.Runtime.Ioc.Dictionary.Model;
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
            // Registration stores the name and description as both the current and the default
            // texts, which the assertions below check.
            Assert.True(Bll.Dictionary.RegistDictionary(guid, "MODULE", "颜色", "颜色字典"));
            IDictionary created = DictionaryFactory.GetDictionary(guid);
            created.AddItem("1", "红");
            created.AddItem("2", "绿");

            IDictionary dict = new DictionaryServiceImpl().GetDictionary(guid);

            Assert.Equal("颜色", dict.Name);
            Assert.Equal("颜色字典", dict.Desc);
            Assert.Equal("颜色", dict.DefaultName);
            Assert.Equal("颜色字典", dict.DefaultDesc);
            Assert.Equal(new Dictionary<string, string> { { "1", "红" }, { "2", "绿" } }, dict.AllDictItemKeyValue);
            // An unknown guid gives null instead of throwing.
            Assert.Null(new DictionaryServiceImpl().GetDictionary(Guid.NewGuid().ToString()));
        }

        [Fact]
        public void AliasLookupAfterUpdateGivesTheDictionaryWithItsTexts()
        {
            string guid = TestDb.NewDictionary();
            string alias = TestDb.SetAlias(guid);
            // A second dictionary in another module takes the same alias, so the lookups below
            // pass only if the alias is resolved within the given module.
            string other = TestDb.NewDictionary("OTHER");
            TestDb.SetAlias(other, alias);

            Assert.Equal("颜色", Bll.Dictionary.GetDictionaryName("MODULE", alias));
            IDictionary dict = new DictionaryServiceImpl().GetDictionary("MODULE", alias);
            Assert.Equal(guid, dict.GuidKey);
            Assert.Equal(other, new DictionaryServiceImpl().GetDictionary("OTHER", alias).GuidKey);
            // The alias's Update kept the types that RegistDictionary stored.
            Assert.Equal((int)DictValueType.STRING, Bll.Dictionary.GetSingleDictionaryInfoByGuid(guid).DictValueType);
            Assert.Equal(alias, dict.AliasKey);
            Assert.Equal("颜色字典", dict.Desc);
            Assert.Equal("颜色", dict.DefaultName);
            Assert.Equal("颜色字典", dict.DefaultDesc);
        }

        [Fact]
        public void UnknownAliasFailsWithTheServiceException()
        {
            // The lookup itself must not throw, because it sits outside Assert.Throws. The failure
            // is expected only when the items are read.
            IDictionary dict = new DictionaryServiceImpl().GetDictionary("domain", "no-such-" + Guid.NewGuid());

            Assert.Throws<EDictionaryServiceException>(() => dict.AllDataItems);
        }

        [Fact]
        public void AllCategoryGivesTheTopLevelModulesWithTheirDictionaries()
        {
            int id = TestDb.NewId(), childId = TestDb.NewId();
            string code = "MOD-" + id, childCode = "MOD-" + childId;
            const string insert = "INSERT INTO T_MODULE_TREE (F_ID,F_PID,F_IS_LEAF,F_LEVEL,F_FULL_CODE,F_NAME) VALUES ($1,$2,$3,$4,$5,$6)";
            // The casts make the ids and the parent id go as 64-bit integers. Parent 0 at level 1
            // makes a top-level module, and the second row hangs under it at level 2 as a leaf.
            TestDb.Execute(insert, (long)id, 0L, 0, 1, code, "模块");
            TestDb.Execute(insert, (long)childId, (long)id, 1, 2, childCode, "子模块");
            string guid = TestDb.NewDictionary(code);

            List<IDictionaryModuleTree> modules = new DictionaryServiceImpl().GetAllCategory("localhost", "0");

            IDictionaryModuleTree module = Assert.Single(modules, m => m.FullCode == code);
            Assert.Equal("模块", module.Name);
            Assert.Equal(guid, Assert.Single(module.GetSubDictionaries).DictGlobalCode);
            // Only top-level modules are listed, so the child module must not appear even though
            // it exists.
            Assert.DoesNotContain(modules, m => m.FullCode == childCode);
        }
    }
}
