using Newtonsoft.Json;
using NeoApiHelper.API1;
using NeoApiHelper.Tools;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace NeoApiHelper.NeoClient_Api1
{
    /// <summary>
    /// This API client provides methods that allow access to the operational
    /// information about a Neo printer. The client uses a set of RESTful
    /// services that is served by a Neo printer (as it is being run from within
    /// the Neo application).
    /// </summary>
    /// <remarks>
    /// The API has been design to respond to client requests via HTTP routes.
    /// The core API is based on GET requests that provide information about the
    /// printer. The default response method returns JSON, but some routes
    /// provide alternative response types.
    /// </remarks>
    public class NeoClient_Api1
    {
        //
        // Constants
        //
        public const string SupportedApiVersion = "1.1.5";

        //
        // Events
        //
        public event EventHandler<NeoClientExceptionEventArgs> OnClientCallException;

        //
        // Data
        //
        private static readonly HttpClient _client = new HttpClient();

        /// <summary>
        /// Set once by the constructor and never changed, so each instance always targets the
        /// printer root it was built with, even though the HttpClient below is shared.
        /// </summary>
        private string _clientUri = null;

        //
        // Constructor
        //

        /// <summary>
        /// The client requires a URL to the proper network port on a Neo printer
        /// (for example: http://localhost:47620/).
        /// </summary>
        /// <param name="urlRoot">URL to a Neo printer</param>
        public NeoClient_Api1(string urlRoot)
        {
            // Rejecting null or empty here means _clientUri is never null afterwards, which
            // HasUrlRoot depends on when it compares against it.
            if (String.IsNullOrEmpty(urlRoot)) throw new ArgumentException("Cannot be null or empty", "urlRoot");

            _clientUri = GetClientUri(urlRoot);
            // The HttpClient is static, so this resets the Accept header shared by every instance;
            // each new client clears and re-adds the same JSON media type.
            PrepareClient();
        }

        //
        // Private Methods - General
        //

        private void PrepareClient()
        {
            // Clearing first keeps repeated construction from piling up duplicate Accept entries
            // on the shared client.
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// HasUrlRoot builds its comparison string through this same method, so both sides are
        /// formatted identically.
        /// </summary>
        private string GetClientUri(string urlRoot)
        {
            // Concatenate the URL to the Neo with the remainder of the URL for the API
            return String.Format("{0}{1}", urlRoot, NeoApi_V1_Link.ApiRoot_V1);
        }

        /// <summary>
        /// Determines whether the client is currently configured for the
        /// specified Neo.
        /// </summary>
        /// <param name="urlRoot">URL to the Neo</param>
        /// <returns>True if the client is configured for the specified Neo, otherwise false</returns>
        public bool HasUrlRoot(string urlRoot)
        {
            // Stays false for null or empty input, so such a root never matches a configured
            // client.
            bool foundMatch = false;

            if (!String.IsNullOrEmpty(urlRoot))
            {
                string searchUri = GetClientUri(urlRoot);
                if (_clientUri.IsSameNoCase(searchUri))
                {
                    foundMatch = true;
                }
            }

            return foundMatch;
        }

        //
        // Private Methods - API
        //

        private string MakeUri(string item)
        {
            // A slash is always inserted, so "status" becomes ".../NeoRestApi/V1/status"; items
            // must not begin with a slash.
            return String.Format("{0}/{1}", _clientUri, item);
        }

        /// <summary>
        /// Arguments are formatted with the current culture before joining, for example
        /// "jobList/{0}" with 25 gives ".../NeoRestApi/V1/jobList/25".
        /// </summary>
        private string MakeUri(string format, params object[] args)
        {
            return MakeUri(String.Format(format, args));
        }
        
        /// <summary>
        /// The body is read whatever the status code, so callers can parse the server's error body
        /// on a failed request.
        /// </summary>
        private static async Task<NetClient_Response> GetResponseText(string uri)
        {
            NetClient_Response response = null;
            // Disposing the response message once the body is read releases the connection back to
            // the shared client.
            using (HttpResponseMessage messageResult = await _client.GetAsync(uri).ConfigureAwait(false))
            {
                // A NetClient_Response is produced only after the body has been read completely.
                string resultText = await messageResult.Content.ReadAsStringAsync();
                response = new NetClient_Response(messageResult.StatusCode, resultText);
            }
            return response;
        }

        /// <summary>
        /// This method always throws, either a plain Exception carrying page text or the original
        /// JSON exception, so the caller's catch passes it on to the event.
        /// </summary>
        private void HandleJsonParserException(string resultText,
            JsonReaderException jsonException)
        {
            bool isHandled = false;
            string message = String.Empty;

            // Check for an XML document that the Neo map service sometimes serves up instead of JSON content
            try
            {
                XmlDocument xdoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities named in the
                // returned page.
                xdoc.XmlResolver = null;
                xdoc.LoadXml(resultText);

                // Look for the HTML body
                XmlNodeList body = xdoc.DocumentElement.GetElementsByTagName("body");
                // GetElementsByTagName returns an empty list rather than null when nothing
                // matches, so body[0] can then be null; the NullReferenceException from that is
                // swallowed below and the JSON exception is rethrown.
                if (body != null)
                {
                    StringBuilder messageBuilder = new StringBuilder();

                    messageBuilder.Append("HTML message:");
                    // The walk stops descending once the message reaches 80 characters, which
                    // keeps long pages from producing a huge message.
                    AppendParagraphText(messageBuilder, body[0].ChildNodes, 80);

                    message = messageBuilder.ToString();
                    isHandled = true;
                }
            }
            catch
            {
                // Just ignore most exceptions from this confirmation method
            }

            // Throwing is done outside the try block so the catch-all above cannot swallow the
            // exception being raised.
            if (isHandled)
            {
                throw new Exception(message);
            }
            else
            {
                // Rethrowing with "throw jsonException" resets its stack trace to this line.
                throw jsonException;
            }
        }

        /// <summary>
        /// The length limit is checked only on entry to each level, so one long text node or the
        /// siblings after it can still push the message past abortLength.
        /// </summary>
        private void AppendParagraphText(StringBuilder messageBuilder, XmlNodeList nodes, int abortLength)
        {
            if (nodes != null && messageBuilder.Length < abortLength)
            {
                // Only text nodes and element children are used, so comments and CDATA sections
                // inside the body add nothing.
                foreach (object child in nodes)
                {
                    XmlText textChild = child as XmlText;
                    if (textChild != null)
                    {
                        messageBuilder.Append(" ");
                        messageBuilder.Append(textChild.InnerText);
                    }
                    else
                    {
                        XmlElement elementChild = child as XmlElement;
                        if (elementChild != null)
                        {
                            if (elementChild.HasChildNodes)
                            {
                                AppendParagraphText(messageBuilder, elementChild.ChildNodes, abortLength);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns general information about the Neo printer
        /// </summary>
        /// <returns>General information about the Neo printer</returns>
        public Api1_T_NeoInfo GetNeoInformation()
        {
            // Stays null on any failure, and failures reach callers only through
            // OnClientCallException, so check for null on return.
            Api1_T_NeoInfo output = null;

            string uri = MakeUri("neo");
            try
            {
                // Task.Run starts the async call on a pool thread, so the synchronous Wait does
                // not deadlock on a caller's synchronization context.
                var responseText = Task.Run(() => GetResponseText(uri));
                // A faulted request throws an AggregateException here, which is what the event
                // handler then receives.
                responseText.Wait();

                // After Wait returns without throwing, the task has run to completion, so this
                // check always passes in practice.
                if (responseText.Status == TaskStatus.RanToCompletion)
                {
                    try
                    {
                        if (responseText.Result.IsSuccess)
                        {
                            output = JsonConvert.DeserializeObject<Api1_T_NeoInfo>(responseText.Result.Text);
                        }
                        else
                        {
                            // A non-success status is expected to carry an Api1_Result body; when
                            // that body is not JSON, the reader exception goes to
                            // HandleJsonParserException.
                            Api1_Result serverError = JsonConvert.DeserializeObject<Api1_Result>(responseText.Result.Text);
                            // A JSON null body makes serverError null, and the
                            // NullReferenceException raised here is then reported instead.
                            throw new NeoClientException(serverError.Reason);
                        }
                    }
                    catch (JsonReaderException jsonException)
                    {
                        HandleJsonParserException(responseText.Result.Text, jsonException);
                    }
                }
            }
            catch (Exception exception)
            {
                // With no subscribers the failure is silently dropped, and the method just returns
                // null.
                OnClientCallException?.Invoke(this, new NeoClientExceptionEventArgs(uri, exception));
            }

            return output;
        }

        /// <summary>
        /// Returns status information about the Neo printer
        /// </summary>
        /// <returns>Status information about the Neo printer</returns>
        public Api1_T_NeoStatus GetNeoStatus()
        {
            Api1_T_NeoStatus output = null;

            string uri = MakeUri("status");
            try
            {
                var responseText = Task.Run(() => GetResponseText(uri));
                responseText.Wait();

                if (responseText.Status == TaskStatus.RanToCompletion)
                {
                    try
                    {
                        if (responseText.Result.IsSuccess)
                        {
                            output = JsonConvert.DeserializeObject<Api1_T_NeoStatus>(responseText.Result.Text);
                        }
                        else
                        {
                            Api1_Result serverError = JsonConvert.DeserializeObject<Api1_Result>(responseText.Result.Text);
                            throw new NeoClientException(serverError.Reason);
                        }
                    }
                    catch (JsonReaderException jsonException)
                    {
                        HandleJsonParserException(responseText.Result.Text, jsonException);
                    }
                }
            }
            catch (Exception exception)
            {
                OnClientCallException?.Invoke(this, new NeoClientExceptionEventArgs(uri, exception));
            }

            return output;
        }

        /// <summary>
        /// Returns the current or most recent job the Neo has processed (*** JobId may be 0 ***)
        /// </summary>
        /// <returns>The current or most recent job the Neo has processed (note that the JobId may be 0)</returns>
        public Api1_T_BuildStatus GetCurrentJob()
        {
            Api1_T_BuildStatus output = null;

            string uri = MakeUri("currentJob");
            try
            {
                var responseText = Task.Run(() => GetResponseText(uri));
                responseText.Wait();

                if (responseText.Status == TaskStatus.RanToCompletion)
                {
                    try
                    {
                        if (responseText.Result.IsSuccess)
                        {
                            output = JsonConvert.DeserializeObject<Api1_T_BuildStatus>(responseText.Result.Text);
                        }
                        else
                        {
                            Api1_Result serverError = JsonConvert.DeserializeObject<Api1_Result>(responseText.Result.Text);
                            throw new NeoClientException(serverError.Reason);
                        }
                    }
                    catch (JsonReaderException jsonException)
                    {
                        HandleJsonParserException(responseText.Result.Text, jsonException);
                    }
                }
            }
            catch (Exception exception)
            {
                OnClientCallException?.Invoke(this, new NeoClientExceptionEventArgs(uri, exception));
            }

            return output;
        }

        /// <summary>
        /// Returns the set of last-known jobs in the Neo's processing list (*** JobId may be 0 ***).
        /// Starting with the currently-processed job this list will include upcoming queued jobs (if any there are)
        /// </summary>
        /// <param name="maxCount">Maximum number of jobs to return (including the currently-processed job, as applicable).</param>
        /// <returns>The set of last-known jobs in the Neo's processing list (note that the JobId may be 0)</returns>
        public Api1_T_JobList GetJobList(int maxCount)
        {
            Api1_T_JobList output = null;

            // maxCount is sent unvalidated; how zero or negative values are treated is up to the
            // printer.
            string uri = MakeUri("jobList/{0}", maxCount);
            try
            {
                var responseText = Task.Run(() => GetResponseText(uri));
                responseText.Wait();

                if (responseText.Status == TaskStatus.RanToCompletion)
                {
                    try
                    {
                        if (responseText.Result.IsSuccess)
                        {
                            output = JsonConvert.DeserializeObject<Api1_T_JobList>(responseText.Result.Text);
                        }
                        else
                        {
                            Api1_Result serverError = JsonConvert.DeserializeObject<Api1_Result>(responseText.Result.Text);
                            throw new NeoClientException(serverError.Reason);
                        }
                    }
                    catch (JsonReaderException jsonException)
                    {
                        HandleJsonParserException(responseText.Result.Text, jsonException);
                    }
                }
            }
            catch (Exception exception)
            {
                OnClientCallException?.Invoke(this, new NeoClientExceptionEventArgs(uri, exception));
            }

            return output;
        }

        /// <summary>
        /// Returns the list of jobs in the Neo's user queue (*** JobId may be 0 ***).
        /// This list does not include the currently-processed job.
        /// </summary>
        /// <param name="maxCount">Maximum number of jobs to return.</param>
        /// <returns>The list of jobs in the Neo's user queue (note that the JobId may be 0)</returns>
        public Api1_T_JobList GetJobQueue(int maxCount)
        {
            Api1_T_JobList output = null;

            string uri = MakeUri("jobQueue/{0}", maxCount);
            try
            {
                var responseText = Task.Run(() => GetResponseText(uri));
                responseText.Wait();

                if (responseText.Status == TaskStatus.RanToCompletion)
                {
                    try
                    {
                        if (responseText.Result.IsSuccess)
                        {
                            output = JsonConvert.DeserializeObject<Api1_T_JobList>(responseText.Result.Text);
                        }
                        else
                        {
                            Api1_Result serverError = JsonConvert.DeserializeObject<Api1_Result>(responseText.Result.Text);
                            throw new NeoClientException(serverError.Reason);
                        }
                    }
                    catch (JsonReaderException jsonException)
                    {
                        HandleJsonParserException(responseText.Result.Text, jsonException);
                    }
                }
            }
            catch (Exception exception)
            {
                OnClientCallException?.Invoke(this, new NeoClientExceptionEventArgs(uri, exception));
            }

            return output;
        }

        /// <summary>
        /// Returns bounds information about the Neo's completed job records
        /// </summary>
        /// <returns>Bounds information about the Neo's completed job records</returns>
        public Api1_T_HistoryInfo GetHistoryInfo()
        {
            Api1_T_HistoryInfo output = null;

            string uri = MakeUri("historyInfo");
            try
            {
                var responseText = Task.Run(() => GetResponseText(uri));
                responseText.Wait();

                if (responseText.Status == TaskStatus.RanToCompletion)
                {
                    try
                    {
                        if (responseText.Result.IsSuccess)
                        {
                            output = JsonConvert.DeserializeObject<Api1_T_HistoryInfo>(responseText.Result.Text);
                        }
                        else
                        {
                            Api1_Result serverError = JsonConvert.DeserializeObject<Api1_Result>(responseText.Result.Text);
                            throw new NeoClientException(serverError.Reason);
                        }
                    }
                    catch (JsonReaderException jsonException)
                    {
                        HandleJsonParserException(responseText.Result.Text, jsonException);
                    }
                }
            }
            catch (Exception exception)
            {
                OnClientCallException?.Invoke(this, new NeoClientExceptionEventArgs(uri, exception));
            }

            return output;
        }

        /// <summary>
        /// Returns the set of completed jobs that started on or after the specified start date
        /// </summary>
        /// <param name="date">The starting date for the query</param>
        /// <returns>The set of completed jobs since the query date</returns>
        public Api1_T_JobList GetRecentHistorySince(DateTimeOffset date)
        {
            Api1_T_JobList output = null;

            // Only the date part is sent, formatted from the offset's own local date, for example
            // 2024-03-05T23:00-05:00 gives "2024-03-05" whatever its UTC date is.
            string uri = MakeUri("historyRecent/{0}", date.ToString("yyyy-MM-dd"));

            try
            {
                var responseText = Task.Run(() => GetResponseText(uri));
                responseText.Wait();

                if (responseText.Status == TaskStatus.RanToCompletion)
                {
                    try
                    {
                        if (responseText.Result.IsSuccess)
                        {
                            output = JsonConvert.DeserializeObject<Api1_T_JobList>(responseText.Result.Text);
                        }
                        else
                        {
                            Api1_Result serverError = JsonConvert.DeserializeObject<Api1_Result>(responseText.Result.Text);
                            throw new NeoClientException(serverError.Reason);
                        }
                    }
                    catch (JsonReaderException jsonException)
                    {
                        HandleJsonParserException(responseText.Result.Text, jsonException);
                    }
                }
            }
            catch (Exception exception)
            {
                OnClientCallException?.Invoke(this, new NeoClientExceptionEventArgs(uri, exception));
            }

            return output;
        }

        /// <summary>
        /// Returns the set of all completed jobs that started in the specified calendar month.
        /// NOTE: Caller use caution if anticipating a large response (there is no upper-limit built into this particular request).
        /// </summary>
        /// <param name="date">The month that houses the date.</param>
        /// <returns>The jobs each starting in the month-year of the specified date.</returns>
        public Api1_T_JobList GetMonthHistory(DateTimeOffset date)
        {
            Api1_T_JobList output = null;

            // Only year and month are sent, for example a date in March 2024 gives
            // "historyMonth/2024-03".
            string uri = MakeUri("historyMonth/{0}", date.ToString("yyyy-MM"));
            try
            {
                var responseText = Task.Run(() => GetResponseText(uri));
                responseText.Wait();

                if (responseText.Status == TaskStatus.RanToCompletion)
                {
                    try
                    {
                        if (responseText.Result.IsSuccess)
                        {
                            output = JsonConvert.DeserializeObject<Api1_T_JobList>(responseText.Result.Text);
                        }
                        else
                        {
                            Api1_Result serverError = JsonConvert.DeserializeObject<Api1_Result>(responseText.Result.Text);
                            throw new NeoClientException(serverError.Reason);
                        }
                    }
                    catch (JsonReaderException jsonException)
                    {
                        HandleJsonParserException(responseText.Result.Text, jsonException);
                    }
                }
            }
            catch (Exception exception)
            {
                OnClientCallException?.Invoke(this, new NeoClientExceptionEventArgs(uri, exception));
            }

            return output;
        }

        /// <summary>
        /// Returns the job record for the completed job with the specified identifier
        /// </summary>
        /// <param name="jobId">The identifier of the job to return</param>
        /// <returns>The job record for the job with the specified identifier</returns>
        public Api1_T_SingleJob GetHistoryJob(int jobId)
        {
            Api1_T_SingleJob output = null;

            // A jobId of 0 is sent as "historyJob/0"; the other job methods note that JobId can be
            // 0.
            string uri = MakeUri("historyJob/{0}", jobId);
            try
            {
                var responseText = Task.Run(() => GetResponseText(uri));
                responseText.Wait();

                if (responseText.Status == TaskStatus.RanToCompletion)
                {
                    try
                    {
                        if (responseText.Result.IsSuccess)
                        {
                            output = JsonConvert.DeserializeObject<Api1_T_SingleJob>(responseText.Result.Text);
                        }
                        else
                        {
                            Api1_Result serverError = JsonConvert.DeserializeObject<Api1_Result>(responseText.Result.Text);
                            throw new NeoClientException(serverError.Reason);
                        }
                    }
                    catch (JsonReaderException jsonException)
                    {
                        HandleJsonParserException(responseText.Result.Text, jsonException);
                    }
                }
            }
            catch (Exception exception)
            {
                OnClientCallException?.Invoke(this, new NeoClientExceptionEventArgs(uri, exception));
            }

            return output;
        }
    }
}
