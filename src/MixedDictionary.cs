/*
 * Plain data shapes for a dictionary item that carries its value and description in three
 * languages at once, alongside its codes, state, stop and default flags, display order and ID.
 */
using VALRELIO.Runtime.Serialization.Label;
using System;
using System.Collections.Generic;
using VALRELIO.Services.Lang;

namespace VALRELIO.Services.Dictionary
{
    public class MixedJsonDictionary
    {
        public JsonMultiLang ItemValue { get; set; }

        public JsonMultiLang ItemDesc { get; set; }

        public String State { get; set; }

        public String DictGlobalCode { get; set; }

        public String DictItemGlobalCode { get; set; }

        public String ItemKey { get; set; }

        public bool StopFlag { get; set; }

        public bool IsDefaultItem { get; set; }

        public int DispOrder { get; set; }

        public long ID { get; set; }
    }

    public class JsonMultiLang
    {
        /// <summary>
        /// Alias pairs each property with the language code it stands for, such as zh_CN for CN.
        /// </summary>
        [Alias("zh_CN")]
        public String CN { get; set; }

        [Alias("zh_TW")]
        public String TW { get; set; }

        [Alias("en")]
        public String EN { get; set; }
    }
}
