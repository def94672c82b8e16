using App;
using Xunit;

namespace App.Tests
{
    public class PageSizeTests
    {
        [Theory]
        [InlineData(6.0, ElementSize.Unset, 300, 1800)]
        [InlineData(2.54, ElementSize.Small, 100, 100)]
        [InlineData(254.0, ElementSize.Medium, 300, 3000)]
        [InlineData(640.9, ElementSize.Large, 72, 640)]
        public void LengthsConvertToTruncatedPixelsAndBack(double length, ElementSize unit, int dpi, int pixels)
        {
            Assert.Equal(pixels, Viewport.ToPixels(length, unit, dpi));
            Assert.Equal((int)length, (int)Viewport.FromPixels(pixels, unit, dpi));
        }

        [Fact]
        public void PixelSizeFollowsUnitAndResolutionAndIsKeptInTheProject()
        {
            Viewport size = new Viewport(8.5, 11, ElementSize.Unset, 300, false, null);
            Assert.Equal(2550, size.PixelWidth);
            Assert.Equal(3300, size.PixelHeight);
            Assert.Equal(2550, size.ReferenceWidth);

            Viewport read = new Viewport();
            read.FromDictionary(Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<object, object>>(
                Newtonsoft.Json.JsonConvert.SerializeObject(size.ToDictionary(true))));
            Assert.Equal(2550, read.PixelWidth);
            Assert.Equal(ElementSize.Unset, read.Unit);
            Assert.Equal(300, read.Resolution);
        }

        [Fact]
        public void EveryPresetLiesWithinTheLimitsTheSizeDialogChecks()
        {
            int presets = 0;
            foreach (Viewport size in Viewport.GetDefaultSizes())
            {
                if (size.IsGroupHeader || size.IsCustom)
                {
                    continue;
                }
                presets++;
                Assert.InRange(size.Resolution, 36, 1200);
                Assert.InRange(size.PixelWidth, 64, Viewport.GetMaxPixelSize());
                Assert.InRange(size.PixelHeight, 64, Viewport.GetMaxPixelSize());
            }
            Assert.True(presets > 0);
            Assert.Single(Viewport.GetDefaultSizes().FindAll(s => s.IsCustom));
        }
    }
}
