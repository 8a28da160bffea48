namespace EvtaNo.Core.Common.MQ
{
    /// <summary>
    /// 消息消费者
    /// </summary>
    public interface IConsumer
    {
        /// <summary>
        /// 消费消息
        /// </summary>
        /// <param name="message">JSON消息</param>
        /// <returns></returns>
        Task<bool> ConsumeAsync(string message);
    }
}
