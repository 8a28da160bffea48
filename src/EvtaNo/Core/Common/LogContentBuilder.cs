using System;
using System.Collections.Generic;
using System.Linq;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 字符串建造器
    /// </summary>
    public class LogContentBuilder
    {
        #region 私有字段

        /// <summary>
        /// Entries keep call order. List&lt;T&gt; is not synchronised, so one builder should be
        /// filled from one thread at a time.
        /// </summary>
        private List<string> _logs = new List<string>();

        #endregion 私有字段

        #region 公共方法

        /// <summary>
        /// 追加
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public LogContentBuilder Append(string fieldName, string oldValue, string newValue)
        {
            // Only a non-blank ToLog result is kept; an empty or whitespace result adds nothing to
            // the output.
            var log = StringExtension.ToLog(fieldName, oldValue, newValue, false);

            if (log.IsNotNullAndWhiteSpace())
            {
                _logs.Add(log);
            }

            // Returning the same instance allows chained Append calls.
            return this;
        }

        /// <summary>
        /// 追加金额变更日志
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public LogContentBuilder Append(string fieldName, decimal oldValue, decimal newValue)
        {
            var log = StringExtension.ToLog(fieldName, oldValue, newValue, false);

            if (log.IsNotNullAndWhiteSpace())
            {
                _logs.Add(log);
            }

            return this;
        }

        /// <summary>
        /// 追加金额变更日志
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        public LogContentBuilder Append(string fieldName, decimal? oldValue, decimal? newValue)
        {
            // A null value counts as 0, as in the nullable ToLog overloads.
            var log = StringExtension.ToLog(fieldName, oldValue, newValue, false);

            if (log.IsNotNullAndWhiteSpace())
            {
                _logs.Add(log);
            }

            return this;
        }

        /// <summary>
        /// 追加
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public LogContentBuilder Append(string fieldName, long oldValue, long newValue)
        {
            var log = StringExtension.ToLog(fieldName, oldValue, newValue, false);

            if (log.IsNotNullAndWhiteSpace())
            {
                _logs.Add(log);
            }

            return this;
        }

        /// <summary>
        /// 追加
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public LogContentBuilder Append(string fieldName, DateTime oldValue, DateTime newValue)
        {
            var log = StringExtension.ToLog(fieldName, oldValue, newValue, false);

            if (log.IsNotNullAndWhiteSpace())
            {
                _logs.Add(log);
            }

            return this;
        }

        /// <summary>
        /// 追加
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public LogContentBuilder Append(string fieldName, long? oldValue, long? newValue)
        {
            // The long? and int? overloads also count null as 0; the DateTime? overload logs it as empty.
            var log = StringExtension.ToLog(fieldName, oldValue, newValue, false);

            if (log.IsNotNullAndWhiteSpace())
            {
                _logs.Add(log);
            }

            return this;
        }

        /// <summary>
        /// 追加
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public LogContentBuilder Append(string fieldName, int? oldValue, int? newValue)
        {
            var log = StringExtension.ToLog(fieldName, oldValue, newValue, false);

            if (log.IsNotNullAndWhiteSpace())
            {
                _logs.Add(log);
            }

            return this;
        }


        /// <summary>
        /// 追加
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public LogContentBuilder Append(string fieldName, int oldValue, int newValue)
        {
            var log = StringExtension.ToLog(fieldName, oldValue, newValue, false);

            if (log.IsNotNullAndWhiteSpace())
            {
                _logs.Add(log);
            }

            return this;
        }

        /// <summary>
        /// 追加日期
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public LogContentBuilder Append(string fieldName, DateTime? oldValue, DateTime? newValue)
        {
            // A null date is logged as empty, not as 0 like the nullable number overloads.
            var log = StringExtension.ToLog(fieldName, oldValue, newValue, false);

            if (log.IsNotNullAndWhiteSpace())
            {
                _logs.Add(log);
            }

            return this;
        }

        /// <summary>
        /// 追加
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public LogContentBuilder Append(string content)
        {
            // Raw content is added as given, with no field name or old/new formatting. Null or
            // blank content is skipped.
            if (content.IsNotNullAndWhiteSpace())
            {
                _logs.Add(content);
            }
            return this;
        }

        #endregion 公共方法

        #region 重写

        /// <summary>
        /// 转换成字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString() => ToString(",");

        /// <summary>
        /// An empty builder yields string.Empty whatever the separator. A null separator is treated
        /// by String.Join as empty.
        /// </summary>
        public string ToString(string separator)
        {
            if (_logs.Any())
            {
                return String.Join(separator, _logs);
            }

            return string.Empty;
        }

        #endregion 重写
    }
}
