/*
 * Trims a string and uppercases it when reading and when writing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json;

/// <summary>
/// 字段输出为大写
/// </summary>
public class StringToUpperConverter : JsonConverter<string>
{
    public override string ReadJson(JsonReader reader, Type objectType, string existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var token = JToken.ReadFrom(reader);

        // Only a string token is used. A null, number or other token reads as an empty string, not
        // as null.
        if (token.Type.ToString().Equals("String"))
        {
            // ToUpper uses the current culture, so " ab " reads as "AB".
            return token.Value<string>()
                        .Trim()
                        .ToUpper();
        }
        return string.Empty;
    }

    public override void WriteJson(JsonWriter writer, string value, JsonSerializer serializer)
    {
        // The output is normalized the same way as the input.
        writer.WriteValue(value.Trim().ToUpper());
    }
}
