/*
 * Registers id generation. It reads WorkerID from configuration, falls back to a derived worker id
 * when that value is zero or below, and registers the options, the generic IIdGenerator
 * implementation and a SnowflakeGenerator as singletons.
 */
using EvtaNo.Core.Common;
using EvtaNo.Core.Common.Helper;
using System;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// ServiceCollection Extensions
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// 添加注入自定义雪花ID
        /// </summary>
        /// <param name="services"></param>
        /// <returns></returns>
        public static IServiceCollection AddIdGeneratorSetup(this IServiceCollection services)
        {
            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }

            var workerId = Appsettings.AppRequired("WorkerID").ObjToInt();
            var options = new IdGeneratorOptions
            {
                WorkerId = (ushort)workerId
            };
            if (options.WorkerId < 0)
            {
                options.WorkerId = 1;
            }
            services.AddSingleton(options);
            services.AddSingleton(typeof(IIdGenerator<>), typeof(DefaultIdGenerator<>));

            if (workerId <= 0)
            {
                //从配置中获取,如果为空则生成
                workerId = GeneratorWorkerId();
                // This also updates the options instance registered above, because that same
                // object was added as the singleton.
                options.WorkerId = (ushort)workerId;
            }

            services.AddSingleton(new SnowflakeGenerator(new IdGeneratorOptions
            {
                WorkerId = (ushort)workerId
            }));

            return services;
        }

        private static int GeneratorWorkerId()
        {
            var instance = GetMyInstance();
            var pid = Environment.ProcessId;
            var tid = Environment.CurrentManagedThreadId;
            // Five bits from the machine and five bits from process and thread give a value from 0
            // to 1023. For example, instance 291 (0x123) gives 3 << 5 = 96, and pid ^ tid = 37
            // gives 5, so the result is 101.
            return ((instance & 0x1F) << 5) | ((pid ^ tid) & 0x1F);
        }

        private static int GetMyInstance()
        {
            try
            {
                var bytes = NetHelper.MyIP().GetAddressBytes();
                // The last two address bytes identify the host; any failure, such as a missing
                // address, falls back to a random number.
                return (bytes[2] << 8) + bytes[3];
            }
            catch
            {
                return RandomHelper.Next(1, 1024);
            }
        }
    }
}
