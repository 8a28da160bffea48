/*
 * Turns long ids into short Hashids strings and back. One shared Hashids instance is built once
 * with the configured WorkerName as salt, so a string decodes only under the same salt. The signed
 * variants put a 32-character signature in front of the hash, computed over the hash plus a key
 * from OBVOVANSignKey. Decoding checks that signature before it decodes the rest.
 */
using HashidsNet;
using EvtaNo.Core.Common.Security;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// Hash ID 帮助类
    /// </summary>
    public static class HashIDHelper
    {
        /// <summary>
        /// hashids
        /// </summary>
        private static Hashids _hashids;

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static HashIDHelper()
        {
            //初始化：以WorkerName为盐，最小5位HashID，自定义字母表，自定义分隔符
            _hashids = new Hashids(Appsettings.AppRequired("WorkerName"), 5, "abcdefghijklmnopqrstuvwxyz1234567890", "cfhistuCFHISTU");
        }

        /// <summary>
        /// 编码
        /// </summary>
        /// <returns></returns>
        public static string Encode(long number)
        {
            return _hashids.EncodeLong(number);
        }

        /// <summary>
        /// 解码
        /// </summary>
        /// <returns></returns>
        public static long[] DecodeLong(string hash)
        {
            return _hashids.DecodeLong(hash);
        }

        /// <summary>
        /// 解码
        /// </summary>
        /// <returns></returns>
        public static long DecodeSingleLong(string hash)
        {
            return _hashids.DecodeSingleLong(hash);
        }

        /// <summary>
        /// 编码（附带加了MD5签名）
        /// </summary>
        /// <returns></returns>
        public static async Task<string> EncodeWithSignAsync(long number)
        {
            var hashID = _hashids.EncodeLong(number);
            // The output is the signature followed by the hash, which
            // DecodeSingleLongWithSignAsync splits at position 32.
            return MD5Helper.MD5String(hashID + await OBVOVANSignKey.GetSignKeyAsync()) + hashID;
        }

        /// <summary>
        /// 解码（附带验证MD5签名）
        /// </summary>
        /// <returns></returns>
        public static async Task<long> DecodeSingleLongWithSignAsync(string hash)
        {
            // Anything shorter than 33 characters cannot hold a signature plus at least one hash
            // character. Here and on a failed signature check, 0 signals failure.
            if (hash.IsNullOrWhiteSpace() || hash.Length < 33)
            {
                return 0;
            }
            var sign = hash[..32];
            var hashID = hash[32..];
            if (!await OBVOVANSignKey.CheckSignAsync(key => SignEquals(sign, MD5Helper.MD5String(hashID + key))))
            {
                return 0;
            }
            return _hashids.DecodeSingleLong(hashID);
        }

        /// <summary>
        /// 以固定时间比较签名
        /// </summary>
        /// <returns></returns>
        private static bool SignEquals(string a, string b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            // FixedTimeEquals does not stop at the first differing byte, so the time taken does
            // not show how much of the signature matched. Inputs of different lengths return
            // false.
            return CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(a), Encoding.UTF8.GetBytes(b));
        }
    }
}
