/*
 * Builds and starts a small ASP.NET Core app for tests and hands it back with an HttpClient
 * already aimed at it. StartAsync takes two callbacks: one adds services before Build, the other
 * sets up the middleware pipeline after Build but before the server starts. Signed adds the sign
 * and timestamp from InnerInterfaceSign.GetSign to a request as headers. DisposeAsync shuts down
 * the client and then the app.
 */
using EvtaNo.Core.Common.Security;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace EvtaNo.Core.Common.Tests;

/// <summary>
/// A small web app on a loopback port, set up the way an application sets up the library.
/// </summary>
public sealed class TestWebHost : IAsyncDisposable
{
    public WebApplication App { get; private set; }
    public HttpClient Client { get; private set; }

    public static async Task<TestWebHost> StartAsync(Action<IServiceCollection> services, Action<WebApplication> pipeline)
    {
        var builder = WebApplication.CreateBuilder();
        // Port 0 lets the OS pick a free port, so the real address is read from app.Urls only
        // after StartAsync.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Logging.ClearProviders();
        // The test assembly is added as a part so that controllers declared in the tests are
        // found.
        builder.Services.AddControllers().AddApplicationPart(typeof(TestWebHost).Assembly);
        services(builder.Services);
        var app = builder.Build();
        pipeline(app);
        await app.StartAsync();
        return new TestWebHost { App = app, Client = new HttpClient { BaseAddress = new Uri(app.Urls.First()) } };
    }

    /// <summary>
    /// A request carrying a good Api-Sign/Api-TimeStamp pair.
    /// </summary>
    public static HttpRequestMessage Signed(HttpMethod method, string url)
    {
        var (sign, timestamp) = InnerInterfaceSign.GetSign();
        var request = new HttpRequestMessage(method, url);
        request.Headers.Add("Api-Sign", sign);
        request.Headers.Add("Api-TimeStamp", timestamp.ToString());
        return request;
    }

    /// <summary>
    /// The client is disposed first, and the app is stopped before it is disposed.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        Client.Dispose();
        await App.StopAsync();
        await App.DisposeAsync();
    }
}
