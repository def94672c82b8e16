/*
 * A WebClient whose requests use no proxy and may be answered from the cache.
 */
using System;

using System.Net ;


namespace Layout
{
    class CachingWebClient : WebClient 
    {    
       public const int RetryCount = 5;

     

        public CachingWebClient()
        {

          

        }

      protected  override WebRequest GetWebRequest(Uri uri)
      {
          WebRequest request = base.GetWebRequest(uri);
          request.Proxy = null;
          // CacheIfAvailable lets a cached copy answer the request instead of the server.
          request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.CacheIfAvailable);

          return request;
      }
    }
}
