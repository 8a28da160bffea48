using System;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 接口调用服务异常
    /// </summary>
    public class ApiServiceException : Exception
    {
        /// <summary>
        /// 状态码
        /// </summary>
        public MessageModelStatusCode Code { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="code"></param>
        /// <param name="message"></param>
        public ApiServiceException(MessageModelStatusCode code, string message)
        {
            // The text is kept in Msg and Code; the base Exception is constructed without it, so
            // Message holds the default text.
            Code = code;
            Msg = message;
        }
    }
}
