/*
 * Client for the reporting service's HTTP API. Each upload builds a relative URL with a query
 * string, wraps a file or byte array as octet-stream content, and passes it to SendRequest, which
 * adds the base URL, identifying headers and a per-request timeout. Cancellations, HTTP failures
 * and bad JSON all surface as ReportingApiException. HTTP failures go through
 * HandleHttpRequestException, which always throws and adds DNS, proxy and name-server diagnostics
 * when name resolution failed. After a successful upload, a copy of the payload is written to the
 * debug folder if one is configured.
 */
using GathererRefactor.Configuration;
using GathererRefactor.ReportingApi.CustomExceptions;
using GathererRefactor.ReportingApi.Models;
using GathererRefactor.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GathererRefactor.Models;
using log4net;
using System.Web;
using HttpMethod = System.Net.Http.HttpMethod;

namespace GathererRefactor.ReportingApi
{
    public class ReportingApiService : IReportingApiService
    {
        private readonly IConfig _config;
        private readonly ILog _log = LogManager.GetLogger(typeof(ReportingApiService));
        private readonly IFileService _fileService;
        private readonly ISessionService _sessionService;
        private readonly ISystemUtilService _systemUtilService;
        /// <summary>
        /// One client serves every call. Its own timeout is disabled in the constructor, so only
        /// the token in SendRequest decides when a call gives up.
        /// </summary>
        private readonly HttpClient _client;
        
    
        /// <summary>
        /// A null dependency fails at once with ArgumentNullException. The factory may return a
        /// null client, in which case the timeout step is skipped.
        /// </summary>
        public ReportingApiService(IConfig config, IFileService fileService, ISessionService sessionService, 
            ISystemUtilService systemUtilService, IHttpClientFactory httpClientFactory)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
            _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
            _sessionService = sessionService ?? throw new ArgumentNullException(nameof(sessionService));
            _systemUtilService = systemUtilService ?? throw new ArgumentNullException(nameof(systemUtilService));
            if (httpClientFactory == null) throw new ArgumentNullException(nameof(httpClientFactory));
            // The client is requested by this class's name, so a factory that caches named clients
            // gives every instance the same HttpClient.
            _client = httpClientFactory.GetClient(nameof(ReportingApiService));
            // The timeout is made infinite because the per-request CancellationTokenSource in
            // SendRequest applies the configured timeout; otherwise the client's default timeout
            // could end a call before the configured one does.
            if (_client != null) _client.Timeout = Timeout.InfiniteTimeSpan;
        }
    
        /// <summary>
        /// Streams the file at FilePath to the v1 metrics endpoint for the printer type. The upload
        /// is tagged with this machine's MAC address, which is empty if none could be read.
        /// </summary>
        public async Task UploadMetricsFile(UploadMetricsFileRequest request)
        {
            // The collection returned by ParseQueryString(string.Empty) URL-encodes its values in
            // ToString, giving name=value pairs joined by &.
            var queryString = HttpUtility.ParseQueryString(string.Empty);
            queryString["macAddress"] = _systemUtilService.GetMac();
            var url = $"api/v1/metrics/printers/{request.PrinterType}/metrics.zip?{queryString}";
    
            _log.Info($"Uploading file: {request.FilePath} to {url}");
    
            // The stream must stay open until SendRequest finishes, because the content reads from
            // it while sending.
            using (var fileStream = _fileService.OpenRead(request.FilePath))
            using (var fileContent = new StreamContent(fileStream))
            {
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                // EnsureSuccessStatusCode turns a non-2xx reply into an HttpRequestException,
                // which is handled below together with the server's status and body.
                try
                {
                    (await SendRequest(HttpMethod.Post, url, fileContent).ConfigureAwait(false))
                        .EnsureSuccessStatusCode();
    
                    _log.Info($"Uploaded file: {request.FilePath} to {url}");
                }
                catch (TaskCanceledException e)
                {
                    // This is raised when SendRequest's timeout token fires.
                    throw new ReportingApiException("Metrics file upload was cancelled", e);
                }
                catch (HttpRequestException e)
                {
                    // This call always throws, so the debug copy below runs only after a
                    // successful upload.
                    HandleHttpRequestException("Failed to upload file", e, $"{request.FilePath}  - " + GetStatusAndText(e));
                }
            }
    
            // The file is read again from disk here, after the upload stream has been closed.
            if (!string.IsNullOrEmpty(_config.DebugDestinationFilesPath))
                SaveUploadedFileLocally(request.FilePath, $"{request.PrinterType}-metrics");
        }
    
