using Microsoft.Extensions.DependencyInjection;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 自动注入服务特性
    /// 放在类进行标记，可继承其他特性来定义生命周期，也可自己设置生命周期
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public class InjectServiceAttribute : Attribute
    {
        /// <summary>
        /// 自动注入服务特性
        /// </summary>
        public InjectServiceAttribute()
        { }

        /// <summary>
        /// 自动注入服务特性
        /// </summary>
        /// <param name="lifetime">服务生命周期</param>
        /// <param name="serviceType">服务类型</param>
        public InjectServiceAttribute(ServiceLifetime lifetime, Type serviceType)
        {
            // AllowMultiple lets one class register under several service types, one attribute
            // each. The parameterless constructor leaves Lifetime as Singleton, the enum's zero
            // value, and ServiceType null.
            Lifetime = lifetime;
            ServiceType = serviceType;
        }

        /// <summary>
        /// 生命周期
        /// </summary>
        public ServiceLifetime Lifetime { get; set; }

        /// <summary>
        /// 服务类型
        /// </summary>
        public Type ServiceType { get; set; }
    }
}
