/*
 * Signs and verifies internal calls with an MD5 digest of a shared sign key joined with a
 * Unix-seconds timestamp, blocking on the async key lookups.
 */
using System;
using System.Security.Cryptography;

namespace EvtaNo.Core.Common.Security;

/// <summary>
/// 内部接口签名算法，
///签名采用小写32位md5加密：
/// 全部接口签名KEY和当前时间戳ToUnixTimestampBySeconds10位拼接md5后获取
/// 每个接口都有特定的签名KEY
/// 签名有效时间暂定为2分钟，超过时间后签名失效
/// </summary>
public class InnerInterfaceSign
{
    /// <summary>
    /// 获取签名
    /// </summary>
    /// <returns></returns>
    public static (string sign,long timestamp) GetSign()
    {
        long timestamp = DateTime.Now.ToUnixTimestampBySeconds();
        
        return (MD5Helper.MD5String(OBVOVANSignKey.GetSignKeyAsync().GetAwaiter().GetResult()+ timestamp), timestamp);
    }
    /// <summary>
    /// 验证签名
    /// </summary>
    /// <param name="sign"></param>
    /// <param name="timestamp"></param>
    /// <returns></returns>
    public static bool CheckSign(string sign,long timestamp)
    {
        // A signature stamped at 10:00:00 stays valid until 10:02:00 and is rejected after that.
        if (timestamp.ToLocalTimeDateBySeconds().AddMinutes(2) < DateTime.Now)
            return false;

        if (sign.Length != 32)
            return false;

        // The comparison is ordinal and case-sensitive, so the digest must arrive in the letter
        // case MD5String produces.
        return OBVOVANSignKey.CheckSignAsync(key =>
        {
            var str = MD5Helper.MD5String(key + timestamp);
            return string.Equals(sign, str);
        }).GetAwaiter().GetResult();
    }

}
