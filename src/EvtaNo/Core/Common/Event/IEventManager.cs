/*
 * Overloads fire a named event with one id, an id list, a model or a prebuilt EventArg.
 */
namespace EvtaNo.Core.Common.Event
{
    /// <summary>
    /// 事件分发器
    /// </summary>
    public interface IEventManager
    {
        Task TriggerAsync(string eventName, long id);

        Task TriggerAsync(string eventName, string id);

        Task TriggerAsync(string eventName, List<long> ids);

        Task TriggerAsync(string eventName, List<string> ids);

        Task TriggerAsync(string eventName, object model);

        Task TriggerAsync(EventArg e);
    }
}
