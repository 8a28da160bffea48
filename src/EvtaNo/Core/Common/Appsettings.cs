/*
 * Reads appsettings.json from the program folder once and serves values by colon-joined section
 * path.
 */
using Microsoft.Extensions.Configuration;

namespace EvtaNo.Core.Common;

/// <summary>
/// 读取程序目录下的appsettings.json
/// </summary>
public static class Appsettings
{
    /// <summary>
    /// Built on first access only; the file is optional, and later edits are not reloaded.
    /// </summary>
    private static readonly Lazy<IConfiguration> _configuration = new Lazy<IConfiguration>(() =>
        new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: true, reloadOnChange: false)
            .Build());

    /// <summary>
    /// 配置
    /// </summary>
    public static IConfiguration Configuration => _configuration.Value;

    /// <summary>
    /// 获取配置，例如App("Redis", "ConnectionString")读取Redis:ConnectionString，不存在返回null
    /// </summary>
    /// <param name="sections">节点路径</param>
    /// <returns></returns>
    public static string App(params string[] sections) => Configuration[string.Join(":", sections)];

    /// <summary>
    /// 获取必需的配置，不存在则抛出异常（空字符串照常返回）
    /// </summary>
    /// <param name="sections">节点路径</param>
    /// <returns></returns>
    public static string AppRequired(params string[] sections)
    {
        var path = string.Join(":", sections);
        // Only a null value throws, with the joined path such as "Redis:Missing" in the exception.
        return Configuration[path] ?? throw new OBVOVANBaseException("缺少配置", path);
    }
}
