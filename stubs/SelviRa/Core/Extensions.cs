// 替身：SelviRa 宿主 SDK 的 SelviRa.Core（可撤销地设属性）与 SelviRa.Core.ModelExtension（字典与属性互转）的扩展方法。
using System;
using System.Collections.Generic;
using SelviRa.Core.Helpers;
using SelviRa.Toolkit.Interfaces;

namespace SelviRa.Core
{
    public static class PropUndoableExtension
    {
        /// <summary>
        /// 值有变化时执行 set 并返回 true（调用方随后发出属性变更通知）
        /// </summary>
        public static bool TrySetPropRedoUndo(this IPropUndoable owner, string propName, Action set, object newValue, object oldValue)
        {
            if (Equals(newValue, oldValue))
            {
                return false;
            }
            set();
            return true;
        }
    }
}

namespace SelviRa.Core.ModelExtension
{
    public static class DictionaryExtension
    {
        public static void SetProperty(this IDictionary<string, dynamic> dictionary, string key, object value)
        {
            dictionary[key] = value;
        }

        /// <summary>
        /// 把字典中的值写入对象同名的属性
        /// </summary>
        public static void AutoDicToProp(this IDictionary<string, dynamic> dictionary)
        {
            foreach (var pair in new List<KeyValuePair<string, dynamic>>(dictionary))
            {
                ObjHelper.SetProperty(dictionary, pair.Key, (object)pair.Value);
            }
        }
    }
}
