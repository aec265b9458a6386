/*
 * Runs the dictionary service against a live database: each test builds its own rows through
 * TestDb, then reads them back through DictionaryFactory and the Bll layer. Two tests change
 * static or process-wide settings (the preferred language, and the studio connection along with
 * VALRELIO_DB). They restore them in finally blocks so that later tests run with the defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Runtime.Ioc;
using VALRELIO.Runtime.Ioc.Dictionary.Model;
using Xunit;

namespace VALRELIO.Services.Dictionary.Tests
{
    public class DictionaryTests
    {
        [Fact]
        public void BllDictionaryNamesHidesAndDeletesDictionaries()
        {
            string guid = TestDb.NewDictionary();
            // Expects the name and the single zh-CN text that a NewDictionary call without
            // arguments creates; the language ID comes back as the string "2052", not a number.
            Assert.Equal("颜色", Bll.Dictionary.GetDictionaryName(guid));
            MultiLangInfo lang = Assert.Single(Bll.Dictionary.GetMultiLang(guid));
            Assert.Equal("zh-CN", lang.LangName);
            Assert.Equal("2052", lang.LangID);
            Assert.Equal("颜色字典", lang.Desc);

            DictionaryInfo info = Bll.Dictionary.GetSingleDictionaryInfoByGuid(guid);
            // Clearing IsShow hides the dictionary from DictionaryFactory, which then gives null,
            // while Bll.Dictionary still reaches the row to delete it.
            info.IsShow = false;
            Assert.True(Bll.Dictionary.Update(info));
            Assert.Null(DictionaryFactory.GetDictionary(guid));
            Assert.True(Bll.Dictionary.Delete(guid));
            // A second delete of the same GUID reports false instead of throwing.
            Assert.False(Bll.Dictionary.Delete(guid));
        }

        [Fact]
        public void CategoriesCarryTheDictionariesFiledUnderTheirFullCode()
        {
            int id = TestDb.NewId(), childId = TestDb.NewId();
            // A raw PostgreSQL statement whose positional $1..$4 parameters are bound in order to
            // the values passed after it; F_ID and F_PID are given as long.
            const string insert = "INSERT INTO T_DIC_CATEGORY (F_ID,F_PID,F_FULL_CODE,F_CATG_NAME) VALUES ($1,$2,$3,$4)";
            TestDb.Execute(insert, (long)id, 0L, "CAT-" + id, "分类");
            TestDb.Execute(insert, (long)childId, (long)id, "CAT-" + childId, "子分类");
            string first = TestDb.NewDictionary("CAT-" + id, "甲");
            string second = TestDb.NewDictionary("CAT-" + id, "乙");

            // Other root categories may exist, so the test picks its own by ID; strict Equivalent
            // requires exactly both dictionaries, in any order.
            CategoryInfo category = Assert.Single(Bll.Category.GetRootCategoty(), c => c.ID == id);
            Assert.Equivalent(new[] { first, second }, category.GetSubDictionaries.Select(d => d.DictGlobalCode), true);
            Assert.Equal("子分类", Assert.Single(Bll.Category.GetListCategotyByPID(id)).CatgName);
            Assert.Equivalent(new[] { "甲", "乙" }, DictionaryFactory.GetAllDictByCategGuid("CAT-" + id).Select(d => d.Name), true);
        }

        [Fact]
        public void NamesComeFromThePreferredLanguage()
        {
            string guid = TestDb.NewDictionary();
            string alias = TestDb.SetAlias(guid);
            IDictionaryDataItem item = DictionaryFactory.GetDictionary(guid).AddItem("1", "红", "红色");
            // Writes language 1033 texts straight into the resource table, keyed by the dictionary
            // GUID and the item GUID, under the same resource domain that the seed script in
            // ScriptTests uses.
            const string insert = "INSERT INTO T_LANG_RESSTRING (F_RESDOMAIN_ID,F_STRINGID,F_LANG_ID,F_VALUE) VALUES ('8631A8BB-205F-47A0-88D6-0E6E3A74FAEC',$1,'1033',$2)";
            TestDb.Execute(insert, guid, "Colour");
            TestDb.Execute(insert, item.ItemGuid, "Red");
            try
            {
                // The test expects "en-US" to select the 1033 rows just inserted, for the
                // dictionary name, the item value and both Bll name lookups.
                DictionaryFactory.SetDictUserPreferenceLanguageID("en-US");
                IDictionary dict = DictionaryFactory.GetDictionary(guid);
                Assert.Equal("Colour", dict.Name);
                Assert.Equal("Red", dict.FindItem("1").ItemValue);
                Assert.Equal("Colour", Bll.Dictionary.GetDictionaryName(guid));
                Assert.Equal("Colour", Bll.Dictionary.GetDictionaryName("MODULE", alias));
                // A new text alone keeps the system language's description, not the preferred one's.
                Assert.True(dict.ModifyItem("1", "赤"));
            }
            finally
            {
                DictionaryFactory.SetDictUserPreferenceLanguageID("zh-CN");
            }
            Assert.Equal("红色", DictionaryFactory.GetDictionary(guid).FindItem("1").ItemDesc);
        }

        [Fact]
        public void LookupsRunThroughTheStudioConnection()
        {
            string guid = TestDb.NewDictionary();
            DictionaryFactory.GetDictionary(guid).AddItem("1", "红");
            string platformDb = Environment.GetEnvironmentVariable("VALRELIO_DB");
            try
            {
                // The studio connection gets the same native string, provider and database type
                // that LiteDB's default connection uses.
                DictionaryFactory.SetStudioConnectionString(platformDb, "Npgsql", "PostgreSQL");
                // With no platform database left, only the studio connection can answer.
                Environment.SetEnvironmentVariable("VALRELIO_DB", null);
                IDictionary dict = DictionaryFactory.GetDictionary(guid);
                Assert.Equal("颜色", dict.Name);
                Assert.Equal(new Dictionary<string, string> { { "1", "红" } }, dict.AllDictItemKeyValue);
            }
            finally
            {
                Environment.SetEnvironmentVariable("VALRELIO_DB", platformDb);
                // Clears the static field directly so that later lookups go back to the platform
                // database.
                DAL.DbConnection._StudioConnectionString = null;
            }
        }
    }
}
