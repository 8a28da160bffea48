/*
 * Turns an IPv4 string into a comma-joined region description using an IP2Region searcher that is
 * built once and shared by every call.
 */
using IP2Region.Net.XDB;

namespace EvtaNo.Core.Common;

public static class IPUtils
{
    private static readonly ISearcher _searcher;

    static IPUtils()
    {
        _searcher = new Searcher(CachePolicy.Content);
    }

    /// <summary>
    /// Ip地址转换为地域
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string IPConvertAddr(this string @this)
    {
        string region = "未知";
        try
        {
            if (RegexUtils.IsIPAddress(@this))
            {
                string ipInfo = _searcher.Search(@this);
                if (!string.IsNullOrWhiteSpace(ipInfo))
                {
                    // A result like "a|0|b" becomes "a,b": empty and "0" fields are dropped.
                    var infos = ipInfo.Split('|', StringSplitOptions.RemoveEmptyEntries).Where(a => a != "0");
                    if (infos.Count() > 0)
                    {
                        region = string.Join(",", infos);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        // Input that is not a dotted IPv4 address, null input, or a failed lookup all return "未知".
        return region;
    }
}
