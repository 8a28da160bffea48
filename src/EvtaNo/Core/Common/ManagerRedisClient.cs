/*
 * Runs work against a short-lived Redis client built from configuration. Each Execute call creates
 * a new RedisClient, passes it to the callback, and disposes it once the callback or its task
 * finishes. The connection string comes from Redis:ManagerConnectionString, falling back to
 * Redis:ConnectionString when that is blank.
 */
using FreeRedis;

using System;
using System.Threading.Tasks;

namespace EvtaNo.Core.Common
{
    public static class ManagerRedisClient
    {
        public static void Execute(Action<RedisClient> action)
        {
            using (var client = GetClient())
            {
                action(client);
                client.Dispose();
            }
        }
        public static async Task ExecuteAsync(Func<RedisClient, Task> fun)
        {
            using (var client = GetClient())
            {
                // Awaiting inside the using block keeps the client undisposed until the task
                // completes.
                await fun(client);
                client.Dispose();
            }
        }
        public static async Task<T> ExecuteAsync<T>(Func<RedisClient, Task<T>> fun)
        {
            using (var client = GetClient())
            {
                var res = await fun(client);
                client.Dispose();
                return res;
            }
        }
        /// <summary>
        /// The caller owns the returned client and must dispose it.
        /// </summary>
        public static RedisClient GetClient()
        {
            string connectionString = GetManagerConnectionString();
            return new RedisClient(connectionString).InitJsonConvert();
        }
        private static string GetManagerConnectionString()
        {
            string connectionString = Appsettings.App("Redis", "ManagerConnectionString");
            if (connectionString.IsNullOrWhiteSpace())
            {
                connectionString = Appsettings.App("Redis", "ConnectionString");
            }
            return connectionString;
        }
    }
}
