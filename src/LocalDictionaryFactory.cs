/*
 * Creates LocalDictionary and LocalDictionaryDataItem objects from a global key, from a domain and
 * alias, or from a record that is already loaded.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Ioc;
using VALRELIO.Runtime.Ioc.Dictionary.Model;

namespace VALRELIO.Services.Dictionary
{
    public class LocalDictionaryFactory
    {
        /// <summary>
        ///  此方法为gloableCode的分类不强的情况下（即不能很明了的区分各个模块的情况下）
        ///  作的简化调用，一次获取非常有限。
        /// </summary>
        /// <param name="dictGuidKey"></param>
        /// <returns></returns>
        public static IDictionary GetDictionary(string dictGuidKey)
        {
            IDictionary dict = new LocalDictionary(dictGuidKey);
            // A dictionary whose loaded GuidKey is empty is treated as not found and returned as
            // null.
            if (String.IsNullOrEmpty(dict.GuidKey))
            {
                return null;
            }
            return dict;
        }

        public static IDictionary GetDictionary(string dictDomain, string dictAliasKey)
        {                      
            // There is no not-found check here: the object is returned even when the lookup finds
            // no record.
            return new LocalDictionary(dictDomain, dictAliasKey);
        }

        public static IDictionaryDataItem GetDictionaryDataItem(DictItemInfo itemInfo)
        {
            return new LocalDictionaryDataItem(itemInfo);
        }
        public static IDictionary GetDictionary(DictionaryInfo info)
        {
            return new LocalDictionary(info);
        }
    }
}
