using System;
using System.Xml;

namespace App
{
    /// <summary>
    /// The appcast feed that the update check downloads: its first item names the newest version,
    /// the installer's address and SHA-1 sum, and a release-notes link.
    /// </summary>
    internal static class UpdateFeed
    {
        /// <summary>
        /// Returns the online version and gives the installer address, its SHA-1 sum and the
        /// release-notes link (null when the item has none).
        /// </summary>
        internal static string Parse(string downloadedData, out string url, out string shasum, out string releaseNotesLink)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, DTDs and external entities in the downloaded feed are not
            // fetched while the XML is parsed.
            doc.XmlResolver = null;
            doc.LoadXml(downloadedData);
            XmlNode itemNode = doc.SelectSingleNode("rss/channel/item");
            // Any missing node or attribute from here on throws a NullReferenceException.
            XmlNode enclosureNode = itemNode.SelectSingleNode("enclosure");
            string updatedOnlineVersion = enclosureNode.Attributes["sparkle:version"].Value;
            url = enclosureNode.Attributes["url"].Value;
            shasum = enclosureNode.Attributes["shasum"].Value;
            XmlNode releaseLinkNode = itemNode.SelectSingleNode("releaseNotesLink");
            releaseNotesLink = null;
            if (releaseLinkNode != null && releaseLinkNode.InnerText != null)
            {
                releaseNotesLink = releaseLinkNode.InnerText.Trim();
            }
            return updatedOnlineVersion;
        }

        /// <summary>
        /// Below zero when the online version is newer than the current one, zero when both are
        /// the same, above zero when the current one is newer. A malformed online version throws.
        /// </summary>
        internal static int Compare(Version currentVersion, string updatedOnlineVersion)
        {
            return currentVersion.CompareTo(new Version(updatedOnlineVersion));
        }
    }
}
