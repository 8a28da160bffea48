/*
 * Sends text and markdown messages to a WorkWeixin group robot. Each public method builds a typed
 * request whose msgtype is fixed by its class, and SendAsync serializes it, posts it with the
 * robot key in the query string, and maps the JSON reply to an error message. An empty string
 * means success.
 */
using Newtonsoft.Json;
using EvtaNo.Core.Common.WebHook.WorkWeixin.Models;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Http;

namespace EvtaNo.Core.Common.WebHook;

public class WorkWeixinWebHookService : IWorkWeixinWebHookService
{
    private readonly IHttpClientFactory _httpClientFactory;

    public WorkWeixinWebHookService(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    /// <summary>
    /// 发送文本消息
    /// </summary>
    /// <param name="key"></param>
    /// <param name="content"></param>
    /// <returns></returns>
    public async Task<string> SendTextAsync(string key, string content)
    {
        // Wraps plain content in a text model with no mentions, then takes the model overload.
        return await SendTextAsync(key,new WorkWeixinTextMsgModel { Content = content });
    }

    public async Task<string> SendTextAsync(string key, WorkWeixinTextMsgModel text)
    {
        // A null text argument throws here before any request is sent.
        return await SendAsync(key, new WorkWeixinWebHookTextRequest
        {
            Text = new WorkWeixinWebHookTextModel
            {
                Content = text.Content,
                MentionedList = text.MentionedList,
                MentionedMobileList = text.MentionedMobileList
            }
        });
    }

    /// <summary>
    /// 发送markdown格式数据
    /// </summary>
    /// <param name="key"></param>
    /// <param name="content"></param>
    /// <returns>错误消息，如果没有错误，则返回string.Empty</returns>
    public async Task<string> SendMarkdownAsync(string key, string content)
    {
        return await SendAsync(key, new WorkWeixinWebHookMarkdownRequest
        {
            Markdown = new WorkWeixinWebHookMarkdownModel
            {
                Content = content
            }
        });
    }

    /// <summary>
    /// 发送
    /// </summary>
    /// <param name="key"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    private async Task<string> SendAsync<T>(string key, T data)
        where T:WorkWeixinWebHookBaseRequest
    {
        // The named client uses this class's name, so handler or timeout settings registered under
        // that name apply.
        var httpClient = _httpClientFactory.CreateClient(this.GetType().Name);

        using var content =new StringContent(data.ToJsonString(), Encoding.UTF8, "application/json");

        // WorkWeixin:WebHookUrl points the robot at another address, e.g. a test server.
        var url = Appsettings.App("WorkWeixin", "WebHookUrl") ?? "https://qyapi.weixin.qq.com/cgi-bin/webhook/send";
        using var request = new HttpRequestMessage(HttpMethod.Post, url + "?key=" + key);

        request.Content = content;

        using var response =await httpClient.SendAsync(request);

        // Success is judged from errcode in the body rather than the HTTP status code.
        var result = (await response.Content.ReadAsStringAsync()).ToJsonObject<WorkWeixinWebHookBaseResponse>();

        // errcode 0 returns string.Empty; any other code returns the service's errmsg text.
        return result.ErrorCode == 0 ? string.Empty : result.ErrorMsg;
    }
}
