/*
 * Runs the Redis-backed helpers against the shared test server and a small in-process HTTP host.
 * RedisTestController exposes one endpoint behind the inner-API sign check and one behind the
 * duplicate-submit filter, and the tests call them with and without a sign or while a call is
 * still running. Other tests cover key lower-casing and prefixes, the separate manager connection,
 * serial counters, locks, hash ids and a fake server that never replies. Settings changed here are
 * restored in finally blocks because Appsettings.Configuration is shared.
 */
using System.Net;
using System.Text;
using EvtaNo.Core.Common.Attributes;
using EvtaNo.Core.Common.Filters;
using EvtaNo.Core.Common.IdGenerator;
using EvtaNo.Core.Common.Security;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace EvtaNo.Core.Common.Tests;

[ApiController]
public class RedisTestController : ControllerBase
{
    [HttpGet("/test/inner"), InnerApiSignCheck]
    public string Inner() => "ok";

    [HttpPost("/test/submit"), HttpPut("/test/submit"), DisallowDuplicateSubmit]
    public async Task<string> Submit()
    {
        // The delay keeps the first submit running long enough for the test to send a second one
        // during it.
        await Task.Delay(800);
        return "done";
    }
}

public class RedisTests
{
    public RedisTests() => TestRedis.EnsureStarted();

    [Fact]
    public async Task AddRedis_WiresClientsPrefixAndRedisHelper()
    {
        RedisBaseDataClient.Set("Redis:Str", "v1");
        // Keys are lower-cased before use, so the mixed-case set and the lower-case get hit the
        // same entry.
        Assert.Equal("v1", RedisBaseDataClient.Get("redis:str"));
        // IncrBy returns the value after adding, so it gives 5 on a key that starts absent.
        Assert.Equal(5, RedisBaseDataClient.IncrBy("redis:n", 5));
        Assert.True(RedisBaseDataClient.Expire("redis:n", 100));
        Assert.InRange(RedisBaseDataClient.Ttl("redis:n"), 1, 100);
        RedisBaseDataClient.LPush("redis:list", "a", "b");
        Assert.Equal(2, RedisBaseDataClient.LLen("redis:list"));
        Assert.Equal("b", RedisBaseDataClient.LPop("redis:list"));
        Assert.True(RedisBaseDataClient.SetNx("redis:nx", 1));
        Assert.False(RedisBaseDataClient.SetNx("redis:nx", 2));
        Assert.Equal(1, RedisBaseDataClient.Del("redis:nx"));
        Assert.False(RedisBaseDataClient.Exists("redis:nx"));

        RedisExtClient.Set("Ext:Key", "ext");
        // RedisExtClient stored the key as testapp:ext:key, lower-cased and with its prefix, and
        // the manager connection reads it with no prefix added.
        var stored = await ManagerRedisClient.ExecuteAsync(client => client.GetAsync("testapp:ext:key"));
        Assert.Equal("ext", stored);
        Assert.Contains("redis:str", AbstractRedisClient<RedisBaseDataClient>.Scan(0, count: 1000).items);
        var ext = (await RedisExtClient.ScanAsync(0, count: 1000)).items;
        Assert.Contains("testapp:ext:key", ext);
        // Scanning through RedisExtClient returns only keys under its own prefix.
        Assert.All(ext, key => Assert.StartsWith("testapp:", key));

        RedisHelper.Set("redis:helper", "h");
        Assert.Equal("h", RedisHelper.Get("redis:helper"));
    }

    /// <summary>
    /// Used only as a type argument. It gives AbstractRedisClient its own closed generic type, so
    /// this test's Initialization and Dispose stay apart from the clients that other tests use.
    /// </summary>
    private abstract class SilentRedis { }

    [Fact]
    public void AbstractRedisClient_SendsACommandOnceWhenItsReplyTimesOut()
    {
        var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int incrBy = 0;
        // The fake server answers every command with the integer reply ":1" except INCRBY. It
        // counts INCRBY and never answers it, so the client must hit its receive timeout.
        _ = Task.Run(async () =>
        {
            while (true)
            {
                var socket = await listener.AcceptSocketAsync();
                _ = Task.Run(async () =>
                {
                    var buffer = new byte[4096];
                    for (int read; (read = await socket.ReceiveAsync(buffer)) > 0;)
                    {
                        if (Encoding.ASCII.GetString(buffer, 0, read).Contains("INCRBY")) Interlocked.Increment(ref incrBy);
                        else await socket.SendAsync(Encoding.ASCII.GetBytes(":1\r\n"));
                    }
                });
            }
        });
        // The short receiveTimeout makes IncrBy fail instead of waiting for a reply.
        AbstractRedisClient<SilentRedis>.Initialization($"127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port},receiveTimeout=500");
        Assert.ThrowsAny<Exception>(() => AbstractRedisClient<SilentRedis>.IncrBy("n"));
        // A count of 1 shows the timed-out command was not sent again.
        Assert.Equal(1, incrBy);
        AbstractRedisClient<SilentRedis>.Dispose();
        listener.Stop();
    }

