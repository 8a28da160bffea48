/*
 * Checks the id generators that AddIdGeneratorSetup registers. The typed IIdGenerator and
 * SnowflakeGenerator must hand out rising ids, and an id built for a given time must parse back to
 * that time and to its worker field. The second test sets the WorkerID setting to "0" and restores
 * it in finally, because Appsettings.Configuration is shared by every test in the process.
 */
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace EvtaNo.Core.Common.Tests;

public class IdGeneratorTests
{
    [Fact]
    public void AddIdGeneratorSetup_GivesIncreasingIdsThatParseBack()
    {
        using var provider = new ServiceCollection().AddIdGeneratorSetup().BuildServiceProvider();
        var generator = provider.GetRequiredService<IIdGenerator<IdGeneratorTests>>();
        var snowflake = provider.GetRequiredService<SnowflakeGenerator>();

        long a = generator.NewId(), b = generator.NewId();
        long c = snowflake.NewId(), d = snowflake.NewId();
        Assert.True(b > a);
        Assert.True(d > c);

        var time = new DateTime(2024, 5, 6, 7, 8, 9, 123, DateTimeKind.Local);
        var parsed = generator.TryParse(generator.NewId(time));
        Assert.Equal(time, parsed.time);
        // The parsed worker field is 3 for both generators, so both take their worker number from
        // the same setting.
        Assert.Equal(3, parsed.clockid);

        var snow = snowflake.TryParse(snowflake.NewId(time));
        Assert.Equal(time, snow.time);
        Assert.Equal(3, snow.clockid);
        Assert.Equal(snowflake.TryParse(snowflake.GetId(time)).time, time);
        // GetId builds the id for a time with sequence 0, unlike NewId.
        Assert.Equal(0, snowflake.TryParse(snowflake.GetId(time)).sequence);
    }

    [Fact]
    public void AddIdGeneratorSetup_WorkerZeroGetsGeneratedWorker()
    {
        var old = Appsettings.Configuration["WorkerID"];
        try
        {
            Appsettings.Configuration["WorkerID"] = "0";
            using var provider = new ServiceCollection().AddIdGeneratorSetup().BuildServiceProvider();
            var snowflake = provider.GetRequiredService<SnowflakeGenerator>();
            Assert.InRange(snowflake.TryParse(snowflake.NewId()).clockid, 0, 1023);
            Assert.Equal(snowflake.TryParse(snowflake.NewId()).clockid, provider.GetRequiredService<IdGeneratorOptions>().WorkerId);
            // An id with only bit 4 set parses to worker 0, so that bit lies outside the worker
            // field.
            Assert.Equal(0, provider.GetRequiredService<IIdGenerator<string>>().TryParse(1L << 4).clockid);
        }
        finally
        {
            Appsettings.Configuration["WorkerID"] = old;
        }
    }
}
