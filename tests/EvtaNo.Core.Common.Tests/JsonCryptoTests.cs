/*
 * Exercises the JSON and XML helpers, the Newtonsoft converters and contract resolver, a Redis
 * client with JSON values, and the hash and AES helpers. Each test builds its own inputs and
 * checks either exact output text or a round trip back to the input. Only the Redis test needs the
 * shared test server started. The GPS check repeats the decryption by hand with the standard Aes
 * class, so it pins the key padding, IV and encoding the helper must use.
 */
using System.Security.Cryptography;
using System.Text;
using EvtaNo.Core.Common.Security;
using FreeRedis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml;
using Xunit;

namespace EvtaNo.Core.Common.Tests;

public class XmlItem
{
    public string Name { get; set; }
    public int? Count { get; set; }
    public string Note { get; set; }
}

public class JsonCryptoTests
{
    /// <summary>
    /// Each property carries one converter, so a single object checks all five on write and on
    /// read.
    /// </summary>
    private class Converted
    {
        [JsonConverter(typeof(DateTimeUtcToLocalConverter))] public DateTime Utc { get; set; }
        [JsonConverter(typeof(LongToDateTimeConverter))] public long Seconds { get; set; }
        [JsonConverter(typeof(LongToStringConverter))] public long Big { get; set; }
        [JsonConverter(typeof(StringToUpperConverter))] public string Upper { get; set; }
        [JsonConverter(typeof(StringTrimConverter))] public string Trimmed { get; set; }
    }

    [Fact]
    public void Json_HelpersAndConverters()
    {
        var when = new DateTime(2024, 1, 2, 3, 4, 5, 678);
        // Dates default to "yyyy-MM-dd HH:mm:ss", which drops the milliseconds; the second call
        // passes its own format.
        Assert.Equal("{\"When\":\"2024-01-02 03:04:05\"}", new { When = when }.ToJsonString());
        Assert.Equal("{\"When\":\"2024/01/02\"}", new { When = when }.ToJsonString("yyyy/MM/dd"));
        Assert.Equal("x", "{\"Name\":\"x\"}".ToJsonObject<XmlItem>().Name);
        Assert.Null("".ToJsonObject<XmlItem>());
        var token = (JToken)"{\"s\":\"v\",\"i\":3,\"f\":1.5}".ToJsonObject();
        Assert.Equal(("v", 3, 1.5f), (token.StringValue("s"), token.IntValue("i"), token.FloatValue("f")));
        // An empty key is refused with the library's own exception rather than yielding a default.
        Assert.Throws<OBVOVANBaseException>(() => token.StringValue(""));
        Assert.Equal(when.Date, JsonHelper.DeserializeObject<Dictionary<string, DateTime>>(JsonHelper.SerializeObject(new { d = when.Date }))["d"]);

        var settings = new JsonSerializerSettings { ContractResolver = new CustomContractResolver() };
        // 9007199254740993 is 2^53 + 1, past the integer range a JavaScript number holds exactly,
        // so it is written as a string while 5 stays a number. Property names are camel-cased.
        Assert.Equal("{\"small\":5,\"big\":\"9007199254740993\"}", JsonConvert.SerializeObject(new { Small = 5L, Big = 9007199254740993L }, settings));
        Assert.Equal(9007199254740993L, JsonConvert.DeserializeObject<Dictionary<string, long>>("{\"a\":\"9007199254740993\"}", settings)["a"]);

        var utc = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        var json = JsonConvert.SerializeObject(new Converted { Utc = utc, Seconds = 1700000000, Big = 42, Upper = " ab ", Trimmed = " cd " });
        var parsed = JObject.Parse(json);
        Assert.Equal(utc.ToLocalTime(), parsed["Utc"].Value<DateTime>());
        // The seconds value is written as the local date it stands for, matching
        // ToLocalTimeDateBySeconds.
        Assert.Equal(1700000000L.ToLocalTimeDateBySeconds(), parsed["Seconds"].Value<DateTime>());
        Assert.Equal(JTokenType.String, parsed["Big"].Type);
        Assert.Equal(("AB", "cd"), (parsed["Upper"].Value<string>(), parsed["Trimmed"].Value<string>()));
        // A Seconds value of 0 is written as null rather than as a date.
        Assert.Equal(JTokenType.Null, JObject.Parse(JsonConvert.SerializeObject(new Converted { Upper = "", Trimmed = "" }))["Seconds"].Type);
        Assert.Equal($"{{\"Name\":\"a\",\"When\":{JsonConvert.SerializeObject(utc.ToLocalTime())}}}", JsonHelper.SerializeObject(new { Name = " a ", When = utc }, new StringTrimConverter(), new DateTimeUtcToLocalConverter()));
        var local = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Local);
        // A date already of Local kind passes through the UTC converter unchanged.
        Assert.Equal(JsonConvert.SerializeObject(local), JsonHelper.SerializeObject(local, new DateTimeUtcToLocalConverter()));
        Assert.Equal("[\"AB\"]", JsonHelper.SerializeObject(new[] { " ab " }, new StringToUpperConverter()));

