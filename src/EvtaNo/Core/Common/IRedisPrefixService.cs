namespace EvtaNo.Core.Common
{
    /// <summary>
    /// Redis key前缀
    /// </summary>
    interface IRedisPrefixService
    {
        string GetPrefixKey(string key);
        string[] GetPrefixKey(string[] key);
    }
}
