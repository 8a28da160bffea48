/*
 * Filters a string array down to the entries with visible text, keeping their order. A null array
 * yields null instead of throwing.
 */
namespace EvtaNo.Core.Common.Extension
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// 移除空字符串和空白字符
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static string[] RemoveEmptyStrings(this string[] array)
        {
            if (array == null) return null;
            return array.Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
        }
    }
    
}
