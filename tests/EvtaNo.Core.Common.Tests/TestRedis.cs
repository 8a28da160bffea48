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
        var process = Process.Start(new ProcessStartInfo("redis-server", $"--port {Port} --bind 127.0.0.1 --save \"\" --appendonly no")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        })!;
        AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { process.Kill(); } catch { } };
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
        return process;
    }
}
