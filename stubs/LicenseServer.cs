// Stand-in for the licence server, which cannot be reached from here: it decodes and checks the
// activation codes that users enter. This one refuses every code.
namespace Licensing
{
    public static class LicenseServer
    {
        /// <summary>
        /// The edition number a code was issued for, or 0 when the code is refused.
        /// </summary>
        public static int Decode(string code)
        {
            return 0;
        }

        /// <summary>
        /// The status of a code: "0" or "4" accepted, "2" in use on two computers, "3" subscription
        /// expired; "1" refused as invalid.
        /// </summary>
        public static string Check(string code)
        {
            return "1";
        }
    }
}
