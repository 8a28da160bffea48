/*
 * Hashes strings with MD5 and renders the digest as lowercase hex or Base64. It offers a single
 * hash; a triple hash in which the 16-byte digest itself is hashed twice more; a salted triple
 * hash that appends the salt to the source; and a variant that hashes the Base64 form of the UTF-8
 * text. UTF-8 is the default encoding wherever none is passed.
 */
#region

using System.Security.Cryptography;
using System.Text;

#endregion

namespace EvtaNo.Core.Common.Security;

/// <summary>
///     MD5辅助类
/// </summary>
public static class MD5Helper
{
    /// <summary>
    ///     MD5加密字符串
    /// </summary>
    /// <param name="source">源字符串</param>
    /// <returns>加密后的字符串</returns>
    public static string MD5String(string source)
    {
        return MD5String(source, Encoding.UTF8);
    }

    /// <summary>
    ///     MD5加密字符串
    /// </summary>
    /// <param name="source">源字符串</param>
    /// <param name="encoding">字符串编码</param>
    /// <returns>加密后的字符串</returns>
    public static string MD5String(string source, Encoding encoding)
    {
        Check.NotEmpty(source, nameof(source));
        using var md5 = new MD5CryptoServiceProvider();
        var bytes = encoding.GetBytes(source);
        // Each of the 16 digest bytes becomes two lowercase hex digits, giving a 32-character
        // string.
        return md5.ComputeHash(bytes).Aggregate("", (current, b) => current + b.ToString("x2"));
    }
    public static string MD5String3(string source)
    {
        return MD5String3(source, Encoding.UTF8);
    }

    /// <summary>
    ///     MD5加密字符串,三次加密
    /// </summary>
    /// <param name="source">源字符串</param>
    /// <param name="encoding">字符串编码</param>
    /// <returns>加密后的字符串</returns>
    public static string MD5String3(string source, Encoding encoding)
    {
        Check.NotEmpty(source, nameof(source));
        using var md5 = MD5.Create();
        var bytes = encoding.GetBytes(source);
        // The second and third rounds hash raw digest bytes, not hex text, so the result differs
        // from hashing the hex string again.
        var bytes1 = md5.ComputeHash(bytes);
        var bytes2 = md5.ComputeHash(bytes1);
        return md5.ComputeHash(bytes2).Aggregate("", (current, b) => current + b.ToString("x2"));
    }

    public static string MD5String3(string source, string salt)
    {
        // The salt is plain concatenation, e.g. source "abc" with salt "xy" hashes "abcxy".
        return MD5String3(Check.NotEmpty(source, nameof(source)) +
                          Check.NotEmpty(salt, nameof(salt)));
    }

    /// <summary>
    ///     MD5加密后再用Base64编码字符串
    /// </summary>
    /// <param name="source">源字符串</param>
    /// <returns>加密后再Base64编码后的字符串</returns>
    public static string MD5StringBase64(string source)
    {
        return MD5StringBase64(source, Encoding.UTF8);
    }

    /// <summary>
    ///     MD5加密后再用Base64编码字符串
    /// </summary>
    /// <param name="source">源字符串</param>
    /// <param name="encoding">字符串编码</param>
    /// <returns>加密后再Base64编码后的字符串</returns>
    public static string MD5StringBase64(string source, Encoding encoding)
    {
        Check.NotEmpty(source, nameof(source));
        using var md5 = new MD5CryptoServiceProvider();
        var bytes = encoding.GetBytes(source);
        // The Base64 form of a 16-byte digest is 24 characters, ending in "==".
        return Convert.ToBase64String(md5.ComputeHash(bytes));
    }

    /// <summary>
    ///     Base64加密字符串再MD5编码字符串
    /// </summary>
    /// <param name="sourcein">源字符串</param>
    /// <returns>加密后再Base64编码后的字符串</returns>
    public static string Base64MD5(string sourcein)
    {
        var buff = Encoding.UTF8.GetBytes(sourcein.ToString());
        using var md5 = new MD5CryptoServiceProvider();
        // Unlike MD5StringBase64, the Base64 step comes first: the text is Base64-encoded and that
        // ASCII string is hashed into lowercase hex; sourcein is not passed through
        // Check.NotEmpty.
        return md5.ComputeHash(Encoding.UTF8.GetBytes(Convert.ToBase64String(buff))).Aggregate("", (current, b) => current + b.ToString("x2"));
    }
}
