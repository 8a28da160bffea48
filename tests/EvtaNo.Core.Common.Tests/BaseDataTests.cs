/*
 * Two hosts on the shared test Redis act as separate nodes. The tests check that a write or delete
 * on one node replaces or drops the other node's local copy. They also check that the base-data
 * manager middleware runs a named provider only for signed requests.
 */
using System.Net;
using EvtaNo.Core.Common.BaseData.Manager;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace EvtaNo.Core.Common.Tests;

/// <summary>
/// The manager lowercases and trims names, so "Test.Param" in a query finds this provider.
/// </summary>
[BaseData("test.param")]
public class TestParamProvider : IBaseDataProvider
{
    /// <summary>
    /// Joins the event names with "|"; the test expects "a|b" for e=a,,b, so the empty name never
    /// arrives.
    /// </summary>
    public Task<string> InitAsync(List<string> eventNames) => Task.FromResult(string.Join("|", eventNames));
}

public class BaseDataTests
{
    /// <summary>
    /// Each test starts by making sure the shared Redis is running.
    /// </summary>
    public BaseDataTests() => TestRedis.EnsureStarted();

    /// <summary>
    /// Each call builds its own host with its own local cache.
    /// </summary>
    private static IHost Node()
    {
        var builder = Host.CreateApplicationBuilder();
        builder.Services.AddRedis().AddBaseData();
        return builder.Build();
    }

    private static async Task<string> WaitFor(Func<string> read, string expected)
    {
        // Polls up to 50 times, 100 ms apart, then returns the last read, so a timeout shows up as
        // a failed assertion.
        for (int i = 0; i < 50 && read() != expected; i++) await Task.Delay(100);
        return read();
    }

    [Fact]
    public async Task BaseData_SetAndDeleteOnOneNodeDropTheOthersLocalCopy()
    {
        using var nodeA = Node();
        using var nodeB = Node();
        var a = nodeA.Services.GetRequiredService<IBaseDataService>();
        var b = nodeB.Services.GetRequiredService<IBaseDataService>();

        a.Set("basedata:key", "one");
        // Node B holds no local copy yet, so this read goes to Redis.
        Assert.Equal("one", b.Get("basedata:key"));

        a.Set("basedata:key", "two");
        Assert.Equal("two", await WaitFor(() => b.Get("basedata:key"), "two"));

        RedisBaseDataClient.Set("basedata:key", "direct");
        // A direct Redis write is not seen while B still holds "two" locally.
        Assert.Equal("two", b.Get("basedata:key"));
        a.Delete("basedata:key");
        // The delete drops B's copy, so B's next read fetches "direct" from Redis.
        Assert.Equal("direct", await WaitFor(() => b.Get("basedata:key"), "direct"));

        Assert.True(await a.SetAsync(new List<BaseDataCacheModel<JobModel>> { new("BaseData:List:A", new JobModel { Name = "a" }), new("BaseData:List:B", new JobModel { Name = "b" }) }));
        // Written as "BaseData:List:B" but read as "basedata:list:b", so keys match regardless of
        // case.
        Assert.Equal("b", b.Get<JobModel>("basedata:list:b").Name);
        Assert.Contains("\"a\"", await ManagerRedisClient.ExecuteAsync(c => c.GetAsync("basedata:list:a")));
        // An empty list is a failed set.
        Assert.False(a.Set(new List<BaseDataCacheModel<JobModel>>()));
        a.Set("BaseData:City:BJ", "北京");
        Assert.Equal("北京", b.Get("BaseData:City:BJ"));
        await a.SetAsync("basedata:stock:count", 42);
        Assert.Equal(42, await b.GetAsync<int>("basedata:stock:count"));
        Assert.Equal(42, b.Get<int>("basedata:stock:count"));

        // A missing key gives "" from the string Get but null from Get<T> for a reference type.
        Assert.Equal(string.Empty, b.Get("basedata:missing"));
        Assert.Null(b.Get<List<int>>("basedata:missing"));
        Assert.Equal(string.Empty, await b.GetAsync("basedata:missing"));
    }

    [Fact]
    public async Task BaseDataManagerMiddleware_RunsTheNamedProvider()
    {
        await using var host = await TestWebHost.StartAsync(s => s.AddBaseDataManager(), app => app.UseBaseDataManagerMiddleware());
        async Task<string> Get(string url) => await (await host.Client.SendAsync(TestWebHost.Signed(HttpMethod.Get, url))).Content.ReadAsStringAsync();

        // An unsigned-looking name like Test.Param still matches, and the provider result follows
        // the success prefix.
        Assert.Equal("处理成功：a|b", await Get("/api/_system/basedata/init?e=a,,b&h=Test.Param"));
        // Both e and h are required; either one alone is refused.
        Assert.Equal("缺少关键参数(e、h)，请检查", await Get("/api/_system/basedata/init?h=test.param"));
        Assert.Equal("缺少关键参数(e、h)，请检查", await Get("/api/_system/basedata/init?e=a"));
        // An unknown provider name still comes back inside the success wrapper.
        Assert.Equal("处理成功：基础数据不存在(nope)，请检查", await Get("/api/_system/basedata/init?e=a&h=nope"));

        var unsigned = await host.Client.GetAsync("/api/_system/basedata/init?e=a&h=test.param");
        // Without a signature the middleware answers 401.
        Assert.Equal(HttpStatusCode.Unauthorized, unsigned.StatusCode);
        Assert.Contains("非法访问", await unsigned.Content.ReadAsStringAsync());
    }
}
