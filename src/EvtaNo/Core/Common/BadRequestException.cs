using System;
using System.Collections.Generic;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 框架BadRequest参数错误时将优先抛出该异常
    /// </summary>
    public class BadRequestException : Exception
    {
        /// <summary>
        /// 错误信息，key为参数名称，Value为错误信息列表
        /// and value is array of errors
        /// </summary>
        public Dictionary<string, List<string>> Errors { get; set; } = new Dictionary<string, List<string>>();

        /// <summary>
        /// Errors starts as an empty dictionary, so callers can add entries without a null check.
        /// </summary>
        public BadRequestException()
        {
        }

        /// <summary>
        /// This replaces the default dictionary with the caller's instance, which may be null.
        /// </summary>
        public BadRequestException(Dictionary<string, List<string>> errors)
        {
            Errors = errors;
        }
    }
}
