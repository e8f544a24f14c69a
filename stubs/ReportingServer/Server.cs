// Stand-in for the reporting server: keeps every upload in a folder, lists them in received.json and answers watermark queries from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReportingServer
{
    /// <summary>
    /// One upload as received: what it is, for which printer, the watermark it reaches and the
    /// session headers it came with.
    /// </summary>
    public class Upload
    {
        public string Kind { get; set; }
        public string Path { get; set; }
        public string File { get; set; }
        public string Vendor { get; set; }
        public string Serial { get; set; }
        public bool Bi2 { get; set; }
        public string Watermark { get; set; }
        public Dictionary<string, string> Query { get; set; }
        public Dictionary<string, string> Headers { get; set; }
    }

    public class Server
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _storage;
        private readonly List<Upload> _uploads = new List<Upload>();

        public Server(int port, string storage)
        {
            _storage = storage;
            _listener.Prefixes.Add($"http://localhost:{port}/");
            Directory.CreateDirectory(storage);
            if (System.IO.File.Exists(IndexFile))
            {
                _uploads.AddRange(JsonConvert.DeserializeObject<List<Upload>>(System.IO.File.ReadAllText(IndexFile)));
            }
        }

        private string IndexFile => System.IO.Path.Combine(_storage, "received.json");

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException)
            {
                return;
            }

            try
            {
                Answer(context);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            // api/v2/metrics/printers/{type}/watermarks, api/v2/metrics/printers/{vendor}/{model}/{serial}/{history|logs},
            // api/v1/metrics/printers/{type}/metrics.zip, api/v2/metrics/accounts/{id}/printers
            var segments = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }

            if (request.HttpMethod != "POST" || segments.Length < 5 || segments[0] != "api" || segments[2] != "metrics")
            {
                context.Response.StatusCode = 404;
                return;
            }

            if (segments.Length == 6 && segments[5] == "watermarks")
            {
                var query = JObject.Parse(Encoding.UTF8.GetString(body));
                var answer = query["printers"].Select(p => new
                {
                    vendor = (string)p["vendor"],
                    printerSerial = (string)p["printerSerial"],
                    uniqueId = (string)p["uniqueId"],
                    ipAddress = (string)p["ipAddress"],
                    watermark = Watermark(segments[4], (bool?)query["isBi2Enabled"] ?? false, (string)p["vendor"], (string)p["printerSerial"])
                });
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                return;
            }

            var parameters = HttpUtility.ParseQueryString(request.Url.Query);
            var upload = new Upload
            {
                Kind = segments[1] == "v1" ? "metrics" : segments.Last(),
                Path = request.Url.AbsolutePath,
                Query = parameters.AllKeys.Where(k => k != null).ToDictionary(k => k, k => parameters[k]),
                Headers = request.Headers.AllKeys.Where(k => k.StartsWith("x-", StringComparison.OrdinalIgnoreCase))
                    .ToDictionary(k => k.ToLowerInvariant(), k => request.Headers[k]),
                Bi2 = parameters["isBi2Enabled"] == "true"
            };
            if (segments.Length == 8 && (upload.Kind == "history" || upload.Kind == "logs"))
            {
                upload.Vendor = segments[4];
                upload.Serial = segments[6];
                upload.Watermark = upload.Kind == "logs" ? parameters["logWatermark"] : HistoryWatermark(body);
            }
            else if (upload.Kind != "metrics" && upload.Kind != "printers")
            {
                context.Response.StatusCode = 404;
                return;
            }

            lock (_uploads)
            {
                upload.File = $"{_uploads.Count + 1}-{upload.Kind}" + (upload.Kind == "printers" ? ".json" : ".zip");
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(_storage, upload.File), body);
                _uploads.Add(upload);
                System.IO.File.WriteAllText(IndexFile, JsonConvert.SerializeObject(_uploads, Formatting.Indented));
            }
        }

        /// <summary>
        /// The watermark of the last upload of this kind for the printer; "" before any.
        /// </summary>
        private string Watermark(string kind, bool bi2, string vendor, string serial)
        {
            lock (_uploads)
            {
                return _uploads.LastOrDefault(u => u.Kind == kind && u.Bi2 == bi2 && u.Serial == serial
                    && string.Equals(u.Vendor, vendor, StringComparison.OrdinalIgnoreCase))?.Watermark ?? "";
            }
        }

        private static string HistoryWatermark(byte[] zip)
        {
            using (var archive = new ZipArchive(new MemoryStream(zip)))
            using (var reader = new StreamReader(archive.GetEntry("history.json").Open()))
            {
                return (string)JObject.Parse(reader.ReadToEnd())["watermark"];
            }
        }
    }
}