        /// <summary>
        /// Posts in-memory history zip bytes to the v2 per-printer history endpoint.
        /// </summary>
        public async Task UploadHistoryFile(UploadHistoryFileRequest request)
        {
            var queryString = HttpUtility.ParseQueryString(string.Empty);
            queryString["fileExtension"] = "zip";
            queryString["printerVersion"] = request.PrinterVersion;
            queryString["dataServiceVersion"] = request.DataServiceVersion;
            queryString["printerServiceVersion"] = request.PrinterServiceVersion;
            queryString["uniqueId"] = request.UniqueId;
            queryString["printerIpAddress"] = request.PrinterIpAddress;
            // Always sent explicitly, whereas fullHistory is added only when it is true.
            queryString["isBi2Enabled"] = request.IsBi2Enabled ? "true" : "false";
            if (request.IsFullHistory)
                queryString["fullHistory"] = "true";
    
            // Each path segment is escaped so that spaces or slashes cannot change the route. For
            // example, the model "X 100/B" becomes "X%20100%2FB".
            var vendor = Uri.EscapeDataString(request.PrinterVendor);
            var model = Uri.EscapeDataString(request.PrinterModel);
            var serial = Uri.EscapeDataString(request.PrinterSerial);
            var url = $"api/v2/metrics/printers/{vendor}/{model}/{serial}/history?{queryString}";
    
            var content = new ByteArrayContent(request.Data);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
    
            _log.Info($"Uploading printer({request.PrinterSerial}) history to {url}");
            try
            {
                (await SendRequest(HttpMethod.Post, url, content).ConfigureAwait(false)).EnsureSuccessStatusCode();
                _log.Info($"Uploaded printer({request.PrinterSerial}) history to {url}");
            }
            catch (TaskCanceledException e)
            {
                throw new ReportingApiException("Printer history upload was cancelled", e);
            }
            catch (HttpRequestException e)
            {
                HandleHttpRequestException("Failed to upload printer history", e, $"{request.PrinterSerial} - " + GetStatusAndText(e));
            }
    
            // The debug copy is saved from the same bytes, named "<serial>-history" plus a
            // timestamp.
            if (!string.IsNullOrEmpty(_config.DebugDestinationFilesPath))
                SaveUploadedFileLocally(request.Data, $"{request.PrinterSerial}-history");
        }
    
        /// <summary>
        /// Posts the printer list as JSON to the account's association endpoint. The response body
        /// is not read.
        /// </summary>
        public async Task AssociatePrintersWithAccount(string accountId, List<GathererPrinter> printers)
        {
            var url = $"api/v2/metrics/accounts/{accountId}/printers";
            // Each GathererPrinter's SerialNumber becomes printerSerial and its Id becomes
            // uniqueId.
            var content = new StringContent(JsonConvert.SerializeObject(new AssociatePrintersWithAccountDto
            {
                Printers = printers.ConvertAll(p => new AssociatePrintersWithAccountDto.Printer 
                {
                    PrinterSerial = p.SerialNumber,
                    Vendor = p.Vendor,
                    Model = p.Model,
                    IpAddress = p.IpAddress,
                    UniqueId = p.Id
                })
            }), Encoding.UTF8, "application/json");
            try
            {
                (await SendRequest(HttpMethod.Post, url, content).ConfigureAwait(false)).EnsureSuccessStatusCode();
            }
            catch (TaskCanceledException e)
            {
                throw new ReportingApiException("Printer association request was cancelled", e);
            }
            catch (HttpRequestException e)
            {
                // This always throws. Unlike the uploads, this method has no debug copy step.
                HandleHttpRequestException("Failed to associate printers with account", e, GetStatusAndText(e));
            }
    
        }

