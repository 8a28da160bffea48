/*
 * Defines sample jobs, a model and an event handler, then drives the job middleware over HTTP and
 * the event manager in process. Jobs are listed and run by name through signed POST requests. The
 * event test records each handler call in the static Calls list, which it clears first so earlier
 * runs don't leak in.
 */
using System.Net;
using System.Text;
using EvtaNo.Core.Common.Event;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace EvtaNo.Core.Common.Tests;

[Job("test.dict")]
public class DictJob : AbstractJob
{
    /// <summary>
    /// The body key "name" reaches this job as NAME, so the dictionary passed in looks keys up
    /// without regard to case.
    /// </summary>
    public override Task<string> ExecuteAsync(Dictionary<string, string> param) => Task.FromResult("dict " + param.GetValueOrDefault("NAME"));
}

public class JobModel
{
    public string Name { get; set; }
}

[Job("Test.Typed")]
public class TypedJob : AbstractJob<JobModel>
{
    public override Task<string> ExecuteAsync(JobModel param) => Task.FromResult("typed " + param.Name);
}

public class Order
{
    public long Id { get; set; }
}

public class OrderHandler : AbstractEventHandler<Order>
{
    public static readonly List<string> Calls = new();

    /// <summary>
    /// The 2 passed to the base cuts list triggers into batches of two before zero ids and foreign
    /// items are dropped, as the expected calls show.
    /// </summary>
    public OrderHandler() : base(2) { }

    protected override Task HandleAsync(long id) { Calls.Add("long " + id); return Task.CompletedTask; }
    protected override Task HandleAsync(string id) { Calls.Add("string " + id); return Task.CompletedTask; }
    protected override Task HandleAsync(List<long> ids) { Calls.Add("longs " + string.Join(",", ids)); return Task.CompletedTask; }
    protected override Task HandleAsync(List<string> ids) { Calls.Add("strings " + string.Join(",", ids)); return Task.CompletedTask; }
    protected override Task HandleAsync(Order model) { Calls.Add("order " + model.Id); return Task.CompletedTask; }
    protected override Task HandleAsync(List<Order> models) { Calls.Add("orders " + string.Join(",", models.Select(a => a.Id))); return Task.CompletedTask; }
}

public class JobEventTests
{
    public JobEventTests() => TestRedis.EnsureStarted();

    [Fact]
    public async Task JobMiddleware_ListsAndRunsJobs()
    {
        await using var host = await TestWebHost.StartAsync(s => s.AddJobs(), app => app.UseJobMiddleware());
        async Task<string> Send(string url, string body = "")
        {
            var request = TestWebHost.Signed(HttpMethod.Post, url);
            request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            return await (await host.Client.SendAsync(request)).Content.ReadAsStringAsync();
        }

        var list = await Send("/api/_system/job/list");
        // Listed names are lower-cased, so the attribute "Test.Typed" appears as test.typed, each
        // paired with the job's full type name.
        Assert.Contains("test.dict=" + typeof(DictJob).FullName, list);
        Assert.Contains("test.typed=" + typeof(TypedJob).FullName, list);

        Assert.Equal("dict x", await Send("/api/_system/job/execute?jobname=Test.Dict", "{\"name\":\"x\"}"));
        // Comma-separated names each run with the same body. Results are joined by a blank line,
        // and an unknown name yields its error text in place.
        Assert.Equal("test.dict:dict y\r\n\r\ntest.typed:typed y\r\n\r\nJob不存在(nope)，请检查",
            await Send("/api/_system/job/execute?jobname=test.dict,test.typed,nope", "{\"Name\":\"y\"}"));
        Assert.Equal("Job不存在(nope)，请检查", await Send("/api/_system/job/execute?jobname=nope"));
        Assert.Equal("缺少关键参数(jobname)，请检查", await Send("/api/_system/job/execute"));
        // A whitespace body is refused for the typed job, while an empty body still runs the
        // dictionary job with NAME missing.
        Assert.Equal("参数不能为空", await Send("/api/_system/job/execute?jobname=test.typed", " "));
        Assert.Equal("dict ", await Send("/api/_system/job/execute?jobname=test.dict"));

        var unsigned = await host.Client.GetAsync("/api/_system/job/list");
        Assert.Equal(HttpStatusCode.Unauthorized, unsigned.StatusCode);
    }

    [Fact]
    public async Task EventManager_ReachesTheMatchingHandlerOverloads()
    {
        using var provider = new ServiceCollection().AddEventManger().RegistEvent<OrderHandler>("x.changed").BuildServiceProvider();
        var events = provider.GetRequiredService<IEventManager>();
        OrderHandler.Calls.Clear();

        // The event name is trimmed and matched without case, and string ids are trimmed before
        // they reach the handler.
        await events.TriggerAsync("X.Changed ", 5L);
        await events.TriggerAsync("x.changed", " s1 ");
        // Worked batching: 1,2,0,4,5 is cut into [1,2], [0,4] and [5]. Dropping 0 leaves the calls
        // "longs 1,2", "longs 4" and "longs 5".
        await events.TriggerAsync("x.changed", new List<long> { 1, 2, 0, 4, 5 });
        await events.TriggerAsync("x.changed", new List<string> { "a", "b" });
        await events.TriggerAsync("x.changed", new Order { Id = 9 });
        // A value that is neither an id nor an Order reaches no overload.
        await events.TriggerAsync("x.changed", (object)"not an order");
        // Models batch the same way: [Order 1, "skip"] and [Order 2] become "orders 1" and "orders
        // 2".
        await events.TriggerAsync(new EventArg { Name = "x.changed", ModelList = new List<object> { new Order { Id = 1 }, "skip", new Order { Id = 2 } } });
        // A blank name and an unregistered name call nothing.
        await events.TriggerAsync(" ", 6L);
        await events.TriggerAsync("other", 7L);

        Assert.Equal(new[] { "long 5", "string s1", "longs 1,2", "longs 4", "longs 5", "strings a,b", "order 9", "orders 1", "orders 2" }, OrderHandler.Calls);
    }
}
