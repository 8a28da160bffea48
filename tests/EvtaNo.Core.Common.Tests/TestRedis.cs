using System.Diagnostics;
using System.Net.Sockets;
using EvtaNo.Core.Common;
using Microsoft.Extensions.DependencyInjection;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace EvtaNo.Core.Common.Tests;

/// <summary>
/// Starts a redis-server of its own on the port of appsettings.json for the test run, stops it at
/// the end, and runs AddRedis once.
/// </summary>
public static class TestRedis
{
    public const int Port = 16379;
    private static readonly Lazy<Process> _server = new(Start);

    public static void EnsureStarted() => _ = _server.Value;

    private static Process Start()
    {
        // The shell stops the server once this test process has gone, however it ends.
        var watch = $"redis-server --port {Port} --bind 127.0.0.1 --save '' --appendonly no >/dev/null & r=$!; " +
                    $"while kill -0 {Environment.ProcessId} 2>/dev/null; do sleep 1; done; kill $r";
        var process = Process.Start(new ProcessStartInfo("bash", new[] { "-c", watch }) { UseShellExecute = false })!;
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", Port);
                break;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        new ServiceCollection().AddRedis();
        RedisBaseDataClient.Client.FlushAll();
        return process;
    }
}
