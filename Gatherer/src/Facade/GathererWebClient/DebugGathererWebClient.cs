/*
 * Wraps another IGathererWebClient and keeps a local copy of each file stream and byte upload
 * under a root directory, in a subfolder built from the URL's path, before forwarding the call
 * unchanged. Streamed files keep their own file name, while byte uploads are always written as
 * history.zip. String requests are forwarded with no local copy. The local write runs first, so if
 * it throws, the wrapped client is not called.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using log4net;

namespace Gatherer.Facade.GathererWebClient {
    public class DebugGathererWebClient : IGathererWebClient {
        private readonly IGathererWebClient _gathererWebClient;
        private readonly ILog _logger;
        private readonly string _rootDirectoryPath;

        /// <summary>
        /// A null webClient, or a null or empty directoryPath, throws ArgumentNullException; a null
        /// logger falls back to a log4net logger for this type.
        /// </summary>
        public DebugGathererWebClient(IGathererWebClient webClient, string directoryPath, ILog logger = null) {
            if (webClient == null) {
                throw new ArgumentNullException(nameof(webClient));
            }
            _gathererWebClient = webClient;
            if (string.IsNullOrEmpty(directoryPath)) {
                throw new ArgumentNullException("directoryPath");
            }
            _rootDirectoryPath = directoryPath;
            _logger = logger ?? LogManager.GetLogger(typeof (DebugGathererWebClient));
        }

        public void StreamFile(string filePath, string fileUploadUrl, string method) {
            _logger.Info($"StreamFile(\"{filePath}\", \"{fileUploadUrl}\", \"{method}\")");
            StreamFileInternal(filePath, fileUploadUrl);
            _gathererWebClient.StreamFile(filePath, fileUploadUrl, method);
        }

        public void StreamFile(string filePath, string fileUploadUrl, NameValueCollection queryParams, string method) {
            // The combined URL is built only for the log line, with values not URL-encoded; for
            // keys a=1 and b=2 it ends in "?a=1&b=2". The wrapped client still receives the URL
            // and the collection separately.
            var urlWithParams = fileUploadUrl + "?" +
                                string.Join("&", queryParams.AllKeys.Select(key => key + "=" + queryParams[key]));
            _logger.Info($"StreamFile(\"{filePath}\", \"{urlWithParams}\", \"{method}\")");
            // The local copy path comes from the URL alone, so calls that differ only in query
            // parameters write to the same local file.
            StreamFileInternal(filePath, fileUploadUrl);
            _gathererWebClient.StreamFile(filePath, fileUploadUrl, queryParams, method);
        }

        public byte[] Request(byte[] data, string historyUploadUrl, NameValueCollection queryParams, string method, string contentType = "application/octet-stream") {
            // A URL whose path is "/api/history/" has its slashes trimmed to "api/history", so the
            // copy goes under the root in api/history.
            var uploadPath = new Uri(historyUploadUrl).LocalPath.Trim('/');
            var uploadDirectory = Path.Combine(this._rootDirectoryPath, uploadPath);

            var directoryInfo = Path.GetFullPath(uploadDirectory);
            // CreateDirectory also creates any missing parent folders of the target.
            if (!Directory.Exists(directoryInfo)) {
                Directory.CreateDirectory(directoryInfo);
            }

            string filePath = Path.Combine(directoryInfo, "history.zip");

            // FileMode.Create truncates an existing history.zip, so each byte upload to the same
            // URL path replaces the previous local copy.
            var fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
            fs.Write(data, 0, data.Length);
            fs.Close();

            return _gathererWebClient.Request(data, historyUploadUrl, queryParams, method, contentType);
        }

        public string Request(string data, string historyUploadUrl, NameValueCollection queryParams, string method, string contentType = "application/json") {
            return _gathererWebClient.Request(data, historyUploadUrl, queryParams, method, contentType);
        }

        private void StreamFileInternal(string filePath, string fileUploadUrl) {
            var fileName = Path.GetFileName(filePath);
            var uploadPath = new Uri(fileUploadUrl).LocalPath.Trim('/');
            var uploadDirectory = Path.Combine(_rootDirectoryPath, uploadPath);

            var targetDirectoryPath = Path.GetFullPath(uploadDirectory);
            if (!Directory.Exists(targetDirectoryPath)) {
                Directory.CreateDirectory(targetDirectoryPath);
            }

            // For example, a source file job.log streamed to a URL with path /upload/logs is
            // copied to upload/logs/job.log under the root directory.
            var targetFilePath = Path.Combine(targetDirectoryPath, fileName);
            _logger.Info($"Call to StreamFile overridden. Saving file locally to \"{targetFilePath}\".");
            // A file saved earlier under the same name and URL path is overwritten.
            File.Copy(filePath, targetFilePath, true);
        }
    }
}
