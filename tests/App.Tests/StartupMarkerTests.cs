using System;
using System.IO;
using App;
using Xunit;

namespace App.Tests
{
    [Collection("Settings folder")]
    public class StartupMarkerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public StartupMarkerTests()
        {
            KeyValueStore.Folder = folder;
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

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
