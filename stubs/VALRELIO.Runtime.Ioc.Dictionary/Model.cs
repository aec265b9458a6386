// Stand-in for the platform assembly VALRELIO.Runtime.Ioc.Dictionary: the data classes of .Model and .DTO.
using System.Collections.Generic;

namespace VALRELIO.Runtime.Ioc.Dictionary.Model
{
    public enum DictValueType
    {
        INT,
        STRING
    }

    public class DictionaryInfo
    {
        public long ID { get; set; }
        public string DictGlobalCode { get; set; }
        public string DictAliasCode { get; set; }
        public int DispOrder { get; set; }
        public string ModuleFullCode { get; set; }
        public int DictKeyType { get; set; }
        public int DictValueType { get; set; }
        public bool IsShow { get; set; } = true;
        public bool IsSystem { get; set; }
        public bool StopFlag { get; set; }
        public string DictName { get; set; }
        public string DictDesc { get; set; }
        public string DictDefaultName { get; set; }
        public string DictDefaultDesc { get; set; }
        public List<MultiLangInfo> MultiLangProperties { get; set; }
    }

    public class DictItemInfo
    {
        public long ID { get; set; }
        public string DictItemGlobalCode { get; set; }
        public string DictGlobalCode { get; set; }
        public string ParentDictItemGlobalCode { get; set; }
        public string DictItemInnerCode { get; set; }
        public string ItemKey { get; set; }
        public string ItemValue { get; set; }
        public string ItemDesc { get; set; }
        public string DefaultItemValue { get; set; }
        public string DefaultItemDesc { get; set; }
        public int DispOrder { get; set; }
        public bool IsDefaultItem { get; set; }
        public bool IsSystem { get; set; }
        public bool StopFlag { get; set; }
        public int TreeLevel { get; set; }
        public string TreePath { get; set; }
        public string Extend_0 { get; set; }
        public string Extend_1 { get; set; }
        public string Extend_2 { get; set; }
        public string Extend_3 { get; set; }
        public string Extend_4 { get; set; }
    }

    public class CategoryInfo
    {
        public int ID { get; set; }
        public int PID { get; set; }
        public string FullCode { get; set; }
        public string CatgName { get; set; }
        public List<DictionaryInfo> GetSubDictionaries { get; set; }
    }

    public class BizModuleTreeInfo : IDictionaryModuleTree
    {
        public int ID { get; set; }
        public int PID { get; set; }
        public bool IsLeaf { get; set; }
        public int TreeLevel { get; set; }
        public string FullCode { get; set; }
        public string Name { get; set; }
        public List<DictionaryInfo> GetSubDictionaries { get; set; }
    }

    public class MultiLangInfo
    {
        public string Guid { get; set; }
        public string LangID { get; set; }
        public string LangName { get; set; }
        public string SimpleName { get; set; }
        public string Value { get; set; }
        public string Desc { get; set; }
        public string DefaultValue { get; set; }
        public string DefaultDesc { get; set; }
    }
}

namespace VALRELIO.Runtime.Ioc.Dictionary.DTO
{
    using VALRELIO.Runtime.Ioc.Dictionary.Model;

    public class StudioDictionary
    {
        public string DictGuidKey { get; set; }
        public string DictAliaskey { get; set; }
        public string CatgGuid { get; set; }
        public int DictKeyType { get; set; }
        public int DictValueType { get; set; }
        public List<MultiLangInfo> MultiLangProperties { get; set; }
        public List<StudioDataItem> AllRootDataItem { get; set; }
    }

    public class StudioDataItem
    {
        public string DictItemGuid { get; set; }
        public string ItemKey { get; set; }
        public int Level { get; set; }
        public string TreePath { get; set; }
        public List<MultiLangInfo> MultiLangProperties { get; set; }
        public List<StudioDataItem> AllRootSubDataItem { get; set; }
    }
}
