/*
 * Sends uploads over HTTP with System.Net.WebClient, creating a new client for each call. Each
 * request carries four custom headers. The session id is read from Util.Session at call time. The
 * installation id and parent app name are fixed at construction, and the account id is read from
 * configuration. Request overloads send a whole byte array or string and return the response body.
 * StreamFile opens a write stream to the URL and copies the file from disk into it.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using GathererRefactor.Configuration;

namespace Gatherer.Facade.GathererWebClient {
    public class DefaultGathererWebClient : IGathererWebClient {
        private const string WAKEUP_SESSION_ID_HEADER_NAME = "x-wakeup-session-id";
        private const string INSTALLATION_ID_HEADER_NAME = "x-installation-id";
        private const string PARENT_APP_TYPE_HEADER_NAME = "x-parent-app";
        private const string ACCOUNT_ID_HEADER_NAME = "x-account-id";
        private readonly IConfig _config;
        private readonly string _installationId;
        private readonly string _parentAppName;

        /// <summary>
        /// Installation id and parent app name stay fixed for the client's lifetime, while config
        /// is read on every request, so a changed AccountId is picked up by the next call.
        /// </summary>
        public DefaultGathererWebClient(string installationId, string parentAppName, IConfig config) {
            _installationId = installationId;
            _parentAppName = parentAppName;
            _config = config;
        }

        public byte[] Request(byte[] data, string url, NameValueCollection queryParams, string method, string contentType) {
            using (var client = new WebClient()) {
                // WebClient appends these name/value pairs to the URL when it sends the request.
                client.QueryString = queryParams;
                client.Headers.Add("Content-Type", contentType);
                client.Headers.Add(WAKEUP_SESSION_ID_HEADER_NAME, Util.Session.GetSessionId());
                client.Headers.Add(INSTALLATION_ID_HEADER_NAME, _installationId);
                client.Headers.Add(PARENT_APP_TYPE_HEADER_NAME, _parentAppName);
                client.Headers.Add(ACCOUNT_ID_HEADER_NAME, _config.AccountId);
                

                // UploadData sends the bytes with the given HTTP method and returns the response
                // body; an error status surfaces as a WebException.
                return client.UploadData(new Uri(url), method, data);
            }
        }

        public string Request(string data, string url, NameValueCollection queryParams, string method, string contentType) {
            using (var client = new WebClient()) {
                client.QueryString = queryParams;
                client.Headers.Add("Content-Type", contentType);
                client.Headers.Add(WAKEUP_SESSION_ID_HEADER_NAME, Util.Session.GetSessionId());
                client.Headers.Add(INSTALLATION_ID_HEADER_NAME, _installationId);
                client.Headers.Add(PARENT_APP_TYPE_HEADER_NAME, _parentAppName);
                client.Headers.Add(ACCOUNT_ID_HEADER_NAME, _config.AccountId);

                // WebClient encodes the string using its Encoding property, which is set to
                // UTF-8 here.
                client.Encoding = System.Text.Encoding.UTF8;
                return client.UploadString(new Uri(url), method, data);
            }
        }

        public void StreamFile(string filePath, string fileUploadUrl, string method) {
            // Passes null query parameters, which CreateStream then leaves unset.
            this.StreamFile(filePath, fileUploadUrl, null, method);
        }

        public void StreamFile(string filePath, string fileUploadUrl, NameValueCollection queryParams, string method) {
            // The file is opened before the target stream, so a missing file throws before any
            // connection is made. The nested usings close the target stream first, which completes
            // the upload.
            using (Stream fileStream = File.OpenRead(filePath))
            using (Stream targetStream = CreateStream(fileUploadUrl, queryParams, method)) {
                fileStream.CopyTo(targetStream);
            }
        }

        private Stream CreateStream(string uploadUrl, NameValueCollection queryParams, string method) {
            // The stream returned by OpenWrite outlives this method; StreamFile owns it and closes
            // it after copying.
            using (var client = new WebClient()) {
                client.Headers.Add("Content-Type", "application/octet-stream");
                client.Headers.Add(WAKEUP_SESSION_ID_HEADER_NAME, Util.Session.GetSessionId());
                client.Headers.Add(INSTALLATION_ID_HEADER_NAME, _installationId);
                client.Headers.Add(PARENT_APP_TYPE_HEADER_NAME, _parentAppName);
                client.Headers.Add(ACCOUNT_ID_HEADER_NAME, _config.AccountId);

                // Unlike the Request methods, the query string is assigned only when a collection
                // is given.
                if (queryParams!=null) {
                    client.QueryString = queryParams;
                }

                return client.OpenWrite(new Uri(uploadUrl), method);
            }
        }
    }
}
