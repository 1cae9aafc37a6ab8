// 替身：SelviRa 宿主 SDK 的 SelviRa.Core.Helpers 中集合的扩展方法。
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SelviRa.Core.Helpers
{
    public static class CollectionExtension
    {
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
