using System.Diagnostics;

namespace EvtaNo.Core.Common;

public abstract class AbstractIdGenerator<T> : IIdGenerator<T>
{
    public AbstractIdGenerator(int workerId)
    {
        WorkerId = workerId;
        if (Watch == null)
        {
            // The wall clock is read once; later times are Start plus stopwatch elapsed, so system
            // clock changes after this do not move the IDs.
            Start = (long)(DateTime.UtcNow - BaseTime).TotalMilliseconds;
            Watch = Stopwatch.StartNew();
        }
    }

    /// <summary>
    /// IDs count milliseconds from this UTC instant; earlier times give negative counts.
    /// </summary>
    protected DateTime BaseTime { get; } = new DateTime(2020, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// 时钟
    /// </summary>
    protected int WorkerId { get; private set; }

    /// <summary>
    /// 启动开始计时器
    /// </summary>
    protected long Start { get; private set; }

    /// <summary>
    /// 秒表
    /// </summary>
    protected Stopwatch Watch { get; private set; }

    /// <summary>
    /// 上一次时间
    /// </summary>
    protected long LastTime { get; set; }

    public abstract long NewId();
    public abstract long NewId(DateTime time);
    /// <summary>
    /// 将此时间转换为ID
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public abstract long GetId(DateTime time);
    /// <summary>
    /// 转换ID
    /// </summary>
    /// <param name="id"></param>
    /// <returns>Item1:时间戳 Item2:ClockId Item3:序列</returns>
    public abstract (DateTime time, int clockid, int sequence) TryParse(long id);
}
