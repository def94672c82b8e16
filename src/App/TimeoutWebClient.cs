/*
 * Makes every request from this WebClient time out after five seconds and go to the server rather
 * than to any cache, by adjusting each WebRequest as the base class creates it.
 */
namespace App
{
    class TimeoutWebClient : System.Net.WebClient
    {
        public const int TimeoutSeconds = 5;
        public TimeoutWebClient()
        {
        }
        protected override System.Net.WebRequest GetWebRequest(System.Uri uri)
        {
            System.Net.WebRequest webRequest = base.GetWebRequest(uri);
            // Timeout takes milliseconds, so 5 seconds becomes 5000.
            webRequest.Timeout = TimeoutSeconds * 1000;
            webRequest.CachePolicy =
                new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
            return webRequest;
        }
        
    }
}
