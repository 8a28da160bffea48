/*
 * Base for queue consumers that receive JSON text. The string overload deserializes the text with
 * Newtonsoft.Json into TEntity and passes the object to the subclass's typed ConsumeAsync,
 * returning its bool result unchanged.
 */
using FreeRedis;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace EvtaNo.Core.Common.MQ
{
    public abstract class AbstractConsumer<TEntity> : IConsumer where TEntity : class, new()
    {
        /// <summary>
        /// 消费者的消费方法
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public abstract Task<bool> ConsumeAsync(TEntity entity);
        /// <summary>
        /// 消费消息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public async Task<bool> ConsumeAsync(string message)
        {
            var msgObj = JsonConvert.DeserializeObject<TEntity>(message);
            return await ConsumeAsync(msgObj);
        }
    }
}
