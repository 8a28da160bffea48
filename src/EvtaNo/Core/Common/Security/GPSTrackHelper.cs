/*
 * Builds an encrypted token for a tracking number: a JSON object with a configured worker name,
 * the number and a Unix-seconds timestamp is encrypted with the class's fixed key, Base64-encoded
 * and URL-encoded. The two private helpers fit the key and IV to the algorithm's default sizes
 * before Encrypt runs.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EvtaNo.Core.Common.Security
{
    public static class GPSTrackHelper
    {
        static string _key = "YOUR_GPS_TRACK_KEY";

        private static byte[] GetLegalKey(SymmetricAlgorithm rijndaelManaged)
        {
            string sTemp = _key;
            // GenerateKey is called only so Key.Length reports the size the returned key must
            // have; the generated bytes are discarded.
            rijndaelManaged.GenerateKey();
            var keyLength = rijndaelManaged.Key.Length;


            // The fixed string is cut or space-padded to that length and ASCII-encoded, so a
            // 20-character string gains 12 spaces for a 32-byte key.
            if (sTemp.Length > keyLength) sTemp = sTemp[..keyLength];
            else if (sTemp.Length <= keyLength) sTemp = sTemp.PadRight(keyLength, ' ');

            return ASCIIEncoding.ASCII.GetBytes(sTemp);
        }

        private static byte[] GetLegalIV(SymmetricAlgorithm rijndaelManaged)
        {
            string sTemp = string.Empty;
            // As with the key, GenerateIV only supplies the length the returned IV bytes must
            // have.
            rijndaelManaged.GenerateIV();
            var IVLength = rijndaelManaged.IV.Length;

            if (sTemp.Length > IVLength) sTemp = sTemp[..IVLength];
            else if (sTemp.Length <= IVLength) sTemp = sTemp.PadRight(IVLength, ' ');

            return ASCIIEncoding.ASCII.GetBytes(sTemp);
        }
        private static string Encrypt(string source)
        {
            using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
            using (MemoryStream memoryStream = new MemoryStream())
            {
                rijndaelManaged.Key = GetLegalKey(rijndaelManaged);
                rijndaelManaged.IV = GetLegalIV(rijndaelManaged);
                var iTransform = rijndaelManaged.CreateEncryptor();
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, iTransform, CryptoStreamMode.Write))
                {
                    byte[] bytIn = UTF8Encoding.UTF8.GetBytes(source);
                    cryptoStream.Write(bytIn, 0, bytIn.Length);
                    cryptoStream.FlushFinalBlock();
                    // ToArray follows FlushFinalBlock so the final padded block is included.
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            }
        }


        /// <summary>
        /// 获取加密后的GPSTrackNo
        /// </summary>
        /// <param name="gpsTrackNo">追踪号</param>
        /// <returns></returns>
        public static string GPSTrackNoEncode(string gpsTrackNo)
        {
            return Encrypt(new
            {
                uno = Appsettings.App("WorkerName"),
                wno = "0",
                track_no = gpsTrackNo,
                timestamp = DateTime.Now.ToUnixTimestampBySeconds().ToString()
            }.ToJsonString()).UrlEncode();
        }
    }
}
