/*
 * Builds random strings and numbers on Random.Shared.
 */
namespace EvtaNo.Core.Common.Helper
{
    /// <summary>
    /// 随机数（线程安全）
    /// </summary>
    public static class RandomHelper
    {
        private const string Letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private const string Symbols = "!@#$%^&*()-_=+[]{};:,.?/";

        /// <summary>
        /// 随机字符串：字母和数字，symbol为true时含标点
        /// </summary>
        public static string NextString(int length, bool symbol)
        {
            // The alphabet has 62 characters, or 86 with the 24 symbols added.
            var chars = symbol ? Letters + Symbols : Letters;
            // GetItems draws with replacement, so characters may repeat; a length of 0 gives "".
            return new string(Random.Shared.GetItems(chars.AsSpan(), length));
        }

        /// <summary>
        /// 随机数字字符串
        /// </summary>
        public static string GetRandomNum(int length)
        {
            return new string(Random.Shared.GetItems("0123456789".AsSpan(), length));
        }

        /// <summary>
        /// 小于max的非负随机数
        /// </summary>
        public static int Next(int max) => Random.Shared.Next(max);

        /// <summary>
        /// [min, max)内的随机数
        /// </summary>
        public static int Next(int min, int max) => Random.Shared.Next(min, max);
    }
}
