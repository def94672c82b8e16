using System;
using App;
using Xunit;

namespace App.Tests
{
    [Collection("Settings folder")]
    public class StartupMarkerTests : SettingsFolderTest
    {
        [Fact]
        public void AutomaticUpdateCheckWaitsTwentyHoursAfterTheLastCheck()
        {
            TimeSpan interval = new TimeSpan(0, 20, 0, 0);
            Assert.True(StartupMarker.GetMarkerAge().CompareTo(interval) > 0);
            StartupMarker.CreateMarker();
            Assert.True(StartupMarker.GetMarkerAge().CompareTo(interval) < 0);
        }
    }
}
