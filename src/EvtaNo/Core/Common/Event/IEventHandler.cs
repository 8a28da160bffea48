namespace EvtaNo.Core.Common.Event
{
    /// <summary>
    /// 事件处理器
    /// </summary>
    public interface IEventHandler
    {
        /// <summary>
        /// 事件处理
        /// </summary>
        /// <param name="e"></param>
        Task HandleAsync(EventArg e);
    }
}
