namespace EvtaNo.Core.Common;

/// <summary>
/// 语言属性
/// </summary>
public abstract class LanguageAttribute : Attribute
{
    /// <summary>
    /// 消息内容
    /// </summary>
    public string MsgContent { get; }
    /// <summary>
    /// 语言编码
    /// </summary>
    public abstract string LangCode { get; }
    /// <summary>
    /// 是否需要转换繁体
    /// </summary>
    public abstract bool ConvertTraditional { get; }

    /// <summary>
    /// The message text is kept as given; LangCode and ConvertTraditional come from the subclass.
    /// </summary>
    public LanguageAttribute(string msgContent)
    {
        this.MsgContent = msgContent;
    }
}
