/*
 * A job, a base-data provider and an event handler for the system endpoints. EchoJob answers with
 * the text from the request body. ExampleParamProvider writes two values into base data and then
 * fires each requested event with the written keys. ExampleEventHandler, registered for
 * "example.changed" in Program, logs those keys.
 */
using EvtaNo.Core.Common.BaseData.Manager;
using EvtaNo.Core.Common.Event;

namespace EvtaNo.Core.Common.Example;

public class EchoModel
{
    public string Text { get; set; }
}

/// <summary>
/// /api/_system/job/execute?jobname=example.echo with a body such as {"text":"hi"}
/// </summary>
[Job("example.echo")]
public class EchoJob : AbstractJob<EchoModel>
{
    /// <summary>
    /// With a null parameter, param?.Text is null and the result is just "echo: "; {"text":"hi"}
    /// gives "echo: hi".
    /// </summary>
    public override Task<string> ExecuteAsync(EchoModel param) => Task.FromResult("echo: " + param?.Text);
}

/// <summary>
/// /api/_system/basedata/init?e=example.changed&amp;h=example.param loads the values and triggers the events
/// </summary>
[BaseData("example.param")]
public class ExampleParamProvider : IBaseDataProvider
{
    private readonly IBaseDataService _baseData;
    private readonly IEventManager _events;

    public ExampleParamProvider(IBaseDataService baseData, IEventManager events)
    {
        _baseData = baseData;
        _events = events;
    }

    public async Task<string> InitAsync(List<string> eventNames)
    {
        var values = new List<BaseDataCacheModel<string>> { new("example:greeting", "你好"), new("example:site", "EvtaNo") };
        // Values are stored before any event fires, so handlers read the new values.
        await _baseData.SetAsync(values);
        foreach (var eventName in eventNames)
        {
            // Each event receives the two keys, "example:greeting" and "example:site"; an empty
            // list fires nothing.
            await _events.TriggerAsync(eventName, values.Select(a => a.Key).ToList());
        }
        // The message carries the count of values written, 2 here.
        return $"已加载{values.Count}条";
    }
}

public class ExampleEventHandler : AbstractEventHandler
{
    private readonly ILogger<ExampleEventHandler> _logger;

    public ExampleEventHandler(ILogger<ExampleEventHandler> logger) => _logger = logger;

    protected override Task HandleAsync(List<string> ids)
    {
        // Keys are logged comma-joined in one line.
        _logger.LogInformation("基础数据已变更：{Keys}", string.Join(",", ids));
        return Task.CompletedTask;
    }
}
