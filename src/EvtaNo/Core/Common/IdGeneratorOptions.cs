/*
 * Carries the worker id that the id generators mask into each id; left 0 unless set.
 */
namespace EvtaNo.Core.Common;

public class IdGeneratorOptions
{
    public IdGeneratorOptions()
    {
    }

    public IdGeneratorOptions(ushort workerId)
    {
        WorkerId = workerId;
    }

    /// <summary>
    /// 机器码，必须由外部设定
    /// </summary>
    public virtual ushort WorkerId { set; get; }
}
