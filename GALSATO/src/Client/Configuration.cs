using System;
using System.IO;
using RestSharp;

namespace GALSATO.Client
{
    /// <summary>
    /// Represents a set of configuration settings: where the printer is, how long a call may take
    /// and where downloaded files are written.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Default timeout of a call, in milliseconds.
        /// </summary>
        public const int DefaultTimeout = 100000;

        /// <summary>
        /// Gets or sets the default configuration.
        /// </summary>
        public static Configuration Default { get; set; } = new Configuration();

        /// <summary>
        /// Turns a failed response into an <see cref="ApiException"/>: an HTTP error status, or no
        /// answer at all (status 0).
        /// </summary>
        public static readonly ExceptionFactory DefaultExceptionFactory = (methodName, response) =>
        {
            var status = (int)response.StatusCode;
            if (status >= 400)
            {
                return new ApiException(status, string.Format("Error calling {0}: {1}", methodName, response.Content), response.Content);
            }
            if (status == 0)
            {
                return new ApiException(status, string.Format("Error calling {0}: {1}", methodName, response.ErrorMessage), response.ErrorMessage);
            }
            return null;
        };

        private string _basePath;

        public Configuration()
        {
            ApiClient = new ApiClient(this);
            BasePath = "http://localhost";
            Timeout = DefaultTimeout;
            TempFolderPath = Path.GetTempPath();
        }

        /// <summary>
        /// Gets or sets the API client; its RestClient makes the calls.
        /// </summary>
        public ApiClient ApiClient { get; set; }

        /// <summary>
        /// Gets or sets the base path of the API, e.g. http://192.168.0.10.
        /// </summary>
        public string BasePath
        {
            get { return _basePath; }
            set
            {
                _basePath = value;
                ApiClient.RestClient.BaseUrl = new Uri(value);
            }
        }

        /// <summary>
        /// Gets or sets the timeout of a call, in milliseconds.
        /// </summary>
        public int Timeout
        {
            get { return ApiClient.RestClient.Timeout; }
            set { ApiClient.RestClient.Timeout = value; }
        }

        /// <summary>
        /// Gets or sets the folder where downloaded files are written.
        /// </summary>
        public string TempFolderPath { get; set; }
    }
}
