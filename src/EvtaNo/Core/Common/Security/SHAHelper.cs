/*
 * Hashes UTF-8 strings with SHA-1 into uppercase hex, or with SHA-256 into lowercase hex, so the
 * two outputs differ in case as well as in length.
 */
#region

using System;
using System.Security.Cryptography;
using System.Text;



#endregion

namespace EvtaNo.Core.Common.Security;

public class SHAHelper
{
    public static string Encryption(string str)
    {
        var hash = SHA1.Create();
        var encoding = Encoding.UTF8;
        var buffer = encoding.GetBytes(str);
        var retVal = hash.ComputeHash(buffer);
        // The 20 digest bytes give 40 hex characters, which are uppercased at the end.
        return String.Join("", retVal.Select(b => string.Format("{0:x2}", b)).ToArray()).ToUpper();
    }

    public static string SHA256Encrypt(string data)
    {
        var dataByte = Encoding.UTF8.GetBytes(data);
        var hashValues = SHA256.Create().ComputeHash(dataByte);
        var enText = new System.Text.StringBuilder();
        for (var i = 0; i < hashValues.Length; i++)
        {
            enText.Append(hashValues[i].ToString("x2"));
        }
        return enText.ToString();
    }
}
