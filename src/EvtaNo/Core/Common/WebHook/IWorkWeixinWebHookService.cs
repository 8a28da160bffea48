namespace EvtaNo.Core.Common.WebHook
{
    /// <summary>
    /// 企业微信群聊机器人webhook客户端
    /// </summary>
    public interface IWorkWeixinWebHookService
    {
        /// <summary>
        /// 向群机器人以text类型发送字符串
        /// </summary>
        /// <param name="key">webhook key</param>
        /// <param name="content">内容</param>
        /// <returns></returns>
        Task<string> SendTextAsync(string key, string content);

        /// <summary>
        /// 向群机器人以text类型发送实体
        /// </summary>
        /// <param name="key">webhook key</param>
        /// <param name="text">实体</param>
        /// <returns></returns>
        Task<string> SendTextAsync(string key, WorkWeixinTextMsgModel text);

        /// <summary>
        /// 向群机器人以markdown类型发送内容
        /// </summary>
        /// <param name="key">webhook key</param>
        /// <param name="content">内容</param>
        /// <returns></returns>
        Task<string> SendMarkdownAsync(string key, string content);
    }


}
