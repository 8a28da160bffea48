/*
 * Trims leading and trailing whitespace from strings when reading and when writing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json;

/// <summary>
/// 输出时去除空格
/// </summary>
public class StringTrimConverter : JsonConverter<string>
{
    public override string ReadJson(JsonReader reader, Type objectType, string existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var token = JToken.ReadFrom(reader);

        // A token that is not a string, null included, reads as an empty string.
        if (token.Type.ToString().Equals("String"))
        {
            // For example, "  x y  " reads as "x y", and inner spaces are kept.
            return token.Value<string>().Trim();
        }
        return string.Empty;
    }

    public override void WriteJson(JsonWriter writer, string value, JsonSerializer serializer)
    {
        // Writing trims the same way, so the value looks the same on both sides.
        writer.WriteValue(value.Trim());
    }
}
