namespace EvtaNo.Core.Common;

/// <summary>
/// 美国语言属性支持标记
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class EnUSAttribute : LanguageAttribute
{
    /// <summary>
    /// 语言编码
    /// </summary>
    public override string LangCode => "en-US";
    /// <summary>
    /// 是否需要转换繁体
    /// </summary>
    public override bool ConvertTraditional => false;
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="msgContent"></param>
    public EnUSAttribute(string msgContent) : base(msgContent)
    {
    }
}