    [Fact]
    public void AddRedis_RefusesPrefixInConnectionString()
    {
        var old = Appsettings.Configuration["Redis:ConnectionString"];
        try
        {
            Appsettings.Configuration["Redis:ConnectionString"] = old + ",prefix=x:";
            // A prefix inside the connection string makes AddRedis throw.
            Assert.ThrowsAny<Exception>(() => new ServiceCollection().AddRedis());
        }
        finally
        {
            Appsettings.Configuration["Redis:ConnectionString"] = old;
        }
    }

    [Fact]
    public async Task ManagerRedisClient_RunsOnItsOwnConnection()
    {
        FreeRedis.RedisClient used = null;
        await ManagerRedisClient.ExecuteAsync(async client =>
        {
            used = client;
            await client.SetAsync("manager:key", "manager");
        });
        // The manager client is a different connection from the data client's.
        Assert.NotSame(RedisBaseDataClient.Client, used);
        Assert.Equal("manager", await ManagerRedisClient.ExecuteAsync(client => client.GetAsync("manager:key")));
    }

    [Fact]
    public async Task InnerInterfaceSign_ChecksSignAndAge()
    {
        var (sign, timestamp) = InnerInterfaceSign.GetSign();
        Assert.True(InnerInterfaceSign.CheckSign(sign, timestamp));
        Assert.False(InnerInterfaceSign.CheckSign(new string('0', 32), timestamp));
        // A wrong value fails, and so does a sign cut to 31 characters.
        Assert.False(InnerInterfaceSign.CheckSign(sign[..31], timestamp));

        // A sign built the same way, the MD5 of the sign key followed by the timestamp, is refused
        // once it is three minutes old. So the age is checked as well as the digest.
        long old = DateTime.Now.AddMinutes(-3).ToUnixTimestampBySeconds();
        var oldSign = MD5Helper.MD5String(await OBVOVANSignKey.GetSignKeyAsync() + old);
        Assert.False(InnerInterfaceSign.CheckSign(oldSign, old));
    }

    [Fact]
    public async Task InnerApiSignCheck_Gives401WithoutGoodSign()
    {
        await using var host = await TestWebHost.StartAsync(_ => { }, app => app.MapControllers());

        var ok = await host.Client.SendAsync(TestWebHost.Signed(HttpMethod.Get, "/test/inner"));
        Assert.Equal(HttpStatusCode.OK, ok.StatusCode);

        var refused = await host.Client.GetAsync("/test/inner");
        Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
        var body = await refused.Content.ReadAsStringAsync();
        // The refusal comes as a JSON body with success false, not only as a status code.
        Assert.Contains("非法访问", body);
        Assert.Contains("\"success\":false", body);
    }

    [Fact]
    public async Task RedisIdGenerator_CountsSerialsAndPopsOrderNumbers()
    {
        var day = DateTime.Today;
        Assert.True(await RedisIdGenerator.NewIdAsync() < await RedisIdGenerator.NewIdAsync());

        // Serials count per number and per day: 7 gives 1 and then 2, while 8 starts its own count
        // at 1.
        Assert.Equal(1, await RedisIdGenerator.GetArrivalSerialAsync(7, day));
        Assert.Equal(2, await RedisIdGenerator.GetArrivalSerialAsync(7, day));
        Assert.Equal(1, await RedisIdGenerator.GetArrivalSerialAsync(8, day));
        // Judged by these TTL ranges, the arrival key lives about a day and the departure key
        // about thirty days.
        Assert.InRange(RedisHelper.Ttl($"core:arrival:7:{day:yyyyMMdd}"), 24 * 3600, 25 * 3600);
        Assert.Equal(1, await RedisIdGenerator.GetDepartureSerialAsync(7, day));
        Assert.InRange(RedisHelper.Ttl($"core:departure:7:{day:yyyyMMdd}"), 29 * 86400, 30 * 86400);
        Assert.Equal(1, await RedisIdGenerator.GetCustomerBillSerialAsync(7, day));
        Assert.Equal(1, await RedisIdGenerator.GetSellerBillSerialAsync(7, day));

        RedisHelper.SAdd($"core:hmccodesn:{day:yyyyMMdd}", "A1", "A2");
        // Order numbers are popped from a per-day set, so their order isn't fixed and the test
        // sorts them. An empty set gives null.
        var popped = new[] { await RedisIdGenerator.GetHMCOrderNOAsync(day), await RedisIdGenerator.GetHMCOrderNOAsync(day) };
        Assert.Equal(new[] { "A1", "A2" }, popped.OrderBy(a => a));
        Assert.Null(await RedisIdGenerator.GetHMCOrderNOAsync(day));

        int seeded = 0;
        Func<Task<long>> max = () => { seeded++; return Task.FromResult(100L); };
        // The first call seeds the counter from the callback's 100 and returns 101. The second
        // call just increments, so the callback runs once.
        Assert.Equal(101, await RedisIdGenerator.GetServerBillserialAsync(7, day, max));
        Assert.Equal(102, await RedisIdGenerator.GetServerBillserialAsync(7, day, max));
        Assert.Equal(1, seeded);
        Func<Task<long>> slow = async () => { await Task.Delay(300); return 100L; };
        // Two concurrent first calls with a slow seed still get 101 and 102, so the seed is
        // applied once even under contention.
        var both = await Task.WhenAll(Task.Run(() => RedisIdGenerator.GetServerBillserialAsync(9, day, slow)), Task.Run(() => RedisIdGenerator.GetServerBillserialAsync(9, day, slow)));
        Assert.Equal(new[] { 101L, 102L }, both.OrderBy(a => a));
    }

