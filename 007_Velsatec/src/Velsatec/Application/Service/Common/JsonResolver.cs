/*
 * Extension methods that turn JSON text into objects and objects into single-line JSON, using
 * Newtonsoft.Json's default settings.
 */
using Newtonsoft.Json;

namespace Velsatec.Application.Service.Common
{
    /// <summary>
    /// JSON转换
    /// </summary>
    public static class JsonResolver
    {
        /// <summary>
        /// JSON转对象；无法解析时抛出JsonException
        /// </summary>
        public static T ToObject<T>(this string json)
        {
            // A JSON literal null yields default(T), for example null for a class.
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// 对象转JSON（一行）
        /// </summary>
        public static string ToJsonString(this object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
