/*
 * Wraps one dictionary record (DictionaryInfo) and loads its items, translations and name lazily
 * from Bll, caching each on first read. The record is either passed to a constructor or looked up
 * by global code, or by domain and alias. Adding, modifying or deleting items does not touch the
 * cached list: each edit builds a LocalDictionaryDataItem from a fresh Bll lookup and lets that
 * object do the write. The setters are empty, so assigned values are discarded.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Ioc;
using VALRELIO.Runtime.Ioc.Dictionary.Model;
using VALRELIO.Runtime.Ioc.Dictionary;
using System.Linq;
using VALRELIO.Services.Lang;
using System.Xml.Serialization;

namespace VALRELIO.Services.Dictionary
{
    /// <summary>
    /// Members marked XmlIgnore return interface types and are left out of XML serialization, while
    /// the Ws properties expose the same items as concrete LocalDictionaryDataItem objects.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(LocalDictionary))]
    public class LocalDictionary:IDictionary
    {
        /// <summary>
        /// Filled by AllDataItems on first read and never reset, so later edits made through this
        /// object do not show up in it.
        /// </summary>
        private List<IDictionaryDataItem> _allDataItems;
        private DictionaryInfo _dictionaryInfo;
        /// <summary>
        /// Holds the same objects as _allDataItems, cast to LocalDictionaryDataItem.
        /// </summary>
        private List<LocalDictionaryDataItem> _wsallDataItems;
        private List<MultiLangInfo> _multiLangProperties;
        #region 构造方法
        /// <summary>
        /// Guards item loading and every edit: a missing record, or a null or empty global code,
        /// throws EDictionaryServiceException before any Bll call is made with that code.
        /// </summary>
        private void _validateSelfInfo()
        {
            if (_dictionaryInfo == null || _dictionaryInfo.DictGlobalCode ==null|| _dictionaryInfo.DictGlobalCode=="")
            {
                throw new EDictionaryServiceException("dictionary data not initilized");
            }
        }
        /// <summary>
        /// Leaves _dictionaryInfo null, so GuidKey returns an empty string and item access throws.
        /// </summary>
        internal LocalDictionary() { }
        internal LocalDictionary(DictionaryInfo info)
        {
            _dictionaryInfo = info;
        }
        internal LocalDictionary(string dictGuid)
        {
            // Looks up the record by global code at construction; items are not loaded until
            // AllDataItems is read.
            _dictionaryInfo = VALRELIO.Services.Dictionary.Bll.Dictionary.GetSingleDictionaryInfoByGuid(dictGuid);
        }

        internal LocalDictionary(string dictDomain, string dictAliasKey )
        {
            _dictionaryInfo = VALRELIO.Services.Dictionary.Bll.Dictionary.GetSingleDictionaryInfoByGuid(dictDomain, dictAliasKey);
        }
        #endregion
        /// <summary>
        ///  不支持Set 一个字典的desc描述
        /// </summary>
        public string Desc
        {
            get
            {
                return _dictionaryInfo.DictDesc;
            }
            set
            {
            }
        }

        public string DefaultDesc
        {
            get
            {
                return _dictionaryInfo.DictDefaultDesc;
            }
            set
            {
            }
        }

        public string GuidKey
        {
            get
            {
                // Returns an empty string rather than throwing when there is no record;
                // LocalDictionaryFactory relies on this to spot a failed lookup.
                if (_dictionaryInfo == null)
                {
                    return "";
                }
                return _dictionaryInfo.DictGlobalCode;
            }
            set
            {
            }
        }

        public string AliasKey
        {
            get
            {
                return _dictionaryInfo.DictAliasCode;
            }
            set
            {
            }
        }

        /// <summary>
        /// 取得字典根节点对象集合
        /// </summary>
        [XmlIgnore]
        public List<IDictionaryDataItem> RootDataItems
        {
            get
            {
                // Roots are the items with ItemLevel 0; each read filters the cached list into a
                // new List.
                return AllDataItems.Where(m => m.ItemLevel == 0).ToList();
            }
        }

        /// <summary>
        /// 给远端序列化使用的方法。
        /// </summary>
        public List<LocalDictionaryDataItem> WsRootDataItems
        {
            get
            {
                // Same filter as RootDataItems, over the concrete item list.
                return WsAllDataItems.Where(m => m.ItemLevel == 0).ToList();
            }
        }

        [XmlIgnore]
        public List<IDictionaryDataItem> AllDataItems
        {
            get
            {
                _validateSelfInfo();

                // The first read loads every item for this dictionary's global code in one Bll
                // call, with true as the second argument.
                if (object.Equals(_allDataItems, null))
                {
                    _allDataItems = new List<IDictionaryDataItem>();
                    List<DictItemInfo> infoList = VALRELIO.Services.Dictionary.Bll.DictItem.GetListDictItemByDictGid(_dictionaryInfo.DictGlobalCode, true);
                    foreach (DictItemInfo item in infoList)
                    {
                        _allDataItems.Add(new LocalDictionaryDataItem(item));
                    }
                }

                return _allDataItems;
            }
        }

        public List<LocalDictionaryDataItem> WsAllDataItems
        {
            get
            {
                // Built from AllDataItems, so it validates and loads in the same way. The cast
                // holds because AllDataItems only ever adds LocalDictionaryDataItem objects.
                if (object.Equals(_wsallDataItems, null))
                {
                    _wsallDataItems = new List<LocalDictionaryDataItem>();
                    foreach (IDictionaryDataItem item in AllDataItems)
                    {
                        _wsallDataItems.Add((LocalDictionaryDataItem)item);
                    }
                }
                return _wsallDataItems;
            }
            set
            {
            }
        }

        // 直接返回LocalDictionaryDataItem
        public IDictionaryDataItem FindItem(string itemKey)
        {

            // Linear, case-sensitive search by exact key over all loaded items; returns the first
            // match in load order, or null when nothing matches.
            IEnumerable<IDictionaryDataItem> resultDictItem = from item in AllDataItems
                                                              where item.ItemKey == itemKey
                                                               select item;
            List<IDictionaryDataItem> result = resultDictItem.ToList();
            if (result.Count > 0)
            {
                return result[0];
            }
            else
            {
                return null;
            }
        }        

        /// <summary>
        /// An empty parent key adds at root level through a placeholder DictItemInfo carrying this
        /// dictionary's global code; a non-empty key loads the parent item from Bll. The new
        /// LocalDictionaryDataItem writes the child, and the cached AllDataItems is not updated.
        /// </summary>
        public IDictionaryDataItem AddChildItem(string parentItemKey, string childItemKey, string childItemValue, string childItemDesc)
        {
            _validateSelfInfo();
            DictItemInfo info;
            if (String.IsNullOrEmpty(parentItemKey))
            {
                info = new DictItemInfo() { DictGlobalCode = _dictionaryInfo.DictGlobalCode, ItemKey = parentItemKey };
            }
            else
            {
                info = VALRELIO.Services.Dictionary.Bll.DictItem.GetSingleDictItem(this.GuidKey, parentItemKey);
            }
                       
            LocalDictionaryDataItem dicItem = new LocalDictionaryDataItem(info);
            return dicItem.AddChildItem(childItemKey, childItemValue,childItemDesc);          
        }

        public IDictionaryDataItem AddChildItem(string parentItemKey, string childItemKey, string childItemValue)
        {
            _validateSelfInfo();
            DictItemInfo info;
            if (String.IsNullOrEmpty(parentItemKey))
            {
                info = new DictItemInfo() { DictGlobalCode = _dictionaryInfo.DictGlobalCode, ItemKey = childItemKey };
            }
            else
            {
                info = VALRELIO.Services.Dictionary.Bll.DictItem.GetSingleDictItem(this.GuidKey, parentItemKey);
            }

            LocalDictionaryDataItem dicItem = new LocalDictionaryDataItem(info);
            return dicItem.AddChildItem(childItemKey, childItemValue);
        }
        /// <summary>
        /// The AddItem overloads add root items by passing an empty parent key.
        /// </summary>
        public IDictionaryDataItem AddItem(string itemKey, string itemValue)
        {
            return AddChildItem("", itemKey, itemValue);
        }

        public IDictionaryDataItem AddItem(string itemKey, string itemValue, string itemDesc)
        {
            return AddChildItem("", itemKey, itemValue,itemDesc);
        }

        /// <summary>
        /// Loads the item fresh from Bll by key and returns the bool from LocalDictionaryDataItem's
        /// update; the cached list keeps the old value.
        /// </summary>
        public bool ModifyItem(string itemKey, string itemNewValue)
        {
            _validateSelfInfo();
            DictItemInfo info = VALRELIO.Services.Dictionary.Bll.DictItem.GetSingleDictItem(this.GuidKey, itemKey);
            LocalDictionaryDataItem dicItem = new LocalDictionaryDataItem(info);
            return dicItem.Modify(itemNewValue);
        }

        public bool ModifyItem(string itemKey, string itemNewValue,string itemNewDesc)
        {
            _validateSelfInfo();
            DictItemInfo info = VALRELIO.Services.Dictionary.Bll.DictItem.GetSingleDictItem(this.GuidKey, itemKey);
            LocalDictionaryDataItem dicItem = new LocalDictionaryDataItem(info);
            return dicItem.Modify(itemNewValue, itemNewDesc);
        }

        /// <summary>
        /// Deletes through a freshly loaded item; the cached list still contains it afterwards.
        /// </summary>
        public bool DeleteItem(string itemKey)
        {
            _validateSelfInfo();
            DictItemInfo info = VALRELIO.Services.Dictionary.Bll.DictItem.GetSingleDictItem(this.GuidKey, itemKey);
            LocalDictionaryDataItem dicItem = new LocalDictionaryDataItem(info);
            return dicItem.Delete();
        }

        /// <summary>
        /// 返回此字典全部Key/Value对
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, string> AllDictItemKeyValue
        {
            get
            {
                // Rebuilt on every read. ToDictionary throws ArgumentException if two items share
                // a key, and ArgumentNullException on a null key.
                return (from p in AllDataItems select new { Key = p.ItemKey, Value = p.ItemValue })
                        .ToDictionary(p => p.Key, p => p.Value); 

            }
        }

        /// <summary>
        /// 描述：对字典数据项的设置（设置某个数据项作为默认数据项）
        ///读取当前字典数据项 作为与设置
        /// </summary>
        [XmlIgnore]
        public string IsDefaultItemKey
        {
            get
            {
                // Asked of Bll on every read, with no caching.
                return Bll.DictItem.GetDefaultDictItemKey(this.GuidKey);
            }
            set
            {
            }
        }

        public List<MultiLangInfo> MultiLangProperties
        {
            get
            {
                // Loaded from Bll by global code on first read and kept for the life of the
                // object.
                if (_multiLangProperties == null)
                {
                    _multiLangProperties = Bll.Dictionary.GetMultiLang(this.GuidKey);
                }
                return _multiLangProperties;
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                // On first read, the current user's language ID from LangContext is turned into a
                // string and matched against each LangID, keeping the first match's Value. If
                // nothing matches, _name stays null and the search runs again on the next read; a
                // name found once stays even if the language changes later.
                if (string.IsNullOrEmpty(_name))
                {
                    string currentLangID = LangContext.CurrentUserPreferenceLanguageID.ToString();
                    foreach (var item in MultiLangProperties)
                    {
                        if (item.LangID == currentLangID)
                        {
                            _name = item.Value;
                            break;
                        }
                    }
                }
                return _name;
            }
            set
            {
            }
        }

        public string DefaultName
        {
            get{
                return _dictionaryInfo.DictDefaultName;
            }
            set{}
        }
    }
}
