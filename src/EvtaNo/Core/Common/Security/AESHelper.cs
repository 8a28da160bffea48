/*
 * AES-256 encryption and decryption with the platform's default CBC mode and PKCS7 padding, key
 * and IV both derived from one string. The string overloads apply the built-in key to UTF-8 text
 * and Base64 ciphertext; the byte overloads take any key and return null on failure.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EvtaNo.Core.Common.Security;

public static class AESHelper
{
    private static string _defaultAESKey = "YOUR_AES_KEY";

    /// <summary>
    /// AES加密字符串
    /// </summary>
    public static string AESEncrypt(string data)
    {
        // A failed encryption returns null from the byte overload, which Convert.ToBase64String
        // rejects by throwing.
        return Convert.ToBase64String(AESEncrypt(Encoding.UTF8.GetBytes(data), _defaultAESKey));
    }

    /// <summary>
    /// AES加密字节数组
    /// </summary>
    /// <param name="data"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static byte[] AESEncrypt(byte[] data, string key)
    {
        byte[] key_32 = new byte[32];
        // Padded with spaces to 32 characters, then cut to 32 UTF-8 bytes: a 12-character ASCII
        // key gains 20 spaces.
        Array.Copy(Encoding.UTF8.GetBytes(key.PadRight(key_32.Length)), key_32, key_32.Length);

        byte[] iv_16 = new byte[16];
        // The IV comes from the same key padded to 16 characters and cut to 16 bytes.
        Array.Copy(Encoding.UTF8.GetBytes(key.PadRight(iv_16.Length)), iv_16, iv_16.Length);

        byte[] encrypted = null;
        using Rijndael rijndael = Rijndael.Create();
        try
        {
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, rijndael.CreateEncryptor(key_32, iv_16),
                    CryptoStreamMode.Write))
                {
                    csEncrypt.Write(data, 0, data.Length);
                    // FlushFinalBlock writes the padded last block; reading the array before it
                    // would lose the tail of the data.
                    csEncrypt.FlushFinalBlock();
                    encrypted = msEncrypt.ToArray();
                }
            }
        }
        catch
        {
            encrypted = null;
        }
        return encrypted;
    }

    /// <summary>
    /// AES解密字符串
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static string AESDecrypt(string data)
    {
        // Invalid Base64 throws here, and a wrong key or damaged ciphertext gives null, which
        // GetString rejects by throwing.
        var bytes = AESDecrypt(Convert.FromBase64String(data), _defaultAESKey);
        return Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// AES解密字节
    /// </summary>
    /// <param name="data"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static byte[] AESDecrypt(byte[] data, string key)
    {
        byte[] key_32 = new byte[32];
        Array.Copy(Encoding.UTF8.GetBytes(key.PadRight(key_32.Length)), key_32, key_32.Length);

        byte[] iv_16 = new byte[16];
        Array.Copy(Encoding.UTF8.GetBytes(key.PadRight(iv_16.Length)), iv_16, iv_16.Length);

        byte[] decrypted = null;
        using Rijndael rijndael = Rijndael.Create();
        try
        {
            using (MemoryStream msDecrypt = new MemoryStream(data))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, rijndael.CreateDecryptor(key_32, iv_16),
                    CryptoStreamMode.Read))
                {
                    using (MemoryStream msPlain = new MemoryStream())
                    {
                        byte[] buffer = new byte[1024];
                        int read = 0;
                        // Reads in 1 KB chunks until the stream returns 0; padding is removed by
                        // the decryptor, and a padding mismatch throws into the catch.
                        while ((read = csDecrypt.Read(buffer, 0, buffer.Length)) > 0)
                            msPlain.Write(buffer, 0, read);
                        decrypted = msPlain.ToArray();
                    }
                }
            }
        }
        catch
        {
            decrypted = null;
        }
        return decrypted;
    }
}
