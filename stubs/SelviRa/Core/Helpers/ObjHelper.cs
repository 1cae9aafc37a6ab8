// 替身：SelviRa 宿主 SDK 的 SelviRa.Core.Helpers.ObjHelper：按名称读写对象的属性或字典的键，值按目标类型转换。
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace SelviRa.Core.Helpers
{
    public static class ObjHelper
    {
        public static void SetProperty(this object target, string name, object value)
        {
            var property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
            {
                property.SetValue(target, ConvertTo(value, property.PropertyType));
            }
            else if (target is IDictionary<string, object> dictionary)
            {
                dictionary[name] = value;
            }
        }

        public static T GetProperty<T>(this object source, string name)
        {
            object value = null;
            if (source is IDictionary<string, object> dictionary && dictionary.TryGetValue(name, out var item))
            {
                value = item;
            }
            else
            {
                var property = source?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    value = property.GetValue(source);
                }
            }
            return (T)ConvertTo(value, typeof(T));
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            var token = value as JToken ?? JToken.FromObject(value);
            return token.Type == JTokenType.Null ? ConvertTo(null, type) : token.ToObject(type);
        }
    }
}
