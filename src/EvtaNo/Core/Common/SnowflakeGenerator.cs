/*
 * Builds snowflake-style ids from three parts: milliseconds since BaseTime shifted left 22, the
 * worker id masked by _10BitMax shifted left 12, and a masked shared counter in the low bits. The
 * constructor puts each new instance in the static Single.
 */
namespace EvtaNo.Core.Common;

public class SnowflakeGenerator : AbstractIdGenerator<string>
{
    int _sequence;
    static SnowflakeGenerator _single;

    public SnowflakeGenerator(IdGeneratorOptions idGeneratorOptions) : base(idGeneratorOptions.WorkerId)
    {
        _single = this;
    }

    public static SnowflakeGenerator Single => _single;

    public override long NewId()
    {
        var time = Watch.ElapsedMilliseconds + Start;

        int workerId = WorkerId & WorkerIdBits._10BitMax;
        // Interlocked.Increment gives each concurrent call its own counter value, and the mask
        // makes it wrap to 0.
        int sequence = Interlocked.Increment(ref _sequence) & WorkerIdBits._12BitMax;

        if (time < LastTime)
        {
            time = LastTime;
        }
        // The wait runs only when the sequence wraps to 0 within the same millisecond, so ids
        // inside one millisecond differ by sequence alone.
        if ((LastTime == time) && sequence == 0)
        {
            // 阻塞到出现下一个时间
            while (LastTime == time)
            {
                time = Watch.ElapsedMilliseconds + Start;
            }
        }

        LastTime = time;

        // With time 1000, worker 3 and sequence 7, this is 4194304000 + 12288 + 7 = 4194316295.
        return time << 22 | workerId << 12 | sequence;
    }

    public override long NewId(DateTime time)
    {
        long timestamp = (long)(time.ToUniversalTime() - BaseTime).TotalMilliseconds;
        int workId = WorkerId & WorkerIdBits._10BitMax;
        int sequence = Interlocked.Increment(ref _sequence) & WorkerIdBits._12BitMax;
        // The caller's time is used as given, with no check against LastTime, so only the counter
        // separates calls with equal times.
        return timestamp << 22 | workId << 12 | sequence;

    }

    public override long GetId(DateTime time)
    {
        return ((long)(time.ToUniversalTime() - BaseTime).TotalMilliseconds) << 22;
    }

    public override (DateTime time, int clockid, int sequence) TryParse(long id)
    {
        var time = BaseTime.AddMilliseconds(id >> 22);
        DateTime dt = time.ToLocalTime();
        int clock = (int)((id >> 12) & WorkerIdBits._10BitMax);
        int seq = (int)(id & WorkerIdBits._12BitMax);
        return (dt, clock, seq);
    }
}
