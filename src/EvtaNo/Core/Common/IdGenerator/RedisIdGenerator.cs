/*
 * Hands out sequence numbers from Redis counters. There is one global id counter, plus per-TID,
 * per-day counters whose keys carry the date as yyyyMMdd. IncrByAsync increments these and, on the
 * first increment, sets an expiry so old days drop out. The server-bill counter is seeded under a
 * lock from a maximum the caller supplies, and HMC order numbers are popped from a per-day set
 * rather than counted.
 */
namespace EvtaNo.Core.Common.IdGenerator;

public class RedisIdGenerator
{
    public static async Task<long> NewIdAsync()
    {
        return await RedisHelper.IncrByAsync("core:sn");
    }

    /// <summary>
    /// 获取到达序号
    /// </summary>
    /// <param name="TID"></param>
    /// <param name="arrivalTime"></param>
    /// <returns></returns>
    public static async Task<long> GetArrivalSerialAsync(long TID,DateTime arrivalTime)
    {
        // A new date gives a new key, so numbering restarts at 1 each day for each TID.
        return await IncrByAsync($"core:arrival:{TID}:{arrivalTime.ToString("yyyyMMdd")}", TimeSpan.FromHours(25));
    }

    /// <summary>
    /// 获取出发序列号
    /// </summary>
    /// <param name="TID"></param>
    /// <param name="departureTime"></param>
    /// <returns></returns>
    public static async Task<long> GetDepartureSerialAsync(long TID,DateTime departureTime)
    {
        // Same scheme as arrivals, but the key lives for 30 days after its first use.
        return await IncrByAsync($"core:departure:{TID}:{departureTime.ToString("yyyyMMdd")}", TimeSpan.FromDays(30));
    }

    public static async Task<long> GetCustomerBillSerialAsync(long TID,DateTime createTime)
    {
        return await IncrByAsync($"core:customer_bill:{TID}:{createTime.ToString("yyyyMMdd")}", TimeSpan.FromHours(25));
    }

    public static async Task<long> GetSellerBillSerialAsync(long TID, DateTime createTime)
    {
        return await IncrByAsync($"core:seller_bill:{TID}:{createTime.ToString("yyyyMMdd")}", TimeSpan.FromHours(25));
    }


    /// <summary>
    /// 原子自增
    /// </summary>
    /// <param name="key">键</param>
    /// <param name="expire">首次访问过期时间</param>
    /// <returns></returns>
    private static async Task<long> IncrByAsync(string key, TimeSpan expire)
    {
        long serial = await RedisHelper.IncrByAsync(key);
        // A result of 1 means the key was just created, so the expiry is set once and later
        // increments do not extend it.
        if (serial == 1)
        {
            await RedisHelper.ExpireAsync(key, expire);
        }
        return serial;
    }

    /// <summary>
    /// 获取HMC订单号
    /// </summary>
    /// <param name="dt">流水号所在的日期</param>
    /// <returns></returns>
    public static async Task<string> GetHMCOrderNOAsync(DateTime dt)
    {
        return await RedisHelper.SPopAsync($"core:hmccodesn:{dt.ToString("yyyyMMdd")}");
    }


    /// <summary>
    /// 获取ServerBill流水
    /// </summary>
    /// <param name="TID"></param>
    /// <param name="createTime"></param>
    /// <returns></returns>
    public static async Task<long> GetServerBillserialAsync(long TID,DateTime createTime, Func<Task<long>> getMaxSerial)
    {
        string key = $"core:server_bill:{TID}:{createTime.ToString("yyyyMMdd")}";
        var expire = TimeSpan.FromHours(25);
        // Only a missing key needs seeding; after that the next increment continues from the
        // stored maximum, e.g. a stored 41 makes this call return 42.
        if (!RedisHelper.Exists(key))
        {
            using (RedisLock.Lock(key, 5, true))
            {
                // Checked again under the lock, so a caller that waited does not reset the counter.
                if (!RedisHelper.Exists(key))
                {
                    long maxSerial = await getMaxSerial();
                    await RedisHelper.SetAsync(key, maxSerial, expire);
                }
            }
        }

        return await IncrByAsync(key, expire);
    }
}
