using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldeRio.Infrastructure
{
    /// <summary>
    /// Keeps each request's headers, method and address in HttpMetadataProvider for code that runs
    /// outside the controller.
    /// </summary>
    public class HttpRequestMetadataHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpMetadataProvider.CurrentHttpRequest = new HttpRequestMetadata
            {
                Headers = request.Headers,
                Method = request.Method,
                RequestUri = request.RequestUri
            };

            return base.SendAsync(request, cancellationToken);
        }
    }
}
