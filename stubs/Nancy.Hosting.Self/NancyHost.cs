// Stand-in for Nancy.Hosting.Self 1.x (not served by a registry): serves the bootstrapper's
// routes over the framework's HttpListener at the given base addresses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Nancy.Bootstrapper;

namespace Nancy.Hosting.Self
{
    public class HostConfiguration
    {
        /// <summary>
        /// When true, a "localhost" base address is served on every host name of the machine
        /// ("+"); when false, only under the name given.
        /// </summary>
        public bool RewriteLocalhost { get; set; } = true;

        public UrlReservations UrlReservations { get; set; } = new UrlReservations();
    }

    /// <summary>
    /// Windows' URL reservations (netsh http urlacl); HttpListener under Mono needs none, so the
    /// setting is kept and nothing is reserved.
    /// </summary>
    public class UrlReservations
    {
        public bool CreateAutomatically { get; set; }
    }

    public class NancyHost : IDisposable
    {
        private readonly INancyBootstrapper bootstrapper;
        private readonly HostConfiguration configuration;
        private readonly IList<Uri> baseUris;
        private HttpListener listener;

        public NancyHost(INancyBootstrapper bootstrapper, HostConfiguration configuration, params Uri[] baseUris)
        {
            this.bootstrapper = bootstrapper;
            this.configuration = configuration ?? new HostConfiguration();
            this.baseUris = baseUris;
        }

        /// <summary>Initialises the bootstrapper, then listens; a taken port throws HttpListenerException.</summary>
        public void Start()
        {
            bootstrapper.Initialise();
            listener = new HttpListener();
            foreach (var uri in baseUris)
            {
                var prefix = uri.ToString().EndsWith("/") ? uri.ToString() : uri + "/";
                if (configuration.RewriteLocalhost && uri.Host == "localhost")
                {
                    prefix = prefix.Replace("://localhost", "://+");
                }
                listener.Prefixes.Add(prefix);
            }
            listener.Start();
            var running = listener;
            new Thread(() => Listen(running)) { IsBackground = true, Name = "NancyHost" }.Start();
        }

        [ThreadStatic]
        private static bool handlingRequest;
        private volatile bool stopAfterResponse;

        /// <summary>
        /// Stops listening; asked from within a request, it does so once that request's response
        /// is written.
        /// </summary>
        public void Stop()
        {
            if (handlingRequest)
            {
                stopAfterResponse = true;
                return;
            }
            var running = listener;
            listener = null;
            if (running != null)
            {
                running.Close();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Listen(HttpListener running)
        {
            while (running.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = running.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Each request on its own thread, so that one may cancel another that is still running.
                Task.Run(() => Process(context));
            }
        }

        private void Process(HttpListenerContext context)
        {
            handlingRequest = true;
            try
            {
                // The raw target, still escaped, so that an escaped "#" or "/" stays inside its segment.
                var rawPath = context.Request.RawUrl.Split('?')[0];
                var baseUri = baseUris.FirstOrDefault(uri => rawPath.StartsWith(uri.AbsolutePath, StringComparison.OrdinalIgnoreCase));
                var path = rawPath.Substring(baseUri == null ? 0 : baseUri.AbsolutePath.TrimEnd('/').Length);
                var request = new Request(context.Request.HttpMethod, path, context.Request.InputStream);
                var response = bootstrapper.HandleRequest(request);
                context.Response.StatusCode = (int)response.StatusCode;
                context.Response.ContentType = response.ContentType;
                response.Contents(context.Response.OutputStream);
            }
            catch (Exception)
            {
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }
            finally
            {
                context.Response.Close();
                handlingRequest = false;
                if (stopAfterResponse)
                {
                    Stop();
                }
            }
        }
    }
}
