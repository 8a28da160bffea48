/*
 * Produces random characters from the inclusive code range ChineseStart to ChineseEnd, either
 * singly or as strings of fixed or random length, all drawn from Random.Shared.
 */
using System.Text;

namespace EvtaNo.Core.Common.Helper
{
    public class ChineseGeneratorHelper
    {
        /// <summary>
        /// One shared, thread-safe Random.
        /// </summary>
        private static readonly Random _random = Random.Shared;

        private const int ChineseStart = 0x4E00; // 19968
        private const int ChineseEnd = 0x5F20;  // 25343

        /// <summary>
        /// 生成单个常用汉字
        /// </summary>
        public static char GenerateChineseChar()
        {
            // Random.Next excludes its upper bound, so the +1 lets ChineseEnd itself be chosen.
            int code = _random.Next(ChineseStart, ChineseEnd + 1);
            return (char)code;
        }

        /// <summary>
        /// 生成指定长度的常用汉字字符串
        /// </summary>
        public static string GenerateChineseString(int length)
        {
            if (length <= 0) throw new ArgumentException("长度必须大于0", nameof(length));

            StringBuilder sb = new StringBuilder(length);
            for (int i = 0; i < length; i++)
            {
                sb.Append(GenerateChineseChar());
            }
            return sb.ToString();
        }

        /// <summary>
        /// 生成指定范围内的随机长度常用汉字字符串
        /// </summary>
        public static string GenerateChineseString(int minLength, int maxLength)
        {
            if (minLength <= 0 || maxLength <= 0 || minLength > maxLength)
                throw new ArgumentException("参数无效");

            // The same +1 rule applies here. minLength 2 and maxLength 4 give a length of 2, 3 or
            // 4, which the fixed-length overload then fills.
            int length = _random.Next(minLength, maxLength + 1);
            return GenerateChineseString(length);
        }
    }
}
