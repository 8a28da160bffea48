namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 时间格式处理模式
    /// </summary>
    public enum DateTimeTrimMode
    {
        /// <summary>
        /// 保留毫秒
        /// </summary>
        KeepMillisecond = 1,

        /// <summary>
        /// 保留秒
        /// </summary>
        KeepSecond = 2,

        /// <summary>
        /// 保留分钟
        /// </summary>
        KeepMinute = 3,

        /// <summary>
        /// 保留小时
        /// </summary>
        KeepHour = 4
    }
}
