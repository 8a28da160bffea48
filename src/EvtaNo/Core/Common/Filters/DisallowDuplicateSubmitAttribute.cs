using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using EvtaNo.Core.Common.Security;
using System.Security.Cryptography;
using System.Text;

namespace EvtaNo.Core.Common.Filters;

/// <summary>
/// 防止表单重复提交过滤器
/// 
/// 功能：拦截重复的请求提交，防止因网络延迟或用户误操作导致的重复请求
/// </summary>
public class DisallowDuplicateSubmitAttribute : ActionFilterAttribute
{
    /// <summary>
    /// 请求延时时间（单位：秒）
    /// 
    /// - 默认值：10秒
    /// - 含义：在此时间内，相同的请求只能提交一次
    /// - 推荐值：通常设置为 5-15 秒，取决于业务场景
    /// </summary>
    public int DelayRequest { get; set; } = 10;

    /// <summary>
    /// 检测到重复请求时的错误消息
    /// </summary>
    public string ErrorMessage { get; set; } = "检测到重复的请求尝试.";

    /// <summary>
    /// 操作执行前的处理
    /// 
    /// 主要流程：
    /// 1. 验证请求方式必须是 POST 或 GET
    /// 2. 获取请求数据（POST 获取请求体，GET 获取查询字符串）
    /// 3. 检查是否为重复提交
    /// 4. 如果是重复提交，设置错误响应结果
    /// 
    /// 设计说明：
    /// - 使用请求内容 + IP + 主机 + 路径 的组合生成缓存键
    /// - 这样可以精确识别相同的请求
    /// - 不同 IP 或不同路径的请求不会被误判为重复
    /// </summary>
    public override async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        // The check finishes before the action runs; a rejection leaves Result set and the action
        // is not run.
        try
        {
            // 步骤1：验证请求方式
            // 防重复提交只能用于 POST 或 GET 请求
            // 其他请求方式（如 PUT、DELETE）不需要防重复提交
            if (!HttpMethods.IsPost(context.HttpContext.Request.Method) &&
                !HttpMethods.IsGet(context.HttpContext.Request.Method))
            {
                // Any other method is rejected with 413 rather than passed through.
                context.Result = CreateErrorResponse("防重复提交请求方式必须是POST或GET");
                return;
            }

            // 步骤2：获取请求数据
            // 不同的请求方式有不同的数据位置
            // POST：数据在请求体中 (Body)
            // GET：数据在查询字符串中 (QueryString)
            string requestData = await GetRequestDataAsync(context);
            // null means the helper has already put an error response in Result.
            if (requestData == null)
            {
                return; // GetRequestDataAsync 内部已经设置了 Result
            }

            // 步骤3：检查是否为重复提交
            // 这一步通过 Redis 的 SetNx（Set if Not eXists）操作来实现
            // 如果成功设置了缓存，说明这是第一次请求；否则是重复请求
            if (!await CheckDuplicateSubmissionAsync(context, requestData))
            {
                return; // CheckDuplicateSubmissionAsync 内部已经设置了 Result
            }
        }
        catch (Exception ex)
        {
            // 异常处理：记录错误并继续执行
            var logger = context.HttpContext.RequestServices.GetRequiredService<ILogger<DisallowDuplicateSubmitAttribute>>();
            // Failures such as Redis being unreachable are logged and the request continues, so
            // the check fails open.
            logger.LogError(ex, "防重复提交异常：{ErrorMessage}", ex.Message);
        }

        if (context.Result != null) return;

