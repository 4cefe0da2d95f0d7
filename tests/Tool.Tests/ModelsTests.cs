using Tool.Models;
using Xunit;

namespace Tool.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void CurrentTimestampNeverGoesBehindTheClock()
        {
            RuntimeSettings.CurrentTimestamp = 0;
            long first = RuntimeSettings.CurrentTimestamp;
            Assert.True(first >= Conf.Ts - System.TimeSpan.TicksPerMinute);
            RuntimeSettings.CurrentTimestamp = long.MaxValue;
            Assert.Equal(long.MaxValue, RuntimeSettings.CurrentTimestamp);
        }
    }
}
