/*
 * Attaches a queue topic name to a class. A class can carry at most one, and subclasses do not
 * inherit it.
 */
using System;

namespace EvtaNo.Core.Common.MQ
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class QueueTopicAttribute : Attribute
    {
        /// <summary>
        /// 队列名称
        /// </summary>
        public string QueueTopic { get; set; }
        public QueueTopicAttribute(string queueTopic) => QueueTopic = queueTopic;
    }
}
