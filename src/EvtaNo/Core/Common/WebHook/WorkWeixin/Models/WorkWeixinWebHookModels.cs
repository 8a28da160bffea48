using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaNo.Core.Common.WebHook.WorkWeixin.Models;

/// <summary>
/// 基础响应
/// </summary>
internal class WorkWeixinWebHookBaseResponse
{
    /// <summary>
    ///错误码
    /// </summary>

    [JsonProperty("errcode")]
    public int ErrorCode { get; set; }

    /// <summary>
    ///错误信息
    /// </summary>

    [JsonProperty("errmsg")]
    public string ErrorMsg { get; set; }
}

/// <summary>
/// 文本消息请求
/// </summary>
internal class WorkWeixinWebHookTextRequest : WorkWeixinWebHookBaseRequest
{
    /// <summary>
    /// Protected setter: each subclass fixes the "msgtype" value it sends, and callers cannot
    /// change it.
    /// </summary>
    public override string MsgType { get; protected set; } = "text";

    /// <summary>
    /// 文本
    /// </summary>

    [JsonProperty("text")]
    public WorkWeixinWebHookTextModel Text { get; set; }
}

/// <summary>
/// 文本模型
/// </summary>
internal class WorkWeixinWebHookTextModel
{
    /// <summary>
    /// 内容
    /// </summary>
    [JsonProperty("content")]
    public string Content { get; set; }

    /// <summary>
    /// userid的列表，提醒群中的指定成员(@某个成员)，@all表示提醒所有人，如果开发者获取不到userid，可以使用mentioned_mobile_list
    /// </summary>
    [JsonProperty("mentioned_list")]
    public List<string> MentionedList { get; set; }

    /// <summary>
    /// 手机号列表，提醒手机号对应的群成员(@某个成员)，@all表示提醒所有人
    /// </summary>
    [JsonProperty("mentioned_mobile_list")]
    public List<string> MentionedMobileList { get; set; }

}

/// <summary>
/// markdown消息请求
/// </summary>
internal class WorkWeixinWebHookMarkdownRequest : WorkWeixinWebHookBaseRequest
{
    /// <summary>
    /// Must equal the JSON key of the body property below, since the service reads the body under
    /// the name given by msgtype.
    /// </summary>
    public override string MsgType { get; protected set; } = "markdown";

    /// <summary>
    /// Markdown模型
    /// </summary>
    [JsonProperty("markdown")]
    public WorkWeixinWebHookMarkdownModel Markdown { get; set; }
}

/// <summary>
/// markdown模型
/// </summary>
internal class WorkWeixinWebHookMarkdownModel
{
    /// <summary>
    /// markdown内容
    /// </summary>
    [JsonProperty("content")]
    public string Content { get; set; }
}

/// <summary>
/// Serializes only "msgtype". Subclasses add the body under the key of the same name ("text" or
/// "markdown").
/// </summary>
internal class WorkWeixinWebHookBaseRequest
{
    /// <summary>
    /// 消息类型
    /// </summary>
    [JsonProperty("msgtype")]
    public virtual string MsgType { get; protected set; }
}
