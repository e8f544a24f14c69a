using System;
using System.IO;
using System.Threading.Tasks;
using RestSharp;
using X3DAPIv3.Client;
using X3DAPIv3.Model;

namespace X3DAPIv3.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class DefaultApi
    {
        public DefaultApi(Configuration configuration = null)
        {
            Configuration = configuration ?? Configuration.Default;
            ExceptionFactory = Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        public Configuration Configuration { get; set; }

        /// <summary>
        /// Gets or sets the exception factory.
        /// </summary>
        public ExceptionFactory ExceptionFactory { get; set; }

        /// <summary>
        /// Submits a print job and initiates the printing process; the job goes as
        /// multipart/form-data: the file part "jobfile", streamed from the given stream, and the
        /// field "jobName".
        /// </summary>
        /// <exception cref="X3DAPIv3.Client.ApiException">Thrown when fails to make API call</exception>
        public Task<JobResponsePBF> JobPostAsync(Stream jobfile, string jobName)
        {
            if (jobfile == null)
                throw new ApiException(400, "Missing required parameter 'jobfile' when calling DefaultApi->JobPost");
            if (jobName == null)
                throw new ApiException(400, "Missing required parameter 'jobName' when calling DefaultApi->JobPost");
            var request = Configuration.ApiClient.PrepareRequest("/job", Method.POST);
            request.AddFile("jobfile", stream => jobfile.CopyTo(stream), jobName, jobfile.Length, "application/octet-stream");
            request.AddParameter("jobName", jobName);
            return Call<JobResponsePBF>("JobPost", request);
        }

        /// <summary>
        /// Request the jobs finished since the watermark (all of them for none or 0).
        /// </summary>
        /// <exception cref="X3DAPIv3.Client.ApiException">Thrown when fails to make API call</exception>
        public Task<PrintJobResponsePBF> JobsGetAsync(string watermark = null) =>
            Call<PrintJobResponsePBF>("JobsGet", Configuration.ApiClient.PrepareRequest("/jobs", Method.GET, Tuple.Create("watermark", watermark)));

        /// <summary>
        /// Packages and sends the log files changed since the watermark in a zip archive
        /// </summary>
        /// <exception cref="X3DAPIv3.Client.ApiException">Thrown when fails to make API call</exception>
        public Task<Stream> LogFilesGetAsync(string watermark = null, string requestType = null) =>
            Call<Stream>("LogFilesGet", Configuration.ApiClient.PrepareRequest("/logFiles", Method.GET, Tuple.Create("watermark", watermark), Tuple.Create("requestType", requestType)));

        /// <summary>
        /// Returns all printer profile information
        /// </summary>
        /// <exception cref="X3DAPIv3.Client.ApiException">Thrown when fails to make API call</exception>
        public Task<PrinterProfilePBF> ProfileGetAsync() =>
            Call<PrinterProfilePBF>("ProfileGet", Configuration.ApiClient.PrepareRequest("/profile", Method.GET));

        /// <summary>
        /// Returns all operating information about the printer
        /// </summary>
        /// <exception cref="X3DAPIv3.Client.ApiException">Thrown when fails to make API call</exception>
        public Task<PrinterStatusPBF> StatusGetAsync() =>
            Call<PrinterStatusPBF>("StatusGet", Configuration.ApiClient.PrepareRequest("/status", Method.GET));

        /// <summary>
        /// Packages and sends all support logs contained on the printer in a zip archive
        /// </summary>
        /// <exception cref="X3DAPIv3.Client.ApiException">Thrown when fails to make API call</exception>
        public Task<Stream> SupportLogsGetAsync() =>
            Call<Stream>("SupportLogsGet", Configuration.ApiClient.PrepareRequest("/supportLogs", Method.GET));

        private async Task<T> Call<T>(string methodName, IRestRequest request)
        {
            var response = await Configuration.ApiClient.CallApiAsync(request);
            var exception = ExceptionFactory?.Invoke(methodName, response);
            if (exception != null) throw exception;
            return (T)Configuration.ApiClient.Deserialize(response, typeof(T));
        }
    }
}
