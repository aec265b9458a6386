/*
 * Checks how a dictionary's items are stored and read back: tree shape, levels, tree paths and
 * display order, text edits and deletes, the default and stopped flags, and the Bll.DictItem
 * queries. Each test makes a fresh dictionary and changes it through IDictionary, its items or
 * Bll.DictItem. It then checks a copy freshly loaded by DictionaryFactory.GetDictionary, or the
 * stored rows read through Bll.DictItem.
 */
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Runtime.Ioc;
using VALRELIO.Runtime.Ioc.Dictionary.Model;
using Xunit;

namespace VALRELIO.Services.Dictionary.Tests
{
    public class ItemTests
    {
        [Fact]
        public void ItemsAddedAsRootsAndChildrenFormATree()
        {
            string guid = TestDb.NewDictionary();
            IDictionary dict = DictionaryFactory.GetDictionary(guid);
            IDictionaryDataItem a = dict.AddItem("A", "甲");
            dict.AddItem("B", "乙");
            dict.AddChildItem("A", "A1", "甲一");
            // A child added through the item itself gets level 1, like A1, which was added through
            // the dictionary by its parent's key.
            Assert.Equal(1, a.AddChildItem("A2", "甲二").ItemLevel);

            IDictionary reloaded = DictionaryFactory.GetDictionary(guid);
            // Roots come back in the order they were added.
            Assert.Equal(new[] { "A", "B" }, reloaded.RootDataItems.Select(i => i.ItemKey));
            Assert.True(reloaded.FindItem("A").HasChild);
            Assert.False(reloaded.FindItem("B").HasChild);
            Assert.Equal(new[] { "A1", "A2" }, reloaded.FindItem("A").ChildDataItems.Select(i => i.ItemKey));
            Assert.Equal(1, reloaded.FindItem("A2").ItemLevel);
            Assert.Equal("甲二", reloaded.FindItem("A2").ItemValue);
            Assert.Null(reloaded.FindItem("Z"));

            DictItemInfo root = Bll.DictItem.GetSingleDictItem(guid, "A");
            DictItemInfo child = Bll.DictItem.GetSingleDictItem(guid, "A2");
            // TreePath chains the global codes from the root down, each closed by '#': a root R
            // gets "R#" and its child C gets "R#C#".
            Assert.Equal(root.DictItemGlobalCode + "#", root.TreePath);
            Assert.Equal(root.DictItemGlobalCode + "#" + child.DictItemGlobalCode + "#", child.TreePath);
            Assert.Equal(root.DictItemGlobalCode, child.ParentDictItemGlobalCode);
            // DispOrder counts within one parent: A2 is the second child of A and B is the second
            // root, so both get 2.
            Assert.Equal(2, child.DispOrder);
            Assert.Equal(2, Bll.DictItem.GetSingleDictItem(guid, "B").DispOrder);
        }

        [Fact]
        public void ModifiedItemShowsItsNewTextAndDeletedItemIsGone()
        {
            string guid = TestDb.NewDictionary();
            IDictionary dict = DictionaryFactory.GetDictionary(guid);
            dict.AddItem("1", "红", "红色");
            dict.AddItem("2", "绿");
            dict.AddItem("3", "蓝", "蓝色");

            Assert.True(dict.ModifyItem("1", "赤", "赤色"));
            // Changing only the text keeps the description, as the check on item 3 below shows.
            Assert.True(dict.ModifyItem("3", "青"));
            Assert.True(dict.DeleteItem("2"));
            // An item can delete itself right after being added; with item 2 also deleted by key,
            // only 1 and 3 are left.
            Assert.True(dict.AddItem("4", "紫").Delete());

            IDictionary reloaded = DictionaryFactory.GetDictionary(guid);
            Assert.Equal(new Dictionary<string, string> { { "1", "赤" }, { "3", "青" } }, reloaded.AllDictItemKeyValue);
            Assert.Equal("赤色", reloaded.FindItem("1").ItemDesc);
            Assert.Equal("蓝色", reloaded.FindItem("3").ItemDesc);
        }

        [Fact]
        public void UpdatedFlagsChooseTheDefaultItemAndStopItems()
        {
            string guid = TestDb.NewDictionary();
            IDictionary dict = DictionaryFactory.GetDictionary(guid);
            dict.AddItem("1", "红");
            dict.AddItem("2", "绿");
            dict.AddItem("3", "蓝");
            // With no item flagged, the first item added counts as the default.
            Assert.Equal("1", dict.IsDefaultItemKey);

            DictItemInfo second = Bll.DictItem.GetSingleDictItem(guid, "2");
            second.IsDefaultItem = true;
            Assert.True(Bll.DictItem.Update(second));
            DictItemInfo third = Bll.DictItem.GetSingleDictItem(guid, "3");
            third.StopFlag = true;
            Assert.True(Bll.DictItem.Update(third));

            // Even on the copy loaded before the update, the default key follows the stored flag.
            Assert.Equal("2", dict.IsDefaultItemKey);
            // A stopped item drops out of the dictionary's items, but the Bll list below still
            // returns it.
            Assert.Equal(new[] { "1", "2" }, DictionaryFactory.GetDictionary(guid).AllDataItems.Select(i => i.ItemKey));
            Assert.Equal(new[] { "1", "2", "3" }, Bll.DictItem.GetListDictItemByDictGid(guid).Select(i => i.ItemKey));
        }

        [Fact]
        public void BllDictItemReadsOrdersAndDeletesItems()
        {
            string guid = TestDb.NewDictionary();
            string alias = TestDb.SetAlias(guid);
            IDictionary dict = DictionaryFactory.GetDictionary(guid);
            dict.AddItem("1", "红");
            IDictionaryDataItem child = dict.AddChildItem("1", "11", "粉");

            Dictionary<string, string> expected = new Dictionary<string, string> { { "1", "红" }, { "11", "粉" } };
            // Child items join the flat key-to-value map next to the roots, whether the dictionary
            // is found by GUID or by domain and alias.
            Assert.Equal(expected, Bll.DictItem.GetEnumDictItem(guid));
            Assert.Equal(expected, Bll.DictItem.GetEnumDictItem("MODULE", alias));
            Assert.Equal("粉", Bll.DictItem.GetDictItemValue(guid, "11"));
            DictItemInfo root = Bll.DictItem.GetSingleRootDictItem(guid);
            Assert.Equal("1", root.ItemKey);
            // Looks up by the numeric row ID, unlike GetSingleDictItemById, which takes the item
            // GUID.
            Assert.Equal("1", Bll.DictItem.GetSingleDictItemBySequenceID(root.ID).ItemKey);

            Assert.True(Bll.DictItem.UpdateOrder(child.ItemGuid, 7));
            Assert.Equal(7, Bll.DictItem.GetSingleDictItemById(child.ItemGuid).DispOrder);
            Assert.True(Bll.DictItem.Delete(guid, "11"));
            Assert.Null(Bll.DictItem.GetSingleDictItemById(child.ItemGuid));
        }
    }
}
