/*
 * Checks the SQL text that DictionaryFactory builds from studio DTOs: a seed script with fixed IDs
 * and a publish script with IF blocks. Both use one sample dictionary whose alias, item key and
 * text contain single quotes, so their doubling shows.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using VALRELIO.Runtime.Ioc.Dictionary.DTO;
using VALRELIO.Runtime.Ioc.Dictionary.Model;
using Xunit;

namespace VALRELIO.Services.Dictionary.Tests
{
    public class ScriptTests
    {
        private static List<MultiLangInfo> Texts(string value)
        {
            return new List<MultiLangInfo> { new MultiLangInfo { LangName = "zh-CN", Value = value } };
        }

        /// <summary>Dictionary D with item P and, under it, item C.</summary>
        private static StudioDictionary Colours()
        {
            StudioDataItem child = new StudioDataItem { DictItemGuid = "C", ItemKey = "c", MultiLangProperties = Texts("粉") };
            StudioDataItem parent = new StudioDataItem { DictItemGuid = "P", ItemKey = "p'q", TreePath = "P#", MultiLangProperties = Texts("甲'乙"), AllRootSubDataItem = new List<StudioDataItem> { child } };
            return new StudioDictionary { DictGuidKey = "D", DictAliaskey = "a'b", CatgGuid = "CAT", DictValueType = 1, MultiLangProperties = Texts("颜色"), AllRootDataItem = new List<StudioDataItem> { parent } };
        }

        [Fact]
        public void SeedScriptNumbersFromMinIDAndNestsItemsUnderTheirParents()
        {
            string sql = DictionaryFactory.GetDictionaryGsql(new List<StudioDictionary> { Colours() }, 2000, 2999);

            // The seed script first clears the whole ID range it was given.
            Assert.Contains("DELETE FROM T_DIC_DICTITEM WHERE  F_ID between 2000 and 2999;", sql);
            Assert.Contains("VALUES('D','a''b',TO_CHAR(@VALUE),0,1,1,1,0,0,2000);", sql);
            // Item IDs count up from minID, parent first: P gets 2000 and C gets 2001, and C's row
            // carries parent 'P', level 1 and path 'P#'.
            Assert.Contains("VALUES(2000,'P',1,'D','p''q',1,0,'',0,'');", sql);
            Assert.Contains("VALUES(2001,'C',1,'D','c',1,0,'P',1,'P#');", sql);
            Assert.Contains("VALUES('8631A8BB-205F-47A0-88D6-0E6E3A74FAEC','P',2052,'甲''乙','','','');", sql);
            // Assert.Throws matches the exact type, so an ID range too small for the items must
            // throw System.Exception itself.
            Assert.Throws<Exception>(() => DictionaryFactory.GetDictionaryGsql(new List<StudioDictionary> { Colours(), Colours() }, 1, 2));
            // Two dictionaries fit in 2000..2002, their four items don't.
            Assert.Throws<Exception>(() => DictionaryFactory.GetDictionaryGsql(new List<StudioDictionary> { Colours(), Colours() }, 2000, 2002));
        }

        [Fact]
        public void PublishScriptClosesEachIfBlock()
        {
            string sql = DictionaryFactory.GetPublishDictionaryGsql(new List<StudioDictionary> { Colours() });

            // The dictionary, each item, and each of their text sets.
            Assert.Equal(6, Regex.Matches(sql, @"IF\(@ROW_EXISTS").Count);
            Assert.Equal(6, Regex.Matches(sql, "end;").Count);
            // Publish inserts take their ID and order from the @VALUE and @DispOrder variables
            // instead of fixed numbers, and each item insert is followed directly by the end of
            // its block.
            Assert.Contains("VALUES(@VALUE,'C',@DispOrder+1,'D','c',1,0,'P',1,'P#');\n end;", sql);
        }
    }
}
