// 替身：SelviRa 宿主 SDK 的 SelviRa.Core.Helpers.JsonHelper，交给 Newtonsoft.Json。
using Newtonsoft.Json;

namespace SelviRa.Core.Helpers
{
    public static class JsonHelper
    {
        public static T DeserializeObject<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json);
        }

        public static string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
