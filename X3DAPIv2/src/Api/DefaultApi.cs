/*
 * Calls a printer's REST endpoints, each in a synchronous and an asynchronous pair, where the
 * plain method returns only the Data of its WithHttpInfo twin. Requests are built with
 * Configuration.ApiClient.PrepareRequest and sent with CallApi or CallApiAsync. Every response
 * then passes through Read, which lets ExceptionFactory turn it into an exception before the body
 * is deserialized. The sync and async forms share the same request builders and pass the same
 * method names to the factory, so both report errors alike.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RestSharp;
using X3DAPIv2.Client;
using X3DAPIv2.Model;

namespace X3DAPIv2.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class DefaultApi : IDefaultApi
    {
        /// <summary>
        /// With no configuration given, the shared Configuration.Default is used. The exception
        /// factory is taken once here, so assigning a new Configuration later keeps the old factory
        /// unless ExceptionFactory is set too.
        /// </summary>
        public DefaultApi(Configuration configuration = null)
        {
            Configuration = configuration ?? Configuration.Default;
            ExceptionFactory = Configuration.DefaultExceptionFactory;
        }

        public Configuration Configuration { get; set; }

        /// <summary>
        /// Setting this to null turns off error checks in Read, so any status code is deserialized.
        /// </summary>
        public ExceptionFactory ExceptionFactory { get; set; }

        public string GetBasePath()
        {
            return Configuration.BasePath;
        }

        #region Synchronous Operations
        /// <summary>
        /// Status code and headers are dropped and only the deserialized body is returned.
        /// </summary>
        public JobResponsePBF JobPost(Stream jobfile, string jobName) => JobPostWithHttpInfo(jobfile, jobName).Data;

        public ApiResponse<JobResponsePBF> JobPostWithHttpInfo(Stream jobfile, string jobName) =>
            Read<JobResponsePBF>("JobPost", Configuration.ApiClient.CallApi(JobPostRequest(jobfile, jobName)));

        public PrintJobResponsePBF JobsGet(string watermark = null) => JobsGetWithHttpInfo(watermark).Data;

        public ApiResponse<PrintJobResponsePBF> JobsGetWithHttpInfo(string watermark = null) =>
            Read<PrintJobResponsePBF>("JobsGet", Configuration.ApiClient.CallApi(JobsRequest(watermark)));

        /// <summary>
        /// The log content comes back as a Stream, produced by ApiClient.Deserialize with
        /// typeof(Stream).
        /// </summary>
        public Stream LogFilesGet(string watermark = null, string requestType = null) => LogFilesGetWithHttpInfo(watermark, requestType).Data;

        public ApiResponse<Stream> LogFilesGetWithHttpInfo(string watermark = null, string requestType = null) =>
            Read<Stream>("LogFilesGet", Configuration.ApiClient.CallApi(LogFilesRequest(watermark, requestType)));

        public PrinterProfilePBF ProfileGet() => ProfileGetWithHttpInfo().Data;

        /// <summary>
        /// Profile, status and support logs take no parameters, so their requests are built inline
        /// from just a path and GET.
        /// </summary>
        public ApiResponse<PrinterProfilePBF> ProfileGetWithHttpInfo() =>
            Read<PrinterProfilePBF>("ProfileGet", Configuration.ApiClient.CallApi(Configuration.ApiClient.PrepareRequest("/profile", Method.GET)));

        public PrinterStatusPBF StatusGet() => StatusGetWithHttpInfo().Data;

        public ApiResponse<PrinterStatusPBF> StatusGetWithHttpInfo() =>
            Read<PrinterStatusPBF>("StatusGet", Configuration.ApiClient.CallApi(Configuration.ApiClient.PrepareRequest("/status", Method.GET)));

        public Stream SupportLogsGet() => SupportLogsGetWithHttpInfo().Data;

        public ApiResponse<Stream> SupportLogsGetWithHttpInfo() =>
            Read<Stream>("SupportLogsGet", Configuration.ApiClient.CallApi(Configuration.ApiClient.PrepareRequest("/supportLogs", Method.GET)));
        #endregion Synchronous Operations

        #region Asynchronous Operations
        public async Task<JobResponsePBF> JobPostAsync(Stream jobfile, string jobName) => (await JobPostAsyncWithHttpInfo(jobfile, jobName)).Data;

        /// <summary>
        /// Only the send is awaited. Read then runs exactly as on the synchronous path, with the
        /// same method name passed to the factory.
        /// </summary>
        public async Task<ApiResponse<JobResponsePBF>> JobPostAsyncWithHttpInfo(Stream jobfile, string jobName) =>
            Read<JobResponsePBF>("JobPost", await Configuration.ApiClient.CallApiAsync(JobPostRequest(jobfile, jobName)));

        public async Task<PrintJobResponsePBF> JobsGetAsync(string watermark = null) => (await JobsGetAsyncWithHttpInfo(watermark)).Data;

        public async Task<ApiResponse<PrintJobResponsePBF>> JobsGetAsyncWithHttpInfo(string watermark = null) =>
            Read<PrintJobResponsePBF>("JobsGet", await Configuration.ApiClient.CallApiAsync(JobsRequest(watermark)));

        public async Task<Stream> LogFilesGetAsync(string watermark = null, string requestType = null) => (await LogFilesGetAsyncWithHttpInfo(watermark, requestType)).Data;

        public async Task<ApiResponse<Stream>> LogFilesGetAsyncWithHttpInfo(string watermark = null, string requestType = null) =>
            Read<Stream>("LogFilesGet", await Configuration.ApiClient.CallApiAsync(LogFilesRequest(watermark, requestType)));

        public async Task<PrinterProfilePBF> ProfileGetAsync() => (await ProfileGetAsyncWithHttpInfo()).Data;

        public async Task<ApiResponse<PrinterProfilePBF>> ProfileGetAsyncWithHttpInfo() =>
            Read<PrinterProfilePBF>("ProfileGet", await Configuration.ApiClient.CallApiAsync(Configuration.ApiClient.PrepareRequest("/profile", Method.GET)));

        public async Task<PrinterStatusPBF> StatusGetAsync() => (await StatusGetAsyncWithHttpInfo()).Data;

        public async Task<ApiResponse<PrinterStatusPBF>> StatusGetAsyncWithHttpInfo() =>
            Read<PrinterStatusPBF>("StatusGet", await Configuration.ApiClient.CallApiAsync(Configuration.ApiClient.PrepareRequest("/status", Method.GET)));

        public async Task<Stream> SupportLogsGetAsync() => (await SupportLogsGetAsyncWithHttpInfo()).Data;

        public async Task<ApiResponse<Stream>> SupportLogsGetAsyncWithHttpInfo() =>
            Read<Stream>("SupportLogsGet", await Configuration.ApiClient.CallApiAsync(Configuration.ApiClient.PrepareRequest("/supportLogs", Method.GET)));
        #endregion Asynchronous Operations

        /// <summary>
        /// The job goes as multipart/form-data: the file part "jobfile", streamed from the given
        /// stream, and the field "jobName".
        /// </summary>
        private IRestRequest JobPostRequest(Stream jobfile, string jobName)
        {
            // Both checks throw ApiException with code 400 before any request is built, so nothing
            // reaches the server.
            if (jobfile == null)
                throw new ApiException(400, "Missing required parameter 'jobfile' when calling DefaultApi->JobPost");
            if (jobName == null)
                throw new ApiException(400, "Missing required parameter 'jobName' when calling DefaultApi->JobPost");
            var request = Configuration.ApiClient.PrepareRequest("/job", Method.POST);
            // The copy from jobfile runs only when the request body is written, from the stream's
            // current position. The stream must therefore stay open until the call ends, and
            // reading Length needs a seekable stream.
            request.AddFile("jobfile", stream => jobfile.CopyTo(stream), jobName, jobfile.Length, "application/octet-stream");
            // jobName is sent twice: once as the file part's file name and once as this form
            // field.
            request.AddParameter("jobName", jobName);
            return request;
        }

        /// <summary>
        /// The watermark goes to PrepareRequest as a name/value pair, which also carries a null
        /// value when none is given.
        /// </summary>
        private IRestRequest JobsRequest(string watermark) =>
            Configuration.ApiClient.PrepareRequest("/jobs", Method.GET, Tuple.Create("watermark", watermark));

        private IRestRequest LogFilesRequest(string watermark, string requestType) =>
            Configuration.ApiClient.PrepareRequest("/logFiles", Method.GET, Tuple.Create("watermark", watermark), Tuple.Create("requestType", requestType));

        private ApiResponse<T> Read<T>(string methodName, IRestResponse response)
        {
            // A null factory, or a null result from it, lets the response through to
            // deserialization.
            var exception = ExceptionFactory?.Invoke(methodName, response);
            if (exception != null) throw exception;
            // Headers with the same name are grouped and only the first value is kept, so two
            // Set-Cookie headers give one entry; a null header value stays null.
            return new ApiResponse<T>((int)response.StatusCode,
                response.Headers.GroupBy(h => h.Name).ToDictionary(g => g.Key, g => g.First().Value?.ToString()),
                (T)Configuration.ApiClient.Deserialize(response, typeof(T)));
        }
    }
}
