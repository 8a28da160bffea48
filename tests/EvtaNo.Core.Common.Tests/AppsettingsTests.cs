/*
 * Checks Appsettings against the test appsettings.json, which must contain Redis:TopicName and
 * WorkerID.
 */
using Xunit;

namespace EvtaNo.Core.Common.Tests;

public class AppsettingsTests
{
    [Fact]
    public void App_And_AppRequired_ReadTheSettingsFile()
    {
        Assert.Equal("BaseData.Test", Appsettings.App("Redis", "TopicName"));
        Assert.Null(Appsettings.App("Redis", "Missing"));
        Assert.Equal("3", Appsettings.AppRequired("WorkerID"));

        var ex = Assert.Throws<OBVOVANBaseException>(() => Appsettings.AppRequired("Redis", "Missing"));
        Assert.Contains("Redis:Missing", ex.Message);

        // The indexer setter writes an in-memory value, which shows that an empty string passes
        // AppRequired.
        Appsettings.Configuration["Blank"] = "";
        Assert.Equal("", Appsettings.AppRequired("Blank"));
    }
}
