// Stand-in for WeCom's (企业微信) group-robot webhook server, which no machine here reaches.
// POST /cgi-bin/webhook/send?key=K with the JSON that WorkWeixinWebHookService sends. Keys are
// accepted from "Keys" in this folder's appsettings.json. A text or markdown message with content
// is printed (type, content, mentions) and answered {"errcode":0,"errmsg":"ok"}; otherwise the
// answer carries WeCom's error code: 93000 unknown key, 40008 unknown msgtype, 44004 empty content.
// Start: dotnet run --project stubs/WorkWeixinWebHookServer -- --urls http://127.0.0.1:5081
using System.Text.Json;

var app = WebApplication.CreateBuilder(args).Build();
var keys = app.Configuration.GetSection("Keys").Get<string[]>() ?? Array.Empty<string>();

app.MapPost("/cgi-bin/webhook/send", async (HttpRequest request) =>
{
    static IResult Answer(int code, string message) => Results.Json(new { errcode = code, errmsg = message });

    if (!keys.Contains(request.Query["key"].ToString()))
        return Answer(93000, "invalid webhook url");

    using var json = await JsonDocument.ParseAsync(request.Body);
    var root = json.RootElement;
    var type = root.TryGetProperty("msgtype", out var t) ? t.GetString() : null;
    if (type != "text" && type != "markdown")
        return Answer(40008, "invalid message type");

    var body = root.TryGetProperty(type, out var b) && b.ValueKind == JsonValueKind.Object ? b : default;
    var content = body.ValueKind == JsonValueKind.Object && body.TryGetProperty("content", out var c) ? c.GetString() : null;
    if (string.IsNullOrEmpty(content))
        return Answer(44004, "empty content");

    string Mentions(string name) => body.TryGetProperty(name, out var list) && list.ValueKind == JsonValueKind.Array
        ? string.Join(",", list.EnumerateArray().Select(a => a.GetString())) : "";
    Console.WriteLine($"[{type}] {content} | mentioned_list={Mentions("mentioned_list")} | mentioned_mobile_list={Mentions("mentioned_mobile_list")}");
    return Answer(0, "ok");
});

app.Run();
