// Stands in for a Neo SLA printer (the machine behind the SLA driver): its REST API V1 over HTTP.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using NeoApiHelper.API1;
using Newtonsoft.Json;
using StandInServers;

namespace NeoPrinter
{
    /// <summary>
    /// Serves GET neo, status, currentJob, jobQueue/{n} and jobList/{n} under
    /// http://127.0.0.1:{port}/NeoRestApi/V1/ as JSON; any other request gets a 404 carrying an
    /// Api1_Result with the reason.
    /// </summary>
    public sealed class NeoPrinterServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly NeoPrinterState _state;

        public NeoPrinterServer(int port, NeoPrinterState state)
        {
            _state = state;
            _listener.Prefixes.Add($"http://127.0.0.1:{port}{NeoApi_V1_Link.ApiRoot_V1}/");
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(() => ListenerLoop.Accept(_listener, context => Handle(context)));
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            var segments = context.Request.Url.AbsolutePath.Substring(NeoApi_V1_Link.ApiRoot_V1.Length).Trim('/').Split('/');
            var now = DateTimeOffset.Now;
            object body;
            lock (_state)
            {
                body = context.Request.HttpMethod != "GET" ? null : Answer(segments, now);
            }
            var status = HttpStatusCode.OK;
            if (body == null)
            {
                status = HttpStatusCode.NotFound;
                body = new Api1_Result(false, $"No {context.Request.HttpMethod} route {context.Request.Url.AbsolutePath}");
            }
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private object Answer(string[] segments, DateTimeOffset now)
        {
            int count = 0;
            var counted = segments.Length == 2 && int.TryParse(segments[1], out count);
            switch (segments[0])
            {
                case "neo" when segments.Length == 1:
                    return _state.Info;
                case "status" when segments.Length == 1:
                    return _state.Status(now);
                case "currentJob" when segments.Length == 1:
                    return _state.CurrentJob(now);
                case "jobQueue" when counted:
                    return _state.JobQueue(now, count);
                case "jobList" when counted:
                    return _state.JobList(now, count);
                default:
                    return null;
            }
        }
    }
}
