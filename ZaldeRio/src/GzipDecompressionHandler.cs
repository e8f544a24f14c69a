/*
 * Sits in the Web API handler chain and, for a gzip-encoded request body, inflates it fully into
 * memory and swaps it in before passing the request on; other requests pass through untouched.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Inflates request bodies sent with Content-Encoding: gzip, so the rest of the pipeline reads them
/// as sent before compression.
/// </summary>
public class GzipDecompressionHandler : DelegatingHandler
{
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        if (request.Content != null && request.Content.Headers.ContentEncoding.Contains("gzip"))
        {
            var inflated = new MemoryStream();
            using (var gzip = new GZipStream(await request.Content.ReadAsStreamAsync(), CompressionMode.Decompress))
            {
                await gzip.CopyToAsync(inflated);
            }

            // Rewinding is needed, or the next reader would start at the end and see an empty
            // body.
            inflated.Position = 0;
            var content = new StreamContent(inflated);
            // Content-Encoding and Content-Length are dropped because the new body is no longer
            // gzip and its length differs; the other content headers, such as Content-Type, are
            // copied.
            foreach (var header in request.Content.Headers.Where(h => h.Key != "Content-Encoding" && h.Key != "Content-Length"))
            {
                content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            request.Content = content;
        }

        return await base.SendAsync(request, cancellationToken);
    }
}
