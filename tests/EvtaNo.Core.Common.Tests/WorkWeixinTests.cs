using System.Diagnostics;
using System.Net.Sockets;
using EvtaNo.Core.Common.WebHook;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace EvtaNo.Core.Common.Tests;

/// <summary>
/// Runs the WeCom stand-in of stubs/ on the loopback port that WorkWeixin:WebHookUrl names, and
/// keeps what it prints.
/// </summary>
public sealed class WorkWeixinStandIn : IDisposable
{
    private readonly Process _process;
    private readonly List<string> _lines = new();

    public WorkWeixinStandIn()
    {
        // Walks up the parent directories from the build output until one holds
        // EvtaNo.Core.Common.slnx.
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root.FullName, "EvtaNo.Core.Common.slnx"))) root = root.Parent!;
        var url = new Uri(Appsettings.App("WorkWeixin", "WebHookUrl"));
        var info = new ProcessStartInfo("dotnet", new[] { "run", "--no-build", "--project", Path.Combine(root.FullName, "stubs", "WorkWeixinWebHookServer"), "--", "--urls", $"http://127.0.0.1:{url.Port}" })
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        _process = Process.Start(info)!;
        // Output events arrive on another thread, so every access to the list takes its lock.
        _process.OutputDataReceived += (_, e) => { lock (_lines) if (e.Data != null) _lines.Add(e.Data); };
        _process.BeginOutputReadLine();
        // Waits up to 300 × 100 ms ≈ 30 s for the port to accept a connection. If it never does,
        // the constructor still returns.
        for (int i = 0; i < 300; i++)
        {
            try { using var client = new TcpClient("127.0.0.1", url.Port); return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
    }

    public string LastLine()
    {
        // Polls up to 50 × 50 ms ≈ 2.5 s for output and returns null if nothing was printed.
        for (int i = 0; i < 50; i++)
        {
            lock (_lines) if (_lines.Count > 0) return _lines[^1];
            Thread.Sleep(50);
        }
        return null;
    }

    public void Clear() { lock (_lines) _lines.Clear(); }

    /// <summary>
    /// Kill(true) ends the whole process tree, which includes the app that dotnet run starts.
    /// </summary>
    public void Dispose() => _process.Kill(true);
}

public class WorkWeixinTests : IClassFixture<WorkWeixinStandIn>
{
    private readonly WorkWeixinStandIn _server;

    public WorkWeixinTests(WorkWeixinStandIn server) => _server = server;

    [Fact]
    public async Task WebHookService_PostsMessagesToTheConfiguredServer()
    {
        using var provider = new ServiceCollection().AddWorkWeixinWebHook().BuildServiceProvider();
        var service = provider.GetRequiredService<IWorkWeixinWebHookService>();

        _server.Clear();
        Assert.Equal(string.Empty, await service.SendTextAsync("test-key", "hello"));
        Assert.Equal("[text] hello | mentioned_list= | mentioned_mobile_list=", _server.LastLine());

        _server.Clear();
        var model = new WorkWeixinTextMsgModel { Content = "look", MentionedList = new() { "u1", "@all" }, MentionedMobileList = new() { "13800000000" } };
        Assert.Equal(string.Empty, await service.SendTextAsync("test-key", model));
        Assert.Equal("[text] look | mentioned_list=u1,@all | mentioned_mobile_list=13800000000", _server.LastLine());

        _server.Clear();
        Assert.Equal(string.Empty, await service.SendMarkdownAsync("test-key", "# title"));
        Assert.Equal("[markdown] # title | mentioned_list= | mentioned_mobile_list=", _server.LastLine());

        // These error results are checked without reading LastLine, so no Clear is needed before
        // them.
        Assert.Equal("invalid webhook url", await service.SendTextAsync("wrong-key", "hello"));
        Assert.Equal("empty content", await service.SendMarkdownAsync("test-key", ""));
    }
}
