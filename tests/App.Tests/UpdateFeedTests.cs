using System;
using App;
using Xunit;

namespace App.Tests
{
    public class UpdateFeedTests
    {
        private static readonly Version Current = new Version(1, 0, 0, 0);

        private static string Feed(string enclosure)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<rss version=\"2.0\" xmlns:sparkle=\"http://www.andymatuschak.org/xml-namespaces/sparkle\">"
                + "<channel><title>Updates</title><item><title>New version</title>"
                + "<releaseNotesLink>\n  https://downloads.example/notes.html\n</releaseNotesLink>"
                + enclosure
                + "</item></channel></rss>";
        }

        [Fact]
        public void FeedWithANewerVersionIsOffered()
        {
            string data = Feed("<enclosure url=\"https://downloads.example/setup.exe\" sparkle:version=\"1.2.0.0\" shasum=\"0a1b2c\" type=\"application/octet-stream\"/>");

            string url;
            string shasum;
            string notes;
            string version = UpdateFeed.Parse(data, out url, out shasum, out notes);

            Assert.Equal("1.2.0.0", version);
            Assert.Equal("https://downloads.example/setup.exe", url);
            Assert.Equal("0a1b2c", shasum);
            Assert.Equal("https://downloads.example/notes.html", notes);
            Assert.True(UpdateFeed.Compare(Current, version) < 0);
        }

        [Fact]
        public void FeedWithTheSameVersionIsCurrent()
        {
            string data = Feed("<enclosure url=\"https://downloads.example/setup.exe\" sparkle:version=\"1.0.0.0\" shasum=\"0a1b2c\"/>");

            string version = UpdateFeed.Parse(data, out _, out _, out _);

            Assert.Equal(0, UpdateFeed.Compare(Current, version));
        }
    }
}
