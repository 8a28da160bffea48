/*
 * Base exception that keeps the message code and its arguments as properties. DefaultMessage
 * builds the Exception message from those same two values.
 */
using System;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 框架异常抛出基类
    /// </summary>
    public class OBVOVANBaseException : Exception
    {
        /// <summary>
        /// 异常消息码
        /// </summary>
        public string MsgCode { get; set; }

        /// <summary>
        /// 参数列表
        /// </summary>
        public object[] Arguments { get; set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="msgCode"></param>
        /// <param name="arguments">参数</param>
        public OBVOVANBaseException(string msgCode, params object[] arguments)
            : base(DefaultMessage(msgCode, arguments))
        {
            MsgCode = msgCode;
            Arguments = arguments;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="msgCode"></param>
        /// <param name="innerException"></param>
        /// <param name="arguments">参数</param>
        public OBVOVANBaseException(string msgCode, Exception innerException, params object[] arguments)
            : base(DefaultMessage(msgCode, arguments), innerException)
        {
            MsgCode = msgCode;
            Arguments = arguments;
        }

        private static string DefaultMessage(string msgCode, params object[] arguments)
        {
            // A null array, as when null is passed explicitly for params, is treated like no
            // arguments.
            if (arguments == null || arguments.Length < 1)
            {
                return msgCode;
            }

            // Arguments are joined with commas after a colon, so code "E1" with arguments 5 and
            // "x" gives "E1:5,x". Null arguments appear as empty text.
            return msgCode + ":" + string.Join(',', arguments);
        }
    }
}
