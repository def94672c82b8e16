using System;
using System.Collections.Generic;
using System.Globalization;
using App;
using Xunit;

namespace App.Tests
{
    [Collection("Settings folder")]
    public class LicenseTests : SettingsFolderTest
    {
        private const string StatusStoreKey = "41d7151d472340c5b0cf9463f1731816";
        private const string Code = "ABCD-EFGH-IJKL-MNOP";

        [Fact]
        public void NewInstallationIsInTheTrialStateThatWatermarksExports()
        {
            Assert.Equal(ZoomLevel.Expired, License.GetState());
            Assert.Equal(ZoomLevel.Zoom25, License.GetState());
            Assert.False(License.IsTrialExpired());
        }

        [Theory]
        [InlineData(89, false)]
        [InlineData(91, true)]
        public void TrialEndsNinetyDaysAfterTheFirstRun(int daysAgo, bool expired)
        {
            long firstRun = DateTimeOffset.UtcNow.AddDays(-daysAgo).ToUnixTimeSeconds();
            KeyValueStore.Save("license", new Dictionary<string, string> { { "first_run", firstRun.ToString(CultureInfo.InvariantCulture) } });
            Assert.Equal(expired, License.IsTrialExpired());
            Assert.Equal(expired, License.IsValid());
            Assert.Equal(ZoomLevel.Zoom25, License.GetState());
        }

        [Fact]
        public void EnteredCodeIsRefusedAndTheRefusalIsKept()
        {
            Assert.Null(License.DecodeActivationCode(Code));
            string status = License.CheckActivation(Code);
            Assert.NotEqual("0", status);
            Assert.NotEqual("4", status);
            Assert.Equal(status, KeyValueStore.Load(StatusStoreKey)[Code]);
            Assert.Equal(ZoomLevel.Zoom25, License.GetState());
        }

        [Fact]
        public void SavedCodeThatTheServerRefusesDoesNotRegister()
        {
            License.SaveActivation(Code);
            Assert.Equal(Code, License.GetActivationCode());
            Assert.Equal(ZoomLevel.Zoom25, License.GetState());
        }
    }
}
