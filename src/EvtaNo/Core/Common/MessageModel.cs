/*
 * Generic response envelope holding a success flag, message, payload, status code and error map,
 * with static factories for success and failure results.
 */
using System.Collections.Generic;

namespace EvtaNo.Core.Common
{
    public class MessageModel<T>
    {

        /// <summary>
        /// Defaults to Code200; none of the factories change it, so a Fail result still carries
        /// Code200 unless set afterwards.
        /// </summary>
        public MessageModelStatusCode status { get; set; } = MessageModelStatusCode.Code200;


        /// <summary>
        /// Left null by every factory; callers fill it when they need keyed error lists.
        /// </summary>
        public Dictionary<string, List<string>> errors { get; set; }

        public bool success { get; set; }

        public string msg { get; set; } = "";

        public T data { get; set; }


        /// <summary>
        /// 返回成功
        /// </summary>
        /// <param name="response"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static MessageModel<T> Success(T response = default(T), string msg = "success")
        {
            return MessageModel<T>.Message(true, msg, response);
        }

        /// <summary>
        /// 返回失败
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public static MessageModel<T> Fail(string msg, T response = default(T))
        {
            return MessageModel<T>.Message(false, msg, response);
        }


        /// <summary>
        /// Shared by Success and Fail; Success defaults msg to "success" while Fail requires one.
        /// </summary>
        public static MessageModel<T> Message(bool success, string msg, T response)
        {
            return new MessageModel<T>
            {
                msg = msg,
                data = response,
                success = success
            };
        }

    }



}
