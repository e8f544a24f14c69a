// Stands in for a PBF printer (the device behind the PBF driver's REST API v1, v2 and v3): its HTTP endpoints.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandInServers;

namespace PBFPrinter
{
    /// <summary>
    /// Serves, on http://127.0.0.1:{port}/ (API v1) and below /gcapi/v2/ and /gcapi/v3/, up to
    /// the version the printer reports: GET profile, GET jobs?watermark=, GET logFiles?watermark=
    /// (a zip, named after the new watermark), GET supportLogs (a zip) and POST job (multipart:
    /// "jobfile" and "jobName"; 409 while a job prints). GET status is served in the printer's own
    /// version only. Anything else is 404.
    /// </summary>
    public sealed class PBFPrinterServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly PrinterState state;

        public PBFPrinterServer(int port, PrinterState state)
        {
            this.state = state;
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public void Start()
        {
            listener.Start();
            Task.Run(() => ListenerLoop.Accept(listener, context => Handle(context)));
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.TrimEnd('/');
            var version = 1;
            foreach (var v in new[] { 2, 3 })
            {
                var prefix = "/gcapi/v" + v;
                if (path.StartsWith(prefix + "/", StringComparison.Ordinal))
                {
                    version = v;
                    path = path.Substring(prefix.Length);
                }
            }
            var watermark = request.QueryString["watermark"];
            int status;
            try
            {
                if (version > state.ApiMajor)
                {
                    status = Send(context.Response, HttpStatusCode.NotFound, "Not found");
                }
                else if (request.HttpMethod == "GET" && path == "/profile")
                {
                    status = SendJson(context.Response, state.Profile());
                }
                else if (request.HttpMethod == "GET" && path == "/status" && version == state.ApiMajor)
                {
                    status = SendJson(context.Response, state.Status(version));
                }
                else if (request.HttpMethod == "GET" && path == "/jobs")
                {
                    status = SendJson(context.Response, state.Jobs(watermark));
                }
                else if (request.HttpMethod == "GET" && path == "/logFiles")
                {
                    var zip = state.LogFiles(watermark, out var newWatermark);
                    status = SendFile(context.Response, newWatermark + ".zip", zip);
                }
                else if (request.HttpMethod == "GET" && path == "/supportLogs")
                {
                    var name = "support_" + DateTime.UtcNow.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture) + ".zip";
                    status = SendFile(context.Response, name, state.SupportLogs());
                }
                else if (request.HttpMethod == "POST" && path == "/job")
                {
                    status = await ReceiveJob(context).ConfigureAwait(false);
                }
                else
                {
                    status = Send(context.Response, HttpStatusCode.NotFound, "Not found");
                }
            }
            catch (Exception e)
            {
                status = Send(context.Response, HttpStatusCode.BadRequest, e.Message);
            }
            state.Log($"{request.HttpMethod} {request.Url.PathAndQuery} {status}");
        }

        private async Task<int> ReceiveJob(HttpListenerContext context)
        {
            var content = new StreamContent(context.Request.InputStream);
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(context.Request.ContentType);
            var parts = await content.ReadAsMultipartAsync().ConfigureAwait(false);
            string Name(HttpContent part) => part.Headers.ContentDisposition?.Name?.Trim('"');
            var file = parts.Contents.FirstOrDefault(p => Name(p) == "jobfile");
            var nameField = parts.Contents.FirstOrDefault(p => Name(p) == "jobName");
            if (file == null || nameField == null)
            {
                return Send(context.Response, HttpStatusCode.BadRequest, "A job needs the parts jobfile and jobName.");
            }
            var id = state.ReceiveJob(await nameField.ReadAsStringAsync().ConfigureAwait(false), await file.ReadAsByteArrayAsync().ConfigureAwait(false));
            if (id == null)
            {
                return Send(context.Response, HttpStatusCode.Conflict, "The printer is printing another job.");
            }
            return SendJson(context.Response, new JObject { ["generatedUniqueId"] = id });
        }

        private static int SendJson(HttpListenerResponse response, JObject body) =>
            Send(response, HttpStatusCode.OK, body.ToString(Formatting.None), "application/json");

        private static int SendFile(HttpListenerResponse response, string name, byte[] bytes)
        {
            response.AddHeader("Content-Disposition", $"attachment; filename=\"{name}\"");
            return Send(response, HttpStatusCode.OK, bytes, "application/zip");
        }

        private static int Send(HttpListenerResponse response, HttpStatusCode status, string text, string contentType = "text/plain") =>
            Send(response, status, Encoding.UTF8.GetBytes(text), contentType);

        private static int Send(HttpListenerResponse response, HttpStatusCode status, byte[] bytes, string contentType)
        {
            response.StatusCode = (int)status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
            return (int)status;
        }
    }
}
