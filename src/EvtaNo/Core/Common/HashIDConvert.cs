/*
 * Turns long numbers into short hash strings and back, with one shared Hashids instance set up
 * once in the static constructor.
 */
using System.Linq;

namespace EvtaNo.Core.Common
{
    public class HashIDConvert
    {
        private static HashidsNet.Hashids _hashids = null;

        static HashIDConvert()
        {
            _hashids = new HashidsNet.Hashids("YOUR_HASHIDS_SALT", 3, "abcdefghijklmnopqrstuvwxyz1234567890", "cfhistuCFHISTU");
        }

        public static string Encode(params long[] numbers)
        {
            return _hashids.EncodeLong(numbers);
        }


        /// <summary>
        /// A string that cannot be decoded gives null instead of an exception.
        /// </summary>
        public static long[] Decode(string hash)
        {
            try
            {
                return _hashids.DecodeLong(hash);
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// Gives the first decoded number. It returns 0 when decoding fails or yields nothing, so
        /// an encoded 0 cannot be told apart from a failure.
        /// </summary>
        public static long DecodeSingle(string hash)
        {
            try
            {
                var arr = _hashids.DecodeLong(hash);
                if (arr.Any())
                {
                    return arr.First();
                }
            }
            catch
            {

            }
            return 0;
        }
    }
}