        // On reading back, Seconds stays the plain number and Big is parsed from its string. Upper
        // is trimmed and upper-cased, and a null Trimmed becomes an empty string.
        var back = JsonConvert.DeserializeObject<Converted>("{\"Utc\":\"2024-01-02T03:04:05\",\"Seconds\":5,\"Big\":\"42\",\"Upper\":\" ab \",\"Trimmed\":null}");
        Assert.Equal((new DateTime(2024, 1, 2, 3, 4, 5), 5L, 42L, "AB", ""), (back.Utc, back.Seconds, back.Big, back.Upper, back.Trimmed));
    }

    [Fact]
    public void Xml_RoundTripAndSafeDocument()
    {
        var xml = XmlHelper.Serialize(new XmlItem { Name = "n", Count = null });
        // Null properties are left out, and the root element is named xml.
        Assert.Equal("<xml><Name>n</Name></xml>", xml);
        var item = XmlHelper.Deserialize<XmlItem>("<xml><Name>n</Name><Count>2</Count></xml>");
        Assert.Equal(("n", 2), (item.Name, item.Count));

        var secret = Path.GetTempFileName();
        File.WriteAllText(secret, "secret-content");
        var doc = new SafeXmlDocument();
        try
        {
            // The DOCTYPE declares an external entity pointing at the temp file. LoadXml may
            // throw, and the exception is swallowed so the check below runs either way.
            doc.LoadXml($"<!DOCTYPE r [<!ENTITY e SYSTEM \"file://{secret}\">]><r>&e;</r>");
        }
        catch (XmlException) { }
        // Whether loading failed or not, the file's text must never appear in the document.
        Assert.DoesNotContain("secret-content", doc.OuterXml);
        File.Delete(secret);
    }

    [Fact]
    public void RedisClient_InitJsonConvertRoundTripsObjects()
    {
        TestRedis.EnsureStarted();
        using var client = new RedisClient(Appsettings.App("Redis", "ConnectionString")).InitJsonConvert();
        client.Set("json:item", new XmlItem { Name = "r", Count = 4 });
        Assert.Contains("\"Name\":\"r\"", client.Get("json:item"));
        Assert.Equal(4, client.Get<XmlItem>("json:item").Count);
    }

    [Fact]
    public void Crypto_KnownDigestsAndRoundTrips()
    {
        var encrypted = AESHelper.AESEncrypt("hello 世界");
        Assert.Equal("hello 世界", AESHelper.AESDecrypt(encrypted));
        var bytes = AESHelper.AESEncrypt(Encoding.UTF8.GetBytes("data"), "k1");
        Assert.Equal("data", Encoding.UTF8.GetString(AESHelper.AESDecrypt(bytes, "k1")));
        // Decrypting with a different key gives null instead of throwing.
        Assert.Null(AESHelper.AESDecrypt(bytes, "other-key"));

        // The expected values are the standard MD5, SHA-1 and SHA-256 test digests of "abc". SHA-1
        // comes back in upper-case hex and the others in lower case.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Helper.MD5String("abc"));
        Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", MD5Helper.MD5StringBase64("abc"));
        var once = MD5.HashData(Encoding.UTF8.GetBytes("abc"));
        // MD5String3 is MD5 applied three times, rendered as lower-case hex.
        Assert.Equal(Convert.ToHexStringLower(MD5.HashData(MD5.HashData(once))), MD5Helper.MD5String3("abc"));
        // The salt is appended to the input before hashing.
        Assert.Equal(MD5Helper.MD5String3("abcsalt"), MD5Helper.MD5String3("abc", "salt"));
        Assert.Equal(MD5Helper.MD5String("YWJj"), MD5Helper.Base64MD5("abc"));
        Assert.Throws<OBVOVANBaseException>(() => MD5Helper.MD5String(""));
        Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", SHAHelper.Encryption("abc"));
        Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", SHAHelper.SHA256Encrypt("abc"));

        var encoded = GPSTrackHelper.GPSTrackNoEncode("T123");
        using var aes = Aes.Create();
        // The key is padded with spaces to 32 bytes and the IV is 16 spaces. The helper's output
        // is URL-encoded Base64 of the CBC cipher text.
        aes.Key = Encoding.ASCII.GetBytes("YOUR_GPS_TRACK_KEY".PadRight(32));
        aes.IV = Encoding.ASCII.GetBytes(new string(' ', 16));
        var plain = Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(encoded.UrlDecode()), aes.IV));
        var track = JObject.Parse(plain);
        // The decrypted text is a JSON object carrying uno, wno and track_no.
        Assert.Equal(("evtano-tests", "0", "T123"), (track["uno"].Value<string>(), track["wno"].Value<string>(), track["track_no"].Value<string>()));
    }
}
