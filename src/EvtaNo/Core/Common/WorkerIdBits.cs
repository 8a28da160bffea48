namespace EvtaNo.Core.Common;

/// <summary>
/// ID生成器的位掩码
/// </summary>
public static class WorkerIdBits
{
    /// <summary>
    /// 低3位：7
    /// </summary>
    public const int _3BitAnd7 = 7;

    /// <summary>
    /// 10位最大值：1023
    /// </summary>
    public const int _10BitMax = 1023;

    /// <summary>
    /// 12位最大值：4095
    /// </summary>
    public const int _12BitMax = 4095;
}
