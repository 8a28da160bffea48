/*
 * Writes a long as a JSON string, so 123 is written as "123", and reads the token back as a long.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json;

/// <summary>
/// long转换为String返回（避免JS长度溢出问题）
/// </summary>
public class LongToStringConverter : JsonConverter<long>
{
    public override long ReadJson(JsonReader reader, Type objectType, long existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var token = JToken.ReadFrom(reader);
        // The token is converted to a long however it arrived, as a number or as text.
        return token.Value<long>();
    }

    public override void WriteJson(JsonWriter writer, long value, JsonSerializer serializer)
    {
        // A string keeps every digit, where JavaScript numbers lose precision beyond 2^53.
        serializer.Serialize(writer, value.ToString());
    }
}
