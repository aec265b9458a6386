/*
 * Wraps one stored dictionary item record (DictItemInfo) as an IDictionaryDataItem. Its key,
 * default texts, extend fields, level and parent are read straight from that record, and every
 * property setter discards the value it is given. The localized value and description are resolved
 * lazily from the item's multi-language rows for the current user's preferred language and cached
 * in fields, as are the child count and the web-service child list. Modify and AddChildItem write
 * to the language resource store under the system work language, and AddChildItem also writes to
 * the DictItem store. Both throw EDictionaryServiceException on failure, and Modify then clears
 * the cached texts so later reads reload them.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Ioc;
using VALRELIO.Runtime.Ioc.Dictionary;
using VALRELIO.Runtime.Ioc.Dictionary.Model;
using VALRELIO.Runtime.Serialization.Label;

using VALRELIO.Services.Dictionary.Bll;
using VALRELIO.Services.Lang;

namespace VALRELIO.Services.Dictionary
{
    /// <summary>
    /// 字典项对象
    /// </summary>
    [Serializable]
    public class LocalDictionaryDataItem : IDictionaryDataItem
    {
        String _itemValue;
        List<LocalDictionaryDataItem> _wsChildDataItems;
        String _itemDesc;
        /// <summary>
        /// The parameterless constructor keeps this empty record, while the other constructor
        /// replaces it, so every record-backed property reads whichever record was supplied.
        /// </summary>
        DictItemInfo _dictItemInfo = new DictItemInfo();
        /// <summary>
        /// -1 means the child count has not been fetched yet; HasChild queries it once and keeps
        /// the result for the lifetime of this object.
        /// </summary>
        Int32 _childCount = -1;


        /// <summary>
        /// Null until MultiLangProperties first loads it; Modify resets it to null to force a
        /// reload.
        /// </summary>
        List<MultiLangInfo> _multiLangProperties;

        private void _validateSelfInfo()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        internal LocalDictionaryDataItem()
        {

        }

        internal LocalDictionaryDataItem(DictItemInfo dictItemInfo)
        {
            this._dictItemInfo = dictItemInfo;
        }

        /// <summary>
        /// 项目Guid
        /// </summary>
        public string ItemGuid
        {
            get
            {
                return _dictItemInfo.DictItemGlobalCode;
            }
            // As with every setter in this class, the assigned value is discarded.
            set
            {
            }
        }

        /// <summary>
        /// 项目主键
        /// </summary>
        public string ItemKey
        {
            get
            {
                return _dictItemInfo.ItemKey;
            }
            set
            {

            }
        }

        /// <summary>
        /// 项名
        /// </summary>
        public string ItemValue
        {
            get
            {
                // An empty value counts as unresolved, so if no row matches the preferred language
                // the lookup repeats on every read and the property returns null or empty.
                if (string.IsNullOrEmpty(_itemValue))
                {
                    // This read uses the current user's preferred language, while Modify and
                    // AddChildItem write under the system work language.
                    String langid = LangContext.CurrentUserPreferenceLanguageID.ToString();
                    foreach (MultiLangInfo mli in MultiLangProperties)
                    {
                        // The first row matching the language wins, and later rows for the same
                        // language are ignored.
                        if (mli.LangID == langid)
                        {
                            _itemValue = mli.Value;
                            break;
                        }
                    }
                }
                return _itemValue;
            }
            set
            {

            }
        }

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultItemValue
        {
            get
            {
                return _dictItemInfo.DefaultItemValue;
            }
            set { }
        }

        /// <summary>
        /// 拓展节点
        /// </summary>
        public string Extend_0
        {
            get { return _dictItemInfo.Extend_0; }
            set { }
        }
        public string Extend_1
        {
            get { return _dictItemInfo.Extend_1; }
            set { }
        }
        public string Extend_2
        {
            get { return _dictItemInfo.Extend_2; }
            set { }
        }
        public string Extend_3
        {
            get { return _dictItemInfo.Extend_3; }
            set { }
        }
        public string Extend_4
        {
            get { return _dictItemInfo.Extend_4; }
            set { }
        }

        /// <summary>
        /// 获得字典项的层次级别，0表示根节点
        /// </summary>
        public int ItemLevel
        {
            get
            {
                return _dictItemInfo.TreeLevel;
            }
            set { }
        }

        /// <summary>
        /// 获得是否有子项
        /// </summary>
        public Boolean HasChild
        {
            get
            {
                _validateSelfInfo();

                // A count of 0 is cached as well, so after the first query returns 0 later reads
                // return false without querying again.
                if (_childCount < 0)
                {
                    _childCount = DictItem.GetDictItemChildCountByItemGuid(_dictItemInfo.DictItemGlobalCode);
                }
                return _childCount > 0;
            }
            set
            { }
        }

        /// <summary>
        /// 统一修改项目的接口
        /// </summary>
        /// <param name="itemNewValue"></param>
        /// <returns></returns>
        public Boolean Modify(String itemNewValue, String itemNewDesc)
        {
            _validateSelfInfo();
            //*****更新国际化资源表
            IDbResourceStringInfo rsInfo = LangFactory.GetDbResourceManager().GetResourceString(
                DictItem.GetDictionaryServiceLangResDomain(),
                _dictItemInfo.DictItemGlobalCode,
                LangContext.SystemWorkLanguageID);

            // The existing resource row for this item's global code in the system work language is
            // edited and written back rather than inserted, with value and description replaced
            // together.
            rsInfo.ResValue = itemNewValue;
            rsInfo.ResDesc = itemNewDesc;

            Boolean rtBol = LangFactory.GetDbResourceManager().Update(rsInfo);
            // A failed update throws instead of returning false, so whenever the method returns,
            // the result is true.
            if (!rtBol) { throw new EDictionaryServiceException("ModifyValue: ResourceString.Update fail"); }
            // The cached texts are dropped so the next read shows the new ones.
            _itemValue = null;
            _itemDesc = null;
            _multiLangProperties = null;

            return rtBol;
        }

        public Boolean Modify(String itemNewValue)
        {
            _validateSelfInfo();
            // Keeps the description of the resource string that Modify(value, desc) writes.
            return Modify(itemNewValue, LangFactory.GetDbResourceManager().GetResourceString(
                DictItem.GetDictionaryServiceLangResDomain(),
                _dictItemInfo.DictItemGlobalCode,
                LangContext.SystemWorkLanguageID).ResDesc);
        }

        /// <summary>
        /// 在后面增加一个子节点
        /// </summary>
        /// <param name="childItemKey"></param>
        /// <param name="childItemValue"></param>
        /// <returns></returns>
        public IDictionaryDataItem AddChildItem(String childItemKey, String childItemValue, String childItemDesc)
        {
            _validateSelfInfo();

            Boolean bRet = false;

            // 组织要插入的对象
            DictItemInfo childItemInfo = new DictItemInfo
            {
                DictGlobalCode = _dictItemInfo.DictGlobalCode,
                DictItemGlobalCode = Guid.NewGuid().ToString(),
                ItemKey = childItemKey,
                ItemValue = childItemValue,           // 此中文值在数据库中不用记录，数据库中存放国际语言资源的资源ID
                ItemDesc = childItemDesc == null ? "" : childItemDesc,
                ParentDictItemGlobalCode = _dictItemInfo.DictItemGlobalCode,
            };

            // 新插入的资源ID（标识字符串）
            IDbResourceStringInfo rsInfo = LangFactory.GetEmptyResourceStringInfo();
            rsInfo.LangResDomainID = DictItem.GetDictionaryServiceLangResDomain();
            // The resource string ID is the child's new GUID, the same key that Modify and
            // MultiLangProperties use to find this item's texts.
            rsInfo.StringID = childItemInfo.DictItemGlobalCode;
            rsInfo.LangID = LangContext.SystemWorkLanguageID;
            rsInfo.ResValue = childItemValue;
            // The record's ItemDesc turns null into an empty string, but the resource receives the
            // description exactly as passed, null included.
            rsInfo.ResDesc = childItemDesc;

            // 插入资源表
            bRet = LangFactory.GetDbResourceManager().Insert(rsInfo);

            // 插入数据库
            if (bRet) { bRet = DictItem.Insert(childItemInfo); }

            // The resource row goes in first, and the item row is inserted only if that succeeded;
            // either failure throws, so the method never returns null.
            if (!bRet) { throw new EDictionaryServiceException("AddChildItem: Insert fail"); }

            // The returned child starts with empty caches, so its texts and child count load from
            // the store on first read.
            return new LocalDictionaryDataItem(childItemInfo);
        }

        public IDictionaryDataItem AddChildItem(String childItemKey, String childItemValue)
        {
            _validateSelfInfo();
            // The child has no description of its own.
            return AddChildItem(childItemKey, childItemValue, null);
        }

        /// <summary>
        /// Excluded from XML serialization; WsChildDataItems exposes the same children typed as
        /// LocalDictionaryDataItem.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<IDictionaryDataItem> ChildDataItems
        {
            get
            {
                // Queried on every read and not cached, so each access builds new wrapper objects.
                List<DictItemInfo> diis = DictItem.GetListTreeByParentGuid(_dictItemInfo.DictItemGlobalCode);

                List<IDictionaryDataItem> tList = new List<IDictionaryDataItem>();

                foreach (DictItemInfo dii in diis)
                {
                    tList.Add(new LocalDictionaryDataItem(dii));
                }

                return tList;
            }
        }

        public List<LocalDictionaryDataItem> WsChildDataItems
        {
            get
            {
                // Filled once from ChildDataItems and then kept, so later changes in the store are
                // not seen through this object.
                if (object.Equals(_wsChildDataItems, null))
                {
                    _wsChildDataItems = new List<LocalDictionaryDataItem>();
                    foreach (var item in this.ChildDataItems)
                    {
                        // The cast holds because ChildDataItems builds only
                        // LocalDictionaryDataItem instances.
                        _wsChildDataItems.Add((LocalDictionaryDataItem)item);
                    }
                }

                return _wsChildDataItems;
            }
            set { }
        }

        /// <summary>
        /// 项描述
        /// </summary>
        /// <value>项描述</value>
        public String ItemDesc
        {
            get
            {
                // Same lazy lookup as ItemValue, taking the Desc of the first row that matches the
                // user's preferred language.
                if (string.IsNullOrEmpty(_itemDesc))
                {
                    String langid = LangContext.CurrentUserPreferenceLanguageID.ToString();
                    foreach (MultiLangInfo mli in MultiLangProperties)
                    {
                        if (mli.LangID == langid)
                        {
                            _itemDesc = mli.Desc;
                            break;
                        }
                    }
                }
                return _itemDesc;
            }
            set { }
        }

        /// <summary>
        /// 默认项目描述
        /// </summary>
        public string DefaultItemDesc
        {
            get { return _dictItemInfo.DefaultItemDesc; }
            set { }
        }

        public Boolean Delete()
        {
            _validateSelfInfo();
            // Deletes by the numeric record ID rather than by the global code, and passes
            // DictItem.Delete's result through without throwing, unlike Modify and AddChildItem.
            return DictItem.Delete(_dictItemInfo.ID);
        }

        /// <summary>
        /// 父级Guid，只读属性，只能通过父类查询器指定
        /// </summary>
        public string ParentItemGuid
        {
            get { return _dictItemInfo.ParentDictItemGlobalCode; }
            set { }
        }

        /// <summary>
        /// 多语言
        /// </summary>
        public List<MultiLangInfo> MultiLangProperties
        {
            get
            {
                // Loaded on first access by global code and then reused; ItemValue and ItemDesc
                // both read this list, so it is fetched at most once until Modify clears it.
                if (_multiLangProperties == null)
                {
                    _multiLangProperties = DictItem.GetMultiLang(_dictItemInfo.DictItemGlobalCode);
                }
                return _multiLangProperties;
            }
        }
    }
}