    [Fact]
    public void RedisLock_SecondTakerFailsUntilDisposed()
    {
        var first = RedisLock.Lock("lock:name", 1);
        // A second Lock on a held name throws at once with this message.
        var ex = Assert.Throws<OBVOVANBaseException>(() => RedisLock.Lock("lock:name", 1));
        Assert.Equal("操作失败，请稍后再重试", ex.Message);
        first.Dispose();
        RedisLock.Lock("lock:name", 1).Dispose();

        // Locking a list locks each id in it. Id 2 alone conflicts, and so does a string array
        // holding "1", so string and long ids share locks; 3 stays free.
        using (RedisLock.Lock("lock:order", new long[] { 1, 2, 2 }, 1))
        {
            Assert.Throws<OBVOVANBaseException>(() => RedisLock.Lock("lock:order", 2L, 1));
            Assert.Throws<OBVOVANBaseException>(() => RedisLock.Lock("lock:order", new[] { "3", "1" }, 1));
            RedisLock.Lock("lock:order", 3L, 1).Dispose();
        }
    }

    [Fact]
    public async Task HashIds_RoundTripAndRejectTampering()
    {
        Assert.Equal(new long[] { 5, 9 }, HashIDConvert.Decode(HashIDConvert.Encode(5, 9)));
        Assert.Equal(42, HashIDConvert.DecodeSingle(HashIDConvert.Encode(42)));
        Assert.Null(HashIDConvert.Decode(null));
        Assert.Equal(0, HashIDConvert.DecodeSingle(""));

        Assert.Equal(77, HashIDHelper.DecodeSingleLong(HashIDHelper.Encode(77)));
        var signed = await HashIDHelper.EncodeWithSignAsync(123456);
        Assert.Equal(123456, await HashIDHelper.DecodeSingleLongWithSignAsync(signed));
        // Changing the first character of a signed hash id makes it decode to 0.
        var tampered = (signed[0] == 'a' ? "b" : "a") + signed[1..];
        Assert.Equal(0, await HashIDHelper.DecodeSingleLongWithSignAsync(tampered));
        // Cut to 32 characters, the signed form also decodes to 0.
        Assert.Equal(0, await HashIDHelper.DecodeSingleLongWithSignAsync(signed[..32]));
    }

    [Fact]
    public async Task DisallowDuplicateSubmit_RejectsWhileFirstRuns()
    {
        await using var host = await TestWebHost.StartAsync(_ => { }, app => app.MapControllers());
        HttpContent Body() => new StringContent("{\"a\":1}", Encoding.UTF8, "application/json");

        var first = host.Client.PostAsync("/test/submit", Body());
        await Task.Delay(300);
        var second = await host.Client.PostAsync("/test/submit", Body());
        // The second POST arrives 300 ms into the first one's 800 ms run and is refused with 413
        // and this message.
        Assert.Equal(HttpStatusCode.RequestEntityTooLarge, second.StatusCode);
        Assert.Contains("检测到重复的请求尝试.", await second.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.OK, (await first).StatusCode);

        // Once the first request has finished, the same body is accepted again.
        var again = await host.Client.PostAsync("/test/submit", Body());
        Assert.Equal(HttpStatusCode.OK, again.StatusCode);

        // PUT is refused by the filter with a message naming POST or GET, and an empty POST body
        // is refused too.
        var put = await host.Client.PutAsync("/test/submit", Body());
        Assert.Equal(HttpStatusCode.RequestEntityTooLarge, put.StatusCode);
        Assert.Contains("POST或GET", await put.Content.ReadAsStringAsync());
        var empty = await host.Client.PostAsync("/test/submit", new StringContent(""));
        Assert.Equal(HttpStatusCode.RequestEntityTooLarge, empty.StatusCode);
    }
}
