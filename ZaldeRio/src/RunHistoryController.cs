using System;
using System.Threading;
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
        private static readonly AsyncLocal<HttpRequestMetadata> currentHttpRequest = new AsyncLocal<HttpRequestMetadata>();

        /// <summary>
        /// Holds the request of the current asynchronous flow, so concurrent requests each see
        /// their own.
        /// </summary>
        public static HttpRequestMetadata CurrentHttpRequest
        {
            get { return currentHttpRequest.Value; }
            set { currentHttpRequest.Value = value; }
        }
    }
}