        /// <summary>
        /// Streams a log zip from FilePath to the per-printer logs endpoint, tagged with version
        /// values and the log watermark.
        /// </summary>
        public async Task UploadLogFilePackage(UploadLogFilePackageRequest request)
        {
            var queryString = HttpUtility.ParseQueryString(string.Empty);
            queryString["fileExtension"] = "zip";
            queryString["uniqueId"] = request.UniqueId;
            queryString["printerIpAddress"] = request.PrinterIpAddress;
            queryString["printerVersion"] = request.PrinterVersion;
            queryString["dataServiceVersion"] = request.DataServiceVersion;
            queryString["printerServiceVersion"] = request.PrinterServiceVersion;
            queryString["logWatermark"] = request.Watermark;
            queryString["isBi2Enabled"] = request.IsBi2Enabled ? "true" : "false";
            // Optional values are added only when set, so the server sees them as absent rather
            // than empty or false.
            if (request.EmbeddedHaspSerial != null)
                queryString["embeddedHaspSerial"] = request.EmbeddedHaspSerial;
            if (request.IsOnDemandUpload)
                queryString["onDemandUpload"] = "true";

            var vendor = Uri.EscapeDataString(request.PrinterVendor);
            var model = Uri.EscapeDataString(request.PrinterModel);
            var serial = Uri.EscapeDataString(request.PrinterSerial);
            var url = $"api/v2/metrics/printers/{vendor}/{model}/{serial}/logs?{queryString}";
    
            // The file stream stays open for the whole send, because the content reads from it as
            // the request goes out.
            using (var fileStream = _fileService.OpenRead(request.FilePath))
            using (var fileContent = new StreamContent(fileStream))
            {
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                _log.Info($"Uploading printer({request.PrinterSerial}) log file to {url}");
                try
                {
                    (await SendRequest(HttpMethod.Post, url, fileContent).ConfigureAwait(false)).EnsureSuccessStatusCode();
                }
                catch (TaskCanceledException e)
                {
                    throw new ReportingApiException("Printer log file upload was cancelled", e);
                }
                catch (HttpRequestException e)
                {
                    HandleHttpRequestException("Failed to upload printer log file", e,
                        $"Printer: {request.PrinterSerial} Status: {GetStatusAndText(e)}");
                }
            }
    
            // The debug copy reads the file again and names it "<serial>-logs" plus a timestamp.
            if (!string.IsNullOrEmpty(_config.DebugDestinationFilesPath))
                SaveUploadedFileLocally(request.FilePath, $"{request.PrinterSerial}-logs");
        }
    
        /// <summary>
        /// The history lookup passes no account id, so the body's accountId is serialized as null.
        /// </summary>
        public Task<Dictionary<Tuple<string, string>, string>> GetPrinterHistoryWatermarks(GetPrinterWatermarksRequest request)
        {
            return GetWatermarks("history", request);
        }
    
        /// <summary>
        /// Works like the history lookup, but uses the logs watermark endpoint and includes the
        /// account id in the body.
        /// </summary>
        public Task<Dictionary<Tuple<string, string>, string>> GetPrinterLogWatermarks(GetPrinterWatermarksRequest request, string accountId)
        {
            return GetWatermarks("logs", request, accountId);
        }
    
