/*
 * Provides DateTime helpers for range checks, Unix timestamp conversion, fixed-format output, and
 * day, week and month boundaries. Timestamp conversions pass through DateTimeOffset and use the
 * machine's local time zone both ways, so a number read by ToLocalTimeDateBySeconds and written
 * back by ToUnixTimestampBySeconds comes out the same on one machine. GetTimeRange builds its
 * weekly range on GetCurrentMonday.
 */
using EvtaNo.Core.Common;

namespace System;

/// <summary>
/// 时间扩展
/// </summary>
public static class DateTimeExtension
{
    /// <summary>
    /// 时间是否在minValue和maxValue之间
    /// </summary>
    /// <param name="this"></param>
    /// <param name="minValue"></param>
    /// <param name="maxValue"></param>
    /// <returns></returns>
    public static bool Between(this DateTime @this, DateTime minValue, DateTime maxValue)
    {
        // Both bounds are exclusive, so a value equal to minValue or maxValue gives false. Only
        // ticks are compared, not Kind.
        return minValue.CompareTo(@this) == -1 && @this.CompareTo(maxValue) == -1;
    }
    /// <summary>
    /// 10位整数转Local时间
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static DateTime ToLocalTimeDate(this string @this)
    {
        // Only the first 10 characters are read, so a 13-digit millisecond string is cut to its
        // seconds part. A shorter string throws from Substring, and non-digits throw from
        // Convert.ToInt64.
        @this = @this.Substring(0, 10);
        return ToLocalTimeDateBySeconds(Convert.ToInt64(@this));
    }
    /// <summary>
    /// 10位整数转Local时间
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static DateTime ToLocalTimeDateBySeconds(this long @this)
    {
        // The result has Unspecified kind, which the ToUnixTimestamp methods then treat as local
        // time.
        return DateTimeOffset.FromUnixTimeSeconds(@this).ToLocalTime().DateTime;
    }
    /// <summary>
    /// 13位整数转Local时间
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static DateTime ToLocalTimeDateByMilliseconds(this long @this)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(@this).ToLocalTime().DateTime;
    }
    /// <summary>
    /// 转为10位整数
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static long ToUnixTimestampBySeconds(this DateTime @this)
    {
        // A Utc value converts with zero offset, while Local and Unspecified values use the local
        // time zone offset.
        return new DateTimeOffset(@this).ToUnixTimeSeconds();
    }
    /// <summary>
    ///  转为13位整数
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static long ToUnixTimestampByMilliseconds(this DateTime @this)
    {
        return new DateTimeOffset(@this).ToUnixTimeMilliseconds();
    }
    /// <summary>
    /// 平凡格式yyyy-MM-dd HH:mm:ss
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string ToStr(this DateTime @this)
    {
        return @this.ToString("yyyy-MM-dd HH:mm:ss");
    }
    /// <summary>
    /// 时间比较天数差值
    /// </summary>
    /// <param name="this"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    public static int DateDiffDays(this DateTime @this, DateTime time)
    {
        // Days truncates toward zero: 1 day 23 hours gives 1, and minus 1.5 days gives -1.
        return @this.Subtract(time).Days;
    }
    /// <summary>
    /// 一天开始
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static DateTime ToBeginTime(this DateTime @this)
    {
        return @this.Date;
    }
    /// <summary>
    /// 一天结束
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static DateTime ToEndTime(this DateTime @this)
    {
        // The end is 23:59:59 of the same day, so times within its final fractional second fall
        // after it.
        return @this.Date.AddDays(1).AddSeconds(-1);
    }

    /// <summary>
    /// 去除时间精度返回新对象
    /// </summary>
    /// <param name="this"></param>
    public static DateTime Trim(this DateTime @this, DateTimeTrimMode trimMode = DateTimeTrimMode.KeepSecond)
    {
        // Kind is kept. For 10:15:30.789, KeepMinute gives 10:15:00.000 and KeepSecond gives
        // 10:15:30.000, and any other mode returns the value unchanged.
        switch (trimMode)
        {
            case DateTimeTrimMode.KeepMillisecond:
                return new DateTime(@this.Year, @this.Month, @this.Day, @this.Hour, @this.Minute, @this.Second, @this.Millisecond, @this.Kind);
            case DateTimeTrimMode.KeepSecond:
                return new DateTime(@this.Year, @this.Month, @this.Day, @this.Hour, @this.Minute, @this.Second, 0, @this.Kind);
            case DateTimeTrimMode.KeepMinute:
                return new DateTime(@this.Year, @this.Month, @this.Day, @this.Hour, @this.Minute, 0, 0, @this.Kind);
            case DateTimeTrimMode.KeepHour:
                return new DateTime(@this.Year, @this.Month, @this.Day, @this.Hour, 0, 0, 0, @this.Kind);
            default:
                return @this;
        }
    }
    /// <summary>
    /// 获取当前周的周一作为开始时间
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static DateTime GetCurrentMonday(this DateTime @this)
    {
        // DayOfWeek counts Sunday as 0, so Wednesday gives -3 and the next step moves back 2 days
        // to Monday.
        int num = -1 * (int)@this.Date.DayOfWeek;
        var dateTime = @this.AddDays(num + 1);
        // Sunday has num 0, so the step above lands on the following Monday, and going back 7 days
        // gives the Monday before it, making Sunday the last day of the week.
        if (num == 0) dateTime = dateTime.AddDays(-7);
        return dateTime.Date;
    }
    /// <summary>
    /// 获取时间范围
    /// </summary>
    /// <param name="this"></param>
    /// <param name="month">-1获取本周周一及当前时间，0获取本月1号和当前时间，大于0获取此前month个自然整月</param>
    /// <returns></returns>
    public static (DateTime StartTime, DateTime EndTime) GetTimeRange(this DateTime @this, int month)
    {
        // Formatting then parsing drops the time and the Kind, giving midnight on day 1 of the
        // same month.
        var firstDayOfMonth = DateTime.Parse(@this.ToString("yyyy-MM-01"));
        if (month == -1) return (GetCurrentMonday(@this), @this);
        if (month == 0) return (firstDayOfMonth, @this);
        // For month 2, this gives the first of the month two months back up to the last second of
        // the month before the current one.
        if (month > 0) return (firstDayOfMonth.AddMonths(-month), firstDayOfMonth.AddSeconds(-1));
        // Any month below -1 ends here.
        throw new Exception("参数month值无效");
    }
}
