// Stands in for the print cloud (the GraphQL service behind the Origin routes and the ORIGIN driver): its HTTP endpoints.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandInServers;

namespace PrintCloud
{
    /// <summary>
    /// Serves, on http://localhost:{port}/ and http://127.0.0.1:{port}/:
    /// POST graphql (JSON {query, variables}, or a multipart upload: operations, map, files),
    /// POST csv/{materialId} (the material's layer overrides as CSV) and GET report (a print's
    /// report, for a token from printReportToken). Every call but signIn needs
    /// "Authorization: Bearer {token}" with a token the cloud issued; any other is refused with 401.
    /// </summary>
    public sealed class PrintCloudServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly CloudState state;
        private readonly Resolvers resolvers;
        private readonly object gate = new object();

        public PrintCloudServer(int port, string stateFile, string storageFolder)
        {
            Port = port;
            state = new CloudState(stateFile);
            resolvers = new Resolvers(state, storageFolder);
            listener.Prefixes.Add($"http://localhost:{port}/");
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public int Port { get; }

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
            try
            {
                if (request.HttpMethod == "POST" && path == "/graphql")
                {
                    await GraphQL(context).ConfigureAwait(false);
                }
                else if (request.HttpMethod == "POST" && path.StartsWith("/csv/", StringComparison.Ordinal))
                {
                    Csv(context, Uri.UnescapeDataString(path.Substring("/csv/".Length)));
                }
                else if (request.HttpMethod == "GET" && path == "/report")
                {
                    Report(context);
                }
                else
                {
                    Send(context.Response, HttpStatusCode.NotFound, "text/plain", "Not found");
                }
            }
            catch (Exception e)
            {
                SendErrors(context.Response, HttpStatusCode.BadRequest, e.Message);
            }
        }

        private async Task GraphQL(HttpListenerContext context)
        {
            var session = new Session();
            JObject body;
            var contentType = context.Request.ContentType ?? string.Empty;
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                body = await ReadMultipart(context.Request, session).ConfigureAwait(false);
            }
            else
            {
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = JObject.Parse(await reader.ReadToEndAsync().ConfigureAwait(false));
                }
            }

            var graphQLRequest = GraphQLRequest.Parse((string)body["query"], body["variables"] as JObject);
            var data = new JObject();
            var errors = new JArray();
            lock (gate)
            {
                session.User = state.Find("users", state.UserOfToken(BearerToken(context.Request)));
                if (session.User == null && graphQLRequest.Fields.Any(f => f.Name != "signIn"))
                {
                    SendErrors(context.Response, HttpStatusCode.Unauthorized, "Unauthorized: the token is missing or not valid.");
                    return;
                }

                foreach (var field in graphQLRequest.Fields)
                {
                    try
                    {
                        // An unknown root field only nulls its own entry and adds an error here.
                        // The spec instead rejects the whole document during validation, before
                        // any field runs.
                        if (!resolvers.Root.TryGetValue(field.Name, out var resolve))
                        {
                            throw new GraphQLException($"Cannot query field \"{field.Name}\".");
                        }

                        data[field.Key] = GraphQLRequest.Project(resolve(field, field.Args, session), field.Selections);
                    }
                    catch (GraphQLException e)
                    {
                        data[field.Key] = null;
                        errors.Add(new JObject { ["message"] = e.Message, ["path"] = new JArray(field.Key) });
                    }
                }

                if (graphQLRequest.IsMutation)
                {
                    state.Save();
                }
            }

            var answer = new JObject { ["data"] = data };
            if (errors.Count > 0)
            {
                answer["errors"] = errors;
            }

            Send(context.Response, HttpStatusCode.OK, "application/json", answer.ToString(Formatting.None));
        }

        /// <summary>
        /// Reads a multipart GraphQL upload: the "operations" part holds the request, "map" names the
        /// variables each file part fills; such a variable then holds the part's name.
        /// </summary>
        private static async Task<JObject> ReadMultipart(HttpListenerRequest request, Session session)
        {
            var content = new StreamContent(request.InputStream);
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(request.ContentType);
            var parts = await content.ReadAsMultipartAsync().ConfigureAwait(false);
            string Name(HttpContent part) => part.Headers.ContentDisposition?.Name?.Trim('"');
            var operations = JObject.Parse(await parts.Contents.First(p => Name(p) == "operations").ReadAsStringAsync().ConfigureAwait(false));
            var map = JObject.Parse(await parts.Contents.First(p => Name(p) == "map").ReadAsStringAsync().ConfigureAwait(false));
            foreach (var entry in map.Properties())
            {
                var file = parts.Contents.FirstOrDefault(p => Name(p) == entry.Name) ?? throw new GraphQLException("Missing file part " + entry.Name + ".");
                session.Uploads[entry.Name] = await file.ReadAsByteArrayAsync().ConfigureAwait(false);
                foreach (var target in entry.Value.Values<string>())
                {
                    var names = target.Split('.');
                    var holder = (JObject)operations;
                    for (int i = 0; i < names.Length - 1; i++)
                    {
                        holder = holder[names[i]] as JObject ?? (JObject)(holder[names[i]] = new JObject());
                    }

                    holder[names[names.Length - 1]] = entry.Name;
                }
            }

            return operations;
        }

        private void Csv(HttpListenerContext context, string materialId)
        {
            string csv;
            lock (gate)
            {
                if (state.UserOfToken(BearerToken(context.Request)) == null)
                {
                    SendErrors(context.Response, HttpStatusCode.Unauthorized, "Unauthorized: the token is missing or not valid.");
                    return;
                }

                var layers = state.Find("materials", materialId)?["specs"]?["override"]?["layerOverrides"] as JArray;
                if (layers == null)
                {
                    Send(context.Response, HttpStatusCode.NotFound, "text/plain", "Material " + materialId + " has no layer overrides.");
                    return;
                }

                csv = LayerOverrides.Write(layers);
            }

            Send(context.Response, HttpStatusCode.OK, "text/csv", csv);
        }

        /// <summary>
        /// The print's fields as "name,value" lines, with its job's name.
        /// </summary>
        private void Report(HttpListenerContext context)
        {
            var report = new StringBuilder("field,value\n");
            lock (gate)
            {
                var token = BearerToken(context.Request);
                var print = token == null ? null : state.Find("prints", (string)state.Map("reportTokens")[token]);
                if (print == null)
                {
                    SendErrors(context.Response, HttpStatusCode.Unauthorized, "Unauthorized: the report token is missing or not valid.");
                    return;
                }

                foreach (var field in print.Properties().Where(p => p.Value is JValue))
                {
                    report.Append(field.Name).Append(',').Append(field.Value).Append('\n');
                }

                report.Append("jobName,").Append(state.Find("jobs", (string)print["jobId"])?["name"]).Append('\n');
            }

            Send(context.Response, HttpStatusCode.OK, "text/csv", report.ToString());
        }

        private static string BearerToken(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"];
            return header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
        }

        private static void SendErrors(HttpListenerResponse response, HttpStatusCode status, string message)
        {
            var body = new JObject { ["errors"] = new JArray(new JObject { ["message"] = message }) };
            Send(response, status, "application/json", body.ToString(Formatting.None));
        }

        private static void Send(HttpListenerResponse response, HttpStatusCode status, string contentType, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = (int)status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
