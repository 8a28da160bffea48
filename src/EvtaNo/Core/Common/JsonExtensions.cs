/*
 * JSON helpers over Newtonsoft.Json and JsonHelper. They cover string-to-object and
 * object-to-string extensions and typed lookups on a JToken by key. A camel-case contract resolver
 * sends every long through JsonConverterLong, so values beyond the safe integer range of
 * JavaScript are written as strings and can be read back from either form.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// JsonHelper类扩展
    /// </summary>
    public static class JsonExtensions
    {
        /// <summary>
        /// 将JSON格式的子字符串转化为实体类型
        /// </summary>
        /// <param name="Json"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T ToJsonObject<T>(this string Json) where T : class
        {
            // Null and empty strings give null without calling the deserializer; text made only of
            // whitespace is still passed on.
            if (!string.IsNullOrEmpty(Json))
            {
                return JsonHelper.DeserializeObject<T>(Json);
            }

            return default;
        }

        /// <summary>
        /// 将JSON格式的子字符串转化为实体类型
        /// </summary>
        /// <param name="Json"></param>
        /// <returns></returns>
        public static object ToJsonObject(this string Json)
        {
            if (!string.IsNullOrEmpty(Json))
            {
                return JsonHelper.DeserializeObject(Json);
            }

            return null;
        }

        /// <summary>
        /// 将Model转为Json格式字符串
        /// </summary>
        /// <returns></returns>
        public static string ToJsonString(this object obj)
        {
            // This fixed format drops fractional seconds and any time zone offset from dates.
            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter
            {
                DateTimeFormat = "yyyy-MM-dd HH:mm:ss"
            };
            return JsonHelper.SerializeObject(obj, timeConverter);
        }

        /// <summary>
        /// 将Model按指定的日期时间格式转为Json格式字符串
        /// yyyy-MM-dd HH:mm:ss.FFFFFFF, ISO Date, Full Date,FFFFFFF是Ticks
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="datetimeformats"></param>
        /// <returns></returns>
        public static string ToJsonString(this object obj, string datetimeformats)
        {
            // The caller's format string is applied as given to every date in the object graph.
            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter
            {
                DateTimeFormat = datetimeformats
            };
            return JsonHelper.SerializeObject(obj, timeConverter);
        }

        /// <summary>
        /// 获取指定键的字符串
        /// </summary>
        public static string StringValue(this JToken @this, string key)
        {
            return @this.Value<string>(Check.NotEmpty(key, nameof(key)));
        }

        /// <summary>
        /// 获取指定键的整型值
        /// </summary>
        public static int IntValue(this JToken @this, string key)
        {
            return @this.Value<int>(Check.NotEmpty(key, nameof(key)));
        }

        /// <summary>
        /// 获取指定键的浮点型值
        /// </summary>
        public static float FloatValue(this JToken @this, string key)
        {
            return @this.Value<float>(Check.NotEmpty(key, nameof(key)));
        }
    }

    /// <summary>
    /// 自定义的序列化契约解析器
    /// </summary>
    public class CustomContractResolver : CamelCasePropertyNamesContractResolver
    {
        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            // Only non-nullable long gets the converter; long? properties keep the default
            // handling.
            if (objectType == typeof(long))
            {
                return new JsonConverterLong();
            }

            return base.ResolveContractConverter(objectType);
        }
    }

    /// <summary>
    /// Long溢出处理
    /// </summary>
    public class JsonConverterLong : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // 9007199254740991 is 2^53 − 1, the largest integer a JavaScript number holds exactly.
            // Smaller values stay numeric, and anything at or above it is written as its decimal
            // string, so 9007199254740993 becomes "9007199254740993".
            if (value == null || Convert.ToInt64(value) < 9007199254740991)
            {
                writer.WriteValue(value);
            }
            else
            {
                writer.WriteValue(value?.ToString() ?? "");
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null is returned as null before any parsing.
            if ((reader.ValueType == null || reader.ValueType == typeof(long?)) && reader.Value == null)
            {
                return null;
            }

            // Numbers and numeric strings both parse through their text, so "123" and 123 both
            // read as 123. Text that does not parse, such as "abc", yields 0 because TryParse
            // leaves value at zero.
            long.TryParse(reader.Value != null ? $"{reader.Value}" : "", out var value);

            return value;
        }
    }
}
