namespace System
{
    /// <summary>
    /// decimal类型拓展
    /// </summary>
    public static class DecimalExtension
    {
        /// <summary>
        /// 小数点近似值
        /// </summary>
        /// <param name="this"></param>
        /// <param name="decimals"></param>
        /// <param name="mode">
        /// <see cref="MidpointRounding.ToEven"/>
        /// <see cref="MidpointRounding.AwayFromZero"/>
        /// </param>
        /// <returns></returns>
        public static decimal Round(this decimal @this, int decimals, MidpointRounding mode = MidpointRounding.AwayFromZero)
        {
            // AwayFromZero is the default here, whereas Math.Round defaults to ToEven: 2.5 rounded
            // to 0 places gives 3, not 2.
            return Math.Round(@this, decimals, mode);
        }
        /// <summary>
        /// 去除末尾的0
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static string TrimEndZero(this decimal @this)
        {
            // ToString uses the invariant culture, so the separator is always ".".
            var s = @this.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (s.Contains("."))
            {
                // The "." guard keeps integers like 100 from losing their zeros; 12.500 gives
                // "12.5" and 3.000 gives "3".
                return s.TrimEnd("0").TrimEnd(".");
            }
            else
            {
                return s;
            }
        }
        /// <summary>
        /// 数字后面添加"%"
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static string AppendPer(this decimal? @this)
        {
            // Uses the default decimal formatting, so 12.50 gives "12.50%" without trimming.
            return @this == null ? "" : @this + "%";
        }
    }
}
