namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 标记数据库模型为一个需要的UDF表【每个UDF表必须添加此标记】
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class BaseDataAttribute : Attribute
    {
        /// <summary>
        /// UDF的表名「与数据库模型对应」
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 标记数据库模型为一个需要的UDF表
        /// </summary>
        /// <param name="name"></param>
        public BaseDataAttribute(string name) => Name = name;
    }
}