        // 执行操作，结束后释放缓存键
        await OnActionExecutedAsync(await next());
    }

    /// <summary>
    /// 操作执行后的处理
    /// 
    /// 主要流程：
    /// 1. 检查本请求是否记录了缓存键（防重复提交的缓存键）
    /// 2. 如果缓存键不为空，说明这是一个已记录的请求
    /// 3. 在操作执行后删除 Redis 中对应的缓存，以释放该请求标识
    /// 4. 这样，如果用户稍后再次提交相同的请求（例如在刷新页面），会被视为新请求而被允许提交
    /// 
    /// 设计原则：
    /// - 生命周期：仅在单个请求内有效
    /// - 清理时机：操作执行后立即清理，避免缓存积累
    /// - 缓存过期：作为备选方案，Redis 键也会在 DelayRequest 秒后自动过期
    /// 
    /// 重要说明：
    /// - 缓存键由 CheckDuplicateSubmissionAsync 方法存入 HttpContext.Items
    /// - 如果请求检测为重复提交，函数会提前返回，不会执行到 OnActionExecutedAsync
    /// - 这意味着被拒绝的重复请求不会清理其 Redis 键
    /// - 因此需要等待自动过期或手动清理
    /// </summary>
    /// <param name="context">操作执行后的上下文</param>
    private async Task OnActionExecutedAsync(ActionExecutedContext context)
    {
        // The key is kept per request in HttpContext.Items, since MVC shares this attribute
        // instance across concurrent requests.
        try
        {
            // 检查本请求是否记录了缓存键
            var cacheToken = context.HttpContext.Items[this] as string;
            if (cacheToken.IsNotNullAndWhiteSpace())
            {
                // 操作执行后，删除 Redis 中对应的缓存
                // 这样做的目的是：
                // 1. 释放缓存命名空间，允许用户重新提交相同的请求
                // 2. 即使缓存键未自动过期，也能主动清理
                await AbstractRedisClient<RedisExtClient>.DelAsync(cacheToken);
            }
        }
        catch (Exception ex)
        {
            // 安全的异常处理
            // 防止清理缓存失败影响正常的请求处理流程
            var logger = context.HttpContext.RequestServices.GetService<ILogger<DisallowDuplicateSubmitAttribute>>();
            logger.LogError(ex, "防重复提交异常：" + ex.Message);
        }

        // Runs whether or not the delete succeeded.
        base.OnActionExecuted(context);
    }

    /// <summary>
    /// 创建错误响应
    /// 
    /// 功能说明：
    /// 1. 创建 413 状态码响应
    /// 2. 响应内容为 JSON 格式的错误信息
    /// 3. 设置正确的 Content-Type
    /// </summary>
    /// <param name="errorMessage">错误信息文本</param>
    /// <returns>HTTP ContentResult，包含错误响应内容和正确的状态码</returns>
    private static ContentResult CreateErrorResponse(string errorMessage)
    {
        // 创建标准的消息模型
        var messageModel = MessageModel<string>.Fail(errorMessage);

        // 返回 ContentResult，包含完全序列化的 JSON
        return new ContentResult
        {
            Content = messageModel.ToJsonString(),
            ContentType = "application/json;charset=utf-8",
            StatusCode = 413
        };
    }

    /// <summary>
    /// 获取请求的数据
    /// 
    /// 功能说明：
    /// - POST 请求：从 HTTP 请求体中读取数据
    /// - GET 请求或其他方式：从查询字符串中获取数据
    /// 
    /// 处理过程：
    /// 1. 根据请求方式判断
    /// 2. 对于 POST 请求，验证请求体是否有效（长度、是否能读取）
    /// 3. 读取请求体内容并存储为字符串
    /// 4. 重置流位置（便于后续 Action 也能读取请求体）
    /// 
    /// 重要说明：
    /// - HTTP 请求的 Body 是一个流，只能读取一次
    /// - 读取后必须重置流的位置，否则 Action 中无法读取请求体
    /// </summary>
    /// <param name="context">Action 执行前的上下文</param>
    /// <returns>请求数据字符串，如果出错则为 null（会自动设置 Result）</returns>
    private async Task<string> GetRequestDataAsync(ActionExecutingContext context)
    {
        HttpRequest request = context.HttpContext.Request;

        // POST 请求需要从请求体读取数据
        if (HttpMethods.IsPost(request.Method))
        {
            // 验证请求体长度（Content-Length 不能缺失、为 0 或负数）
            if (!(request.ContentLength > 0))
            {
                // ContentLength is nullable, and a null comparison is false, so a chunked body
                // without Content-Length is rejected too.
                context.Result = CreateErrorResponse("请求体长度为0");
                return null;
            }

            try
            {
                // 启用流的缓冲功能
                // 重要：默认情况下 HttpContext.Request.Body 是只读流
                // EnableBuffering() 将流转换为可重复读取的流
                request.EnableBuffering();

                // 从开始位置读取请求体
                request.Body.Position = 0;
                // bufferSize -1 uses the reader's default; leaveOpen keeps the request stream
                // usable by model binding.
                using (var reader = new StreamReader(
                    request.Body,
                    Encoding.UTF8,
                    detectEncodingFromByteOrderMarks: true,
                    bufferSize: -1,
                    leaveOpen: true))  // 重要：leaveOpen=true 防止关闭流
                {
                    // 异步读取整个请求体内容
                    string requestData = await reader.ReadToEndAsync();

                    // 重置流位置为开始，以便后续处理（如 Action 方法）能够读取请求体
                    // 这是关键步骤：没有这一步，后续的 Action 就读不到请求体内容了
                    request.Body.Position = 0;

                    // 验证请求体是否真的有内容（Content-Length > 0 不代表 Body 一定有内容）
                    if (string.IsNullOrEmpty(requestData))
                    {
                        // Declared length and actual content can disagree, so empty text is
                        // checked after reading.
                        context.Result = CreateErrorResponse("请求体为空");
                        return null;
                    }

                    return requestData;
                }
            }
            catch
            {
                // Any read failure, including a client abort, becomes a 413 response instead of an
                // exception.
                context.Result = CreateErrorResponse("读取请求体时发生错误");
                return null;
            }
        }

        // GET 请求：从查询字符串获取数据
        return request.QueryString.ToString();
    }

    /// <summary>
    /// 检查是否为重复提交
    /// 
    /// 功能说明：
    /// 1. 生成唯一的缓存键（基于 IP、主机、路径和请求内容）
    /// 2. 使用 Redis 的 SetNx（Set if Not eXists）操作进行原子操作
    /// 3. 如果缓存已设置，返回 false（防重复提交，阻止重复请求）
    /// 4. 如果缓存未设置，返回 true（设置成功，允许请求继续）
    /// 
    /// 缓存键生成策略：
    /// - 包含 IP：不同用户的请求独立处理
    /// - 包含主机：支持多租户场景
    /// - 包含路径：不同 Action 的请求独立处理
    /// - 包含内容：相同的请求内容才视为重复
    /// 
    /// 这样的设计确保了：
    /// - 同一用户在延时时间内重复提交相同内容时被检测为重复
    /// - 不同用户或不同操作的相同提交不会被误判为重复
    /// </summary>
    /// <param name="context">Action 执行前的上下文</param>
    /// <param name="requestData">请求的数据内容（用于生成唯一的缓存键）</param>
    /// <returns>
    /// true: 未发生重复提交（缓存键设置成功，首次提交）
    /// false: 发生重复提交（缓存键已存在，拒绝请求）
    /// </returns>
    private async Task<bool> CheckDuplicateSubmissionAsync(ActionExecutingContext context, string requestData)
    {
        // 获取当前的 HTTP 请求对象
        HttpRequest request = context.HttpContext.Request;
        
        // 获取客户端 IP 地址（IPv4 或 IPv6）
        // 这是生成唯一缓存键的关键之一，确保不同用户的请求互不影响
        string ip = context.HttpContext.GetClientIpAddress();
        
        // 生成缓存键的名字
        // 格式：IP@主机路径@请求数据
        // 例如：203.0.113.10@localhost:5000/api/users@{"id":1}
        string cacheToken = $"{ip}@{request.Host}{request.Path}@{requestData}";
        // 对缓存键进行 MD5 哈希
        // 原因：
        // 1. 可能很长的字符串变为固定长度（32 个字符）
        // 2. 避免某些特殊字符导致的缓存键问题
        // 3. 提高缓存查询性能
        // 4. 减少内存占用
        cacheToken = MD5Helper.MD5String(cacheToken);

        // 使用原子 SetNx（Set if Not eXists）操作
        // SetNx 返回 true：键不存在，设置成功，允许请求继续
        // SetNx 返回 false：键已存在，设置失败，是重复请求，拒绝
        // 内部实现：
        // 1. 检查 Redis 中是否存在该缓存键
        // 2. 如果不存在，设置它的值为空字符串，并设置超时时间为 DelayRequest 秒
        // 3. 返回 true
        // 如果已存在，直接返回 false，不执行设置操作
        bool isNewRequest = await AbstractRedisClient<RedisExtClient>.SetNxAsync(cacheToken, string.Empty, DelayRequest);

        // 如果已经设置了缓存键（SetNx 返回 false），说明相同的请求在延时时间内已经提交过了
        if (!isNewRequest)
        {
            // The first request keeps the key until OnActionExecutedAsync deletes it or DelayRequest
            // seconds pass.
            context.Result = CreateErrorResponse(ErrorMessage);
            return false;
        }

        // 首次提交，已设置缓存键，允许请求继续
        context.HttpContext.Items[this] = cacheToken;
        return true;
    }
}