        /// <summary>
        /// Posts the printers to the watermark endpoint for the given type and stores each returned
        /// watermark under two keys, so callers can find it by serial or by unique id. The type
        /// value becomes one segment of the URL path.
        /// </summary>
        public async Task<Dictionary<Tuple<string, string>, string>> GetWatermarks(string type, GetPrinterWatermarksRequest request, string accountId = null)
        {
            var url = $"api/v2/metrics/printers/{type}/watermarks";
            var body = JsonConvert.SerializeObject(new GetWatermarksDto
            {
                PrinterServiceVersion = request.PrinterServiceVersion,
                DataServiceVersion = request.DataServiceVersion,
                Printers = request.Printers.ConvertAll(p => new GetWatermarksDto.Printer
                {
                    PrinterSerial = p.SerialNumber,
                    UniqueId = p.Id,
                    IpAddress = p.IpAddress,
                    Vendor = p.Vendor,
                    Model = p.Model,
                    PrinterVersion = p.PrinterVersion
                }),
                AccountId = accountId,
                IsBi2Enabled = request.IsBi2Enabled
            });
            var content = new StringContent(body, Encoding.UTF8, "application/json");
            // Logs the whole JSON body, including every printer entry, at info level.
            _log.Info($"Payload for watermarks request: {body}");
            try
            {
                var response = await SendRequest(HttpMethod.Post, url, content).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
    
                var serviceResponse = JsonConvert.DeserializeObject<List<GetPrinterWatermarksResponse>>(
                    await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                // A reply of JSON null deserializes to null and is treated as an error. An empty
                // array gives an empty dictionary.
                if (serviceResponse == null)
                    throw new ReportingApiException("Empty result from service");
                var serialToResult = new Dictionary<Tuple<string, string>, string>();
                // Example: the item {Vendor "ABC", PrinterSerial "S1", UniqueId "U1", Watermark
                // "W"} adds ("abc","S1")→"W" and ("abc","U1")→"W". Only the vendor is lowercased;
                // serial and id keep their case. If a later item repeats a key, the first
                // watermark is kept, and when serial equals unique id only one entry is added.
                foreach (var printerResult in serviceResponse)
                {
                    var vendor = printerResult.Vendor.ToLower();
                    var serialKey = Tuple.Create(vendor, printerResult.PrinterSerial);
                    var idKey = Tuple.Create(vendor, printerResult.UniqueId);
                    if (!serialToResult.ContainsKey(serialKey))
                        serialToResult.Add(serialKey, printerResult.Watermark);
                    if (!serialToResult.ContainsKey(idKey))
                        serialToResult.Add(idKey, printerResult.Watermark);
                }

                return serialToResult;
            }
            catch (TaskCanceledException e)
            {
                throw new ReportingApiException("Printer watermarks request was cancelled", e);
            }
            catch (HttpRequestException e)
            {
                HandleHttpRequestException($"Printer {type} watermarks request failed", e,
                    $"Status: {GetStatusAndText(e)}");
                // HandleHttpRequestException always throws. Because it is a void call and this
                // method must return a value, this rethrow gives the catch block an exit.
                throw;
            }
            catch (JsonException e)
            {
                // Covers a reply whose JSON does not match a list of watermark items.
                throw new ReportingApiException("Invalid response from service", e);
            }
        }
    
        /// <summary>
        /// Sends a request to the configured base URL, with the caller passing a relative path such
        /// as "api/v2/...". Non-success statuses are returned rather than thrown, so callers check
        /// them with EnsureSuccessStatusCode.
        /// </summary>
        public async Task<HttpResponseMessage> SendRequest(HttpMethod method, string url, HttpContent content = null)
        {
            var baseUrl = _config.ReportingApi.Url;
            // Makes exactly one slash join the base and the path. Without it, a base ending in
            // "root" plus "api/v1" would run together as "rootapi/v1".
            if (!baseUrl.EndsWith("/"))
                baseUrl += "/";
            // Every call carries the session id (null until SessionService.UpdateSession has run),
            // the installation id, a parent-app name chosen from the start flags with
            // IsStartedByInsight checked first, and the account id.
            var request = new HttpRequestMessage(method, baseUrl + url)
            {
                Content = content,
                Headers =
                {
                    { "x-wakeup-session-id", _sessionService.GetSessionId() },
                    { "x-installation-id", _config.InstallationId },
                    { "x-parent-app",
                        _config.IsStartedByInsight
                            ? "Insight"
                            : _config.IsStartedByPrintServer
                                ? "ZalneVik Print Server"
                                : "ZalneVik Print"
                    },
                    { "x-account-id", _config.AccountId }
                }
            };
    
            // The source is disposed only after the awaited send completes, so the token stays
            // live for the whole call. When it fires, SendAsync ends with TaskCanceledException,
            // which the callers wrap.
            using (var cancellationTokenSource = new CancellationTokenSource())
            {
                // Example: a TimeoutInMilliseconds of 30000 cancels any send, large uploads
                // included, that is still running after 30 seconds.
                cancellationTokenSource.CancelAfter(TimeSpan.FromMilliseconds(_config.ReportingApi
                    .TimeoutInMilliseconds));
    
                return await _client.SendAsync(request, cancellationTokenSource.Token).ConfigureAwait(false);
            }
        }
    
        /// <summary>
        /// Writes the bytes to DebugDestinationFilesPath as "&lt;name&gt;-&lt;Unix
        /// seconds&gt;.zip", creating the folder if needed. Errors are logged and never thrown, so
        /// a failed debug copy cannot fail an upload that already succeeded. Two saves with the
        /// same name in the same second share one path, and the later one overwrites the earlier.
        /// </summary>
        public void SaveUploadedFileLocally(byte[] sourceData, string destinationFileName)
        {
            try
            {
                var destinationPath = Path.Combine(_config.DebugDestinationFilesPath, $"{destinationFileName}-{DateTimeOffset.UtcNow.ToUnixTimeSeconds()}.zip");
                _log.Info($"DebugDestinationFilesPath: Saving file to \"{destinationPath}\"");
                // GetDirectoryName returns null for a root path, which is why null is checked
                // before Directory.Exists.
                var destinationFolder = Path.GetDirectoryName(destinationPath);
                if (destinationFolder != null && !Directory.Exists(destinationFolder))
                {
                    Directory.CreateDirectory(destinationFolder);
                }
                _fileService.WriteAllBytes(destinationPath, sourceData);
            }
            catch (Exception e)
            {
                _log.Error($"DebugDestinationFilesPath: Failed to save file: {e.Message}");
            }
        }
    
        /// <summary>
        /// Reads the whole file into memory and hands it to the byte overload. Read errors, such as
        /// a missing file, are logged here.
        /// </summary>
        public void SaveUploadedFileLocally(string sourceFilePath, string destinationFileName)
        {
            try
            {
                var sourceData = _fileService.ReadAllBytes(sourceFilePath);
                SaveUploadedFileLocally(sourceData, destinationFileName);
            }
            catch (Exception e)
            {
                _log.Error($"DebugDestinationFilesPath: Failed to save file: {e.Message}");
            }
        }
    
        /// <summary>
        /// Always throws ReportingApiException. Diagnostics are gathered only when the inner
        /// WebException reports a name resolution failure. In that case it retries resolving the
        /// API host, and only if that also fails does it add the failing probe domains, proxy
        /// details and name servers to the message.
        /// </summary>
        public void HandleHttpRequestException(string message, HttpRequestException e, string details)
        {
            if (!(e.InnerException is WebException webException) ||
                webException.Status != WebExceptionStatus.NameResolutionFailure)
            {
                throw new ReportingApiException(message, e, details);
            }

            // If the host now resolves, the builder stays empty and the message ends with "with
            // DNS problem: " and nothing after it.
            var uri = new Uri(_config.ReportingApi.Url);
            var sb = new StringBuilder();
            try
            {
                // Dns.GetHostEntry throws SocketException when the lookup fails. Other exception
                // types are not caught here and escape instead of the ReportingApiException.
                Dns.GetHostEntry(uri.Host);
            }
            catch (SocketException)
            {
                _log.Error("Reporting server could not be reached");
            
                // Despite its name, this returns the probe domains that failed to resolve, not the
                // ones that worked.
                var domainsThatCantBeResolved = CheckDnsWorks();
                if (domainsThatCantBeResolved.Any())
                {
                    sb.Append($"Following domain could not be resolved => ");
                    domainsThatCantBeResolved.ForEach((domain) => sb.Append(domain + "; "));
                }

                var proxyDetails = GetProxyDetails();
                sb.Append(proxyDetails);

                var dnsDetails = GetDnsDetails();
                sb.Append(dnsDetails);
            }
        
            throw new ReportingApiException($"{message} with DNS problem: {sb}", e, details);
        }

        /// <summary>
        /// Resolves four fixed public domains one after another, each blocking until it answers or
        /// fails, and returns those whose lookup threw SocketException. An empty list means all
        /// four resolved.
        /// </summary>
        public List<string> CheckDnsWorks()
        {
            return new List<string> {"zalnevik.com", "amazon.co.uk", "apache.org", "yahoo.com"}
                .Where((domain) =>
                {
                    try
                    {
                        Dns.GetHostEntry(domain);
                        return false;
                    }
                    catch (SocketException)
                    {
                        return true;
                    }
                }).ToList();
        }

        /// <summary>
        /// Asks the system default proxy, read through WebClient, which proxy it would use for a
        /// fixed probe address. GetProxy returns the address itself when no proxy applies, and that
        /// case is reported as no config.
        /// </summary>
        public string GetProxyDetails()
        {
            var sb = new StringBuilder("Proxy details => ");
            using (var webClient = new WebClient())
            {
                var proxy = webClient.Proxy;
                var address = new Uri("http://www.google.com");
                var setupProxy = proxy.GetProxy(address);
                if (setupProxy.AbsoluteUri == address.AbsoluteUri)
                {
                    sb.Append($"no config found; ");
                }
                else
                {
                    sb.Append($"server: {setupProxy.AbsoluteUri}; ");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Lists the IPv4 name servers of interfaces that are up, in the form "DNS details =&gt; "
        /// followed by one "Name server: &lt;ip&gt;; " per address. A server shared by several
        /// interfaces appears once for each of them.
        /// </summary>
        public string GetDnsDetails()
        {
            var activeInterfaces = NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => i.OperationalStatus == OperationalStatus.Up);

            var sb = new StringBuilder("DNS details => ");
            activeInterfaces.ToList().ForEach(i =>
            {
                var dns = i.GetIPProperties();
                // Interfaces reporting neither DNS flag add nothing.
                if (!dns.IsDnsEnabled && !dns.IsDynamicDnsEnabled)
                    return;
                dns.DnsAddresses.ToList().ForEach(address =>
                {
                    // Loopback name servers and non-IPv4 addresses are left out.
                    if (IPAddress.IsLoopback(address))
                        return;
                    if (address.AddressFamily != AddressFamily.InterNetwork)
                        return;
                    sb.Append($"Name server: {address}; ");
                });
            });


            return sb.ToString();
        }

        /// <summary>
        /// Builds "(code - Name : body" from the WebException's response, for example "(404 -
        /// NotFound : not found". It returns an empty string when the inner exception is not a
        /// WebException or has no response stream.
        /// </summary>
        public string GetStatusAndText(HttpRequestException exception) 
        {
            if (!(exception.InnerException is WebException requestException))
            {
                return String.Empty;
            }

            var statusText = "";
            var stream = requestException.Response?.GetResponseStream();
            if (stream == null) return statusText;
            using (var sr = new StreamReader(stream))
            {
                var text = sr.ReadToEnd();
                // The status code is read by casting the response to HttpWebResponse, so any other
                // WebResponse type would throw InvalidCastException.
                var code = ((HttpWebResponse)requestException.Response).StatusCode;
                return $"({(int)code} - {code} : {text}";
            }
        }
    }
}
