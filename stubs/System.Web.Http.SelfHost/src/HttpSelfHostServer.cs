// Stands in for System.Web.Http.SelfHost (Microsoft.AspNet.WebApi.SelfHost): an HttpListener that hands each request to Web API's own HttpServer.
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using StandInServers;

namespace System.Web.Http.SelfHost
{
    /// <summary>
    /// Requests arrive through System.Net.HttpListener, whose accept loop is started on a
    /// background task, whereas the library's HttpSelfHostServer listens through WCF channels from
    /// System.ServiceModel. Only the constructor taking a configuration is offered here, while the
    /// library also has one that takes a configuration and a dispatcher HttpMessageHandler.
    /// </summary>
    public sealed class HttpSelfHostServer : HttpServer
    {
        private readonly HttpSelfHostConfiguration configuration;
        private HttpListener listener;

        public HttpSelfHostServer(HttpSelfHostConfiguration configuration)
            : base(configuration)
        {
            this.configuration = configuration;
        }

        public Task OpenAsync()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(Prefix());
            listener.Start();
            var current = listener;
            Task.Run(() => ListenerLoop.Accept(current, context => Handle(context)));
            return Task.FromResult(0);
        }

        public Task CloseAsync()
        {
            var current = Interlocked.Exchange(ref listener, null);
            if (current != null)
            {
                current.Close();
            }

            return Task.FromResult(0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CloseAsync().Wait();
            }

            base.Dispose(disposing);
        }

        private string Prefix()
        {
            var address = configuration.BaseAddress;
            string host;
            switch (configuration.HostNameComparisonMode)
            {
                case HostNameComparisonMode.Exact:
                    host = address.Host;
                    break;
                case HostNameComparisonMode.WeakWildcard:
                    host = "*";
                    break;
                default:
                    host = "+";
                    break;
            }

            var path = address.AbsolutePath.EndsWith("/") ? address.AbsolutePath : address.AbsolutePath + "/";
            return address.Scheme + "://" + host + ":" + address.Port + path;
        }

        private async Task Handle(HttpListenerContext context)
        {
            try
            {
                using (var request = await ToRequestMessage(context.Request).ConfigureAwait(false))
                {
                    if (request == null)
                    {
                        context.Response.StatusCode = (int)HttpStatusCode.RequestEntityTooLarge;
                        context.Response.Close();
                        return;
                    }

                    using (var response = await SendAsync(request, CancellationToken.None).ConfigureAwait(false))
                    {
                        await WriteResponse(context.Response, response).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception)
            {
                try
                {
                    context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns null when the body is longer than MaxReceivedMessageSize.
        /// </summary>
        private async Task<HttpRequestMessage> ToRequestMessage(HttpListenerRequest source)
        {
            var request = new HttpRequestMessage(new HttpMethod(source.HttpMethod), source.Url);

            if (source.HasEntityBody)
            {
                var body = new MemoryStream();
                var buffer = new byte[81920];
                int read;
                while ((read = await source.InputStream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                {
                    body.Write(buffer, 0, read);
                    if (body.Length > configuration.MaxReceivedMessageSize)
                    {
                        request.Dispose();
                        return null;
                    }
                }

                body.Position = 0;
                request.Content = new StreamContent(body);
            }

            foreach (string name in source.Headers.AllKeys)
            {
                var values = source.Headers.GetValues(name);
                if (!request.Headers.TryAddWithoutValidation(name, values) && request.Content != null)
                {
                    request.Content.Headers.TryAddWithoutValidation(name, values);
                }
            }

            return request;
        }

        private static async Task WriteResponse(HttpListenerResponse target, HttpResponseMessage response)
        {
            target.StatusCode = (int)response.StatusCode;
            if (!string.IsNullOrEmpty(response.ReasonPhrase))
            {
                target.StatusDescription = response.ReasonPhrase;
            }

            var headers = response.Headers.AsEnumerable();
            if (response.Content != null)
            {
                headers = headers.Concat(response.Content.Headers);
            }

            foreach (var header in headers)
            {
                switch (header.Key.ToLowerInvariant())
                {
                    case "content-type":
                        target.ContentType = string.Join(", ", header.Value);
                        break;
                    case "content-length":
                    case "transfer-encoding":
                    case "connection":
                    case "keep-alive":
                        break;
                    default:
                        foreach (var value in header.Value)
                        {
                            target.Headers.Add(header.Key, value);
                        }
                        break;
                }
            }

            var body = response.Content == null ? new byte[0] : await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            target.ContentLength64 = body.Length;
            await target.OutputStream.WriteAsync(body, 0, body.Length).ConfigureAwait(false);
            target.Close();
        }
    }
}
