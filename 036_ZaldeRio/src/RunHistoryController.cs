using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace ZaldeRio
{
    /// <summary>
    /// Holds the parts of a request kept for code running outside the controller.
    /// </summary>
    public class HttpRequestMetadata
    {
        public HttpRequestHeaders Headers { get; set; }

        public HttpMethod Method { get; set; }

        public Uri RequestUri { get; set; }
    }

    public static class HttpMetadataProvider
    {
        /// <summary>
        /// A single static slot shared by all threads; with concurrent requests it holds whichever
        /// request wrote it last.
        /// </summary>
        public static HttpRequestMetadata CurrentHttpRequest { get; set; }
    }
}
