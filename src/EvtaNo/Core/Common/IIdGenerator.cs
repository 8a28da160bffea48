namespace EvtaNo.Core.Common
{
    /// <summary>
    /// id生成器，有工厂类型的id可以通过工厂类获取时间，主机号等重要信息，而无工厂类的id无法解析出这些重要信息
    /// </summary>
    public interface IIdGenerator<T>
    {
        /// <summary>
        /// 获取新的id
        /// </summary>
        /// <returns></returns>
        long NewId();

        /// <summary>
        /// 通过时间获取新的Id
        /// </summary>
        long NewId(DateTime time);

        /// <summary>
        /// 获取某个时间下的最小id，例如age为0和用户注册时间-1，那么返回的id只能sequence部分最小值
        /// </summary>
        long GetId(DateTime time);

        /// <summary>
        /// 解析id中包含的信息：时间、机器号(clockid)和序列
        /// </summary>
        (DateTime time, int clockid, int sequence) TryParse(long id);
    }
}
