/*
 * Reads a long as it is, and writes a long as a date by passing it through
 * ToLocalTimeDateBySeconds. Zero and negative values are written as JSON null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json;

/// <summary>
/// long吧long值转换为日期值输出
/// </summary>
public class LongToDateTimeConverter : JsonConverter<long>
{
    public override long ReadJson(JsonReader reader, Type objectType, long existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var token = JToken.ReadFrom(reader);
        // Reading does not undo the date conversion done on write.
        return token.Value<long>();
    }

    public override void WriteJson(JsonWriter writer, long value, JsonSerializer serializer)
    {
        // For example, 0 or -5 become null, and any positive value is converted.
        serializer.Serialize(writer, value > 0 ? value.ToLocalTimeDateBySeconds() : null);
    }
}
