using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Newtonsoft.Json;

/// <summary>
/// utc日期时间转换为local时区的日期时间
/// </summary>
public class DateTimeUtcToLocalConverter : JsonConverter<DateTime>
{
    /// <summary>
    /// Reading does no conversion; only output is shifted from UTC to the local zone.
    /// </summary>
    public override DateTime ReadJson(JsonReader reader, Type objectType, DateTime existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var token = JToken.ReadFrom(reader);
        return token.Value<DateTime>();
    }

    public override void WriteJson(JsonWriter writer, DateTime utcTime, JsonSerializer serializer)
    {
        var localTimeZones = TimeZoneInfo.Local;

        // A default DateTime (0001-01-01) is written as JSON null instead of being converted.
        if (utcTime != default)
        {
            // A Local value is written as it is; any other Kind is treated as UTC.
            writer.WriteValue(utcTime.Kind == DateTimeKind.Local ? utcTime : TimeZoneInfo.ConvertTimeFromUtc(utcTime, localTimeZones));
        }
        else
        {
            serializer.Serialize(writer, null);
        }
    }
}
