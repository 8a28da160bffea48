namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 标记作业为一个需要的作业任务【每个作业必须添加此标记】
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class JobAttribute : Attribute
    {
        /// <summary>
        /// 作业名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 标记作业为一个需要的作业任务
        /// </summary>
        /// <param name="name"></param>
        public JobAttribute(string name) => Name = name;
    }
}
