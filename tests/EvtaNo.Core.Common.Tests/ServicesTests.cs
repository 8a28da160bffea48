/*
 * Covers the lazy service provider, ServiceLocator and the controller GetService extensions, the
 * ApplicationExit hooks across host shutdowns, and the typed message consumer. ServiceLocator
 * keeps static state, so the first test resets it with Setup(null) at its end. The exit test
 * leaves Redis set up again for the tests that follow.
 */
using EvtaNo.Core.Common.MQ;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Xunit;

namespace EvtaNo.Core.Common.Tests;

public class Counter
{
}

public class PlainController : Controller
{
}

public class OrderConsumer : AbstractConsumer<Order>
{
    public Order Received { get; private set; }

    /// <summary>
    /// Returns false when the message parsed to null, so a "null" body is reported as not consumed.
    /// </summary>
    public override Task<bool> ConsumeAsync(Order entity)
    {
        Received = entity;
        return Task.FromResult(entity != null);
    }
}

public class ServicesTests
{
    [Fact]
    public void LazyServiceProvider_ServiceLocatorAndControllerGetService()
    {
        using var provider = new ServiceCollection().AddLazyServiceProvider().AddTransient<Counter>().BuildServiceProvider();
        using var scope = provider.CreateScope();
        var lazy = scope.ServiceProvider.GetRequiredService<ILazyServiceProvider>();

        // GetService follows the transient registration and gives a new instance each time, while
        // LazyGetService keeps the first one it got.
        Assert.NotSame(lazy.GetService<Counter>(), lazy.GetService<Counter>());
        Assert.Same(lazy.LazyGetService<Counter>(), lazy.LazyGetService<Counter>());
        Assert.Same(lazy.LazyGetRequiredService<Counter>(), lazy.LazyGetService(typeof(Counter)));
        // An unregistered type gives null from the lazy lookups and InvalidOperationException from
        // the required one.
        Assert.Null(lazy.LazyGetService<PlainController>());
        Assert.Null(lazy.LazyGetService(typeof(PlainController)));
        Assert.Throws<InvalidOperationException>(() => lazy.LazyGetRequiredService<PlainController>());

        var context = new DefaultHttpContext { RequestServices = scope.ServiceProvider };
        // Before Setup there is no context to resolve from, so the locator gives null.
        Assert.Null(ServiceLocator.GetService<Counter>());
        ServiceLocator.Setup(new HttpContextAccessor { HttpContext = context });
        Assert.NotNull(ServiceLocator.GetService<Counter>());
        Assert.Single(ServiceLocator.GetServices<Counter>());

        var controller = new PlainController { ControllerContext = new ControllerContext { HttpContext = context } };
        Assert.NotNull(controller.GetService<Counter>());
        // The extension works on both Controller and ControllerBase.
        Assert.NotNull(((ControllerBase)controller).GetService<ILazyServiceProvider>());
        ServiceLocator.Setup(null);
    }

    [Fact]
    public async Task ApplicationExit_RunsActionsOnceAndHandlersEachTime()
    {
        TestRedis.EnsureStarted();
        int actions = 0, handlers = 0;
        // Registers one plain action and one handler that takes two parameters. The two host runs
        // show that the action runs once per process and the handler runs on each stop.
        ApplicationExit.Register(() => actions++);
        ApplicationExit.Register((_, _) => handlers++);

        foreach (var _ in new[] { 1, 2 })
        {
            using var host = Host.CreateApplicationBuilder().Build();
            host.Services.GetRequiredService<IHostApplicationLifetime>().RegisterApplicationExit();
            await host.StartAsync();
            host.Services.GetRequiredService<IHostApplicationLifetime>().StopApplication();
            await host.StopAsync();
        }

        Assert.Equal(1, actions);
        Assert.True(handlers >= 2);
        Assert.True(ApplicationExit.Exited);

        // The exit actions disposed the Redis clients; set them up again for the other tests.
        new ServiceCollection().AddRedis();
    }

    [Fact]
    public async Task AbstractConsumer_HandsTheTypedMessageOn()
    {
        var consumer = new OrderConsumer();
        Assert.True(await consumer.ConsumeAsync("{\"Id\":12}"));
        Assert.Equal(12, consumer.Received.Id);
        Assert.False(await consumer.ConsumeAsync("null"));
        // Malformed JSON throws a JsonException instead of returning false.
        await Assert.ThrowsAnyAsync<JsonException>(() => consumer.ConsumeAsync("{bad"));
    }
}
