// Stand-in for the platform assembly VALRELIO.Runtime.Ioc.Dictionary: the dictionary contracts.
// The service's own files reach IDictionary and IDictionaryDataItem through the namespace VALRELIO.Runtime.Ioc.
using System.Collections.Generic;
using VALRELIO.Runtime.Ioc.Dictionary.Model;

namespace VALRELIO.Runtime.Ioc
{
    public interface IDictionary
    {
        string Desc { get; set; }
        string DefaultDesc { get; set; }
        string GuidKey { get; set; }
        string AliasKey { get; set; }
        string Name { get; set; }
        string DefaultName { get; set; }
        string IsDefaultItemKey { get; set; }
        List<IDictionaryDataItem> RootDataItems { get; }
        List<IDictionaryDataItem> AllDataItems { get; }
        Dictionary<string, string> AllDictItemKeyValue { get; }
        List<MultiLangInfo> MultiLangProperties { get; }

        IDictionaryDataItem FindItem(string itemKey);
        IDictionaryDataItem AddChildItem(string parentItemKey, string childItemKey, string childItemValue, string childItemDesc);
        IDictionaryDataItem AddChildItem(string parentItemKey, string childItemKey, string childItemValue);
        IDictionaryDataItem AddItem(string itemKey, string itemValue);
        IDictionaryDataItem AddItem(string itemKey, string itemValue, string itemDesc);
        bool ModifyItem(string itemKey, string itemNewValue);
        bool ModifyItem(string itemKey, string itemNewValue, string itemNewDesc);
        bool DeleteItem(string itemKey);
    }

    public interface IDictionaryDataItem
    {
        string ItemGuid { get; set; }
        string ItemKey { get; set; }
        string ItemValue { get; set; }
        string ItemDesc { get; set; }
        string DefaultItemValue { get; set; }
        string DefaultItemDesc { get; set; }
        string Extend_0 { get; set; }
        string Extend_1 { get; set; }
        string Extend_2 { get; set; }
        string Extend_3 { get; set; }
        string Extend_4 { get; set; }
        int ItemLevel { get; set; }
        bool HasChild { get; set; }
        string ParentItemGuid { get; set; }
        List<IDictionaryDataItem> ChildDataItems { get; }
        List<MultiLangInfo> MultiLangProperties { get; }

        bool Modify(string itemNewValue, string itemNewDesc);
        bool Modify(string itemNewValue);
        IDictionaryDataItem AddChildItem(string childItemKey, string childItemValue, string childItemDesc);
        IDictionaryDataItem AddChildItem(string childItemKey, string childItemValue);
        bool Delete();
    }
}

namespace VALRELIO.Runtime.Ioc.Dictionary
{
    /// <summary>A node of the module tree, with the dictionaries filed under it.</summary>
    public interface IDictionaryModuleTree
    {
        string FullCode { get; }
        string Name { get; }
        List<DictionaryInfo> GetSubDictionaries { get; }
    }
}
