/*
 * Builds time-ordered long ids from the milliseconds since BaseTime, shifted left four bits, with
 * the worker id masked by _3BitAnd7 in the low bits; TryParse undoes that layout.
 */
namespace EvtaNo.Core.Common;

public class DefaultIdGenerator<T> : AbstractIdGenerator<T>
{
    public DefaultIdGenerator(IdGeneratorOptions idGeneratorOptions) : base(idGeneratorOptions.WorkerId)
    {
    }

    public override long NewId()
    {
        var time = Watch.ElapsedMilliseconds + Start;
        if (time < LastTime)
        {
            time = LastTime;
        }
        // Only one id per millisecond fits this layout, so repeating LastTime spins until the
        // clock moves on.
        if (LastTime == time)
        {
            // 阻塞到出现下一个时间
            while (LastTime == time)
            {
                time = Watch.ElapsedMilliseconds + Start;
            }
        }

        LastTime = time;

        int workId = WorkerId & WorkerIdBits._3BitAnd7;

        // With 1000 ms after BaseTime and a masked worker id of 5, this gives 1000 << 4 | 5 =
        // 16005.
        return time << 4 | workId;
    }

    public override long NewId(DateTime time)
    {
        long timestamp = (long)(time.ToUniversalTime() - BaseTime).TotalMilliseconds;
        int workId = WorkerId & WorkerIdBits._3BitAnd7;
        return timestamp << 4 | workId;
    }

    public override long GetId(DateTime time)
    {
        return ((long)(time.ToUniversalTime() - BaseTime).TotalMilliseconds) << 4;
    }

    public override (DateTime time, int clockid, int sequence) TryParse(long id)
    {
        DateTime time = BaseTime.AddMilliseconds(id >> 4);
        DateTime dt = time.ToLocalTime();

        int clockId = (int)(id & WorkerIdBits._3BitAnd7);
        // The layout has no sequence bits, so the sequence is reported as 0.
        return (dt, clockId, 0);
    }
}
