using OBS_ACTION.Request;
using Xunit;

namespace OBS_ACTION.Tests;

public class LogAppTests
{
    [Fact]
    public void AddLog_ClearsOnceMoreThanThirtyEntriesAreHeld()
    {
        var log = new LogApp();
        for (var i = 0; i < 31; i++)
            log.AddLog(LogApp.LogType.Event, $"entry {i}");
        Assert.Equal(31, log.Logs.Count);

        log.AddLog(LogApp.LogType.Error, "newest");

        Assert.Equal("newest", Assert.Single(log.Logs).Message);
    }
}
