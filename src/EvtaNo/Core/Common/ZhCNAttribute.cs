namespace EvtaNo.Core.Common;

/// <summary>
/// 中文属性支持标记
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class ZhCNAttribute : LanguageAttribute
{
    /// <summary>
    /// 语言编码
    /// </summary>
    public override string LangCode => "zh-CN";
    /// <summary>
    /// 是否需要转换繁体
    /// </summary>
    public override bool ConvertTraditional => true;
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="msgContent"></param>
    public ZhCNAttribute(string msgContent) : base(msgContent)
    {
    }
}
