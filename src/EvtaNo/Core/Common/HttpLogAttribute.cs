/*
 * An attribute for classes and methods that holds two integer size limits, one for request bodies
 * and one for response bodies. Both start at -1 until set.
 */
namespace EvtaNo.Core.Common;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
public class HttpLogAttribute : Attribute
{
    /// <summary>
    /// -1 stays the value of both limits unless the attribute usage sets them.
    /// </summary>
    private int _responseBodyLogLimit = -1;
    private int _requestBodyLogLimit = -1;

    /// <summary>
    /// 请求参数大小
    /// </summary>
    public int RequestBodyLogLimit
    {
        get => _requestBodyLogLimit;
        set => _requestBodyLogLimit = value;
    }
    /// <summary>
    /// 返回值大小
    /// </summary>
    public int ResponseBodyLogLimit
    {
        get => _responseBodyLogLimit;
        set => _responseBodyLogLimit = value;
    }
}
