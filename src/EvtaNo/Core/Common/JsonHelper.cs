using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaNo.Core.Common;

/// <summary>
/// Json序列化工具类
/// </summary>
public sealed class JsonHelper
{
    /// <summary>
    /// 将对象转换为Json字符串
    /// </summary>
    /// <param name="obj">要序列化的对象</param>
    /// <returns></returns>
    public static string SerializeObject(object obj)
    {
        // Dates are written as "yyyy-MM-dd HH:mm:ss" with no fraction or offset, so milliseconds
        // and time zone are lost on a round trip.
        return JsonConvert.SerializeObject(obj, new IsoDateTimeConverter()
        {
            DateTimeFormat = "yyyy-MM-dd HH:mm:ss"
        });
    }

    /// <summary>
    /// 将对象转换为Json字符串
    /// </summary>
    /// <param name="obj">要序列化的对象</param>
    /// <param name="converters">序列化转换器</param>
    /// <returns></returns>
    public static string SerializeObject(object obj, params JsonConverter[] converters)
    {
        // No date converter is added here, so dates follow the supplied converters or the library
        // default.
        return JsonConvert.SerializeObject(obj, converters);
    }

    /// <summary>
    /// 将Json字符转换为对象
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public static object DeserializeObject(string json)
    {
        // Without a target type the result is a JToken such as JObject or JArray, not a typed
        // object.
        return JsonConvert.DeserializeObject(json);
    }

    /// <summary>
    /// 将Json字符转换为对象
    /// </summary>
    /// <typeparam name="T">要转换对象的类名</typeparam>
    /// <param name="json"></param>
    /// <returns></returns>
    public static T DeserializeObject<T>(string json) where T : class
    {
        return JsonConvert.DeserializeObject<T>(json);
    }

    /// <summary>
    /// 将Json字符转换为对象
    /// </summary>
    /// <typeparam name="T">要转换对象的类名</typeparam>
    /// <param name="json"></param>
    /// <param name="converter">序列化转换器</param>
    /// <returns></returns>
    public static T DeserializeObject<T>(string json, params JsonConverter[] converter)
    {
        return JsonConvert.DeserializeObject<T>(json, converter);
    }
}
