/*
 * The exception thrown when a Redis lock cannot be obtained. It carries a fixed message asking the
 * caller to retry.
 */
namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 获取redis锁失败异常
    /// </summary>
    public class RedisLockException : OBVOVANBaseException
    {
        public RedisLockException() : base("获取Redis锁失败，请稍后再重试") { }
    }
}
