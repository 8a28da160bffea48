namespace EvtaNo.Core.Common
{
    public static class BooleanExtension
    {
        /// <summary>
        /// 转成Y/N字符串
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static string ToYN(this bool @this)
        {
            // The result is always an uppercase single letter.
            return @this ? "Y" : "N";
        }

        /// <summary>
        /// 如果bool为null就转成默认值,默认"N"
        /// </summary>
        /// <param name="this"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string ToYN(this bool? @this, string defaultValue = "N")
        {
            // A null value gives defaultValue, which the caller may set to any string, not only
            // "Y" or "N".
            return @this.HasValue ? @this.Value.ToYN() : defaultValue;
        }
    }
}
