/*
 * Logs each HTTP request and its response as one JSON line apiece in a text file, but only when
 * the LogHttpServer app setting parses as true; otherwise requests pass straight through.
 * LoggerHandler is a delegating handler. SendAsync reads and logs the request body, forwards the
 * request to the next handler, then reads and logs the response body. Both entries use the
 * LogEntry shape, and every write goes through Log, which serializes writers on the shared file.
 */
using Common.LoggerWrapper;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

/// <summary>
/// Shape of one log line. Body holds the parsed JSON body, so it serializes as nested JSON rather
/// than as an escaped string.
/// </summary>
public class LogEntry
{
    public DateTime Timestamp { get; set; }
    public string Type { get; set; }
    public string MessageStatus { get; set; }
    public string Uri { get; set; }
    public object Body { get; set; }
}

public class LoggerHandler : DelegatingHandler
{
    /// <summary>
    /// Null when logging is off. SendAsync returns early in that case before any call to Log, which
    /// locks on this field.
    /// </summary>
    private readonly StreamWriter logFile;

    public LoggerHandler(HttpConfiguration config)
    {
        bool logHttpServer = false;

        // A missing key, or a value that doesn't parse as a boolean, leaves logging off.
        if (ConfigurationManager.AppSettings.AllKeys.Contains("LogHttpServer")) 
        {
            bool.TryParse(ConfigurationManager.AppSettings["LogHttpServer"], out logHttpServer);
        }

        if (logHttpServer)
        {
            // Environment variables in the LoggerFolder value are expanded after combining. The
            // file is opened once and kept open for the handler's lifetime.
            string logFilePath = Environment.ExpandEnvironmentVariables(Path.Combine(ConfigurationManager.AppSettings["LoggerFolder"], "ReqResLog.txt"));
            logFile = new StreamWriter(logFilePath);
        }
    }

    protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        if (logFile == null) 
        {
            return await base.SendAsync(request, cancellationToken);
        }

        try
        {
            // If the body can't be read, GetContent returns a plain error text. That text then
            // fails JSON parsing, so the catch below logs an internal error line instead of the
            // entry.
            var content = await GetContent(request.Content);
            var dictRequest = JsonConvert.DeserializeObject(content);

            // MessageStatus carries the HTTP method here and the status code in the response
            // entry.
            var logEntry = new LogEntry
            {
                Timestamp = DateTime.Now,
                Type = "Request",
                Uri = request.RequestUri?.ToString(),
                MessageStatus = request.Method?.ToString(),
                Body = dictRequest
            };

            var requestLog = JsonConvert.SerializeObject(logEntry);

            Log(requestLog);
        }
        catch (Exception ex)
        {
            Log("ZaldeRio internal request Error: " + ex);
        }        

        // Request logging failures are caught above, so the request is always forwarded.
        var response = await base.SendAsync(request, cancellationToken);

        try
        {
            var content = await GetContent(response.Content);
            var dictResponse = JsonConvert.DeserializeObject(content);

            var logEntry = new LogEntry
            {
                Timestamp = DateTime.Now,
                Type = "Response",
                Uri = request.RequestUri?.ToString(),
                MessageStatus = response.StatusCode.ToString(),
                Body = dictResponse
            };

            var responseLog = JsonConvert.SerializeObject(logEntry);

            Log(responseLog);
        }
        catch (Exception ex)
        {
            Log("ZaldeRio internal response Error: " + ex);
        }
        
        return response;
    }

    private async Task<string> GetContent(HttpContent content)
    {
        try
        {
            if (content == null)
            {
                return await Task.FromResult(string.Empty);
            }

            return await content.ReadAsStringAsync();
        }
        catch (Exception)
        {
            return await Task.FromResult("ZaldeRio internal Error: Can't read content");
        }          
    }

    private void Log(string message)
    {
        // Concurrent requests share one writer. The lock keeps lines whole, and Flush makes each
        // line reach the file at once.
        lock (logFile)
        {
            logFile.WriteLine(message);
            logFile.Flush();
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Closes the log file only on explicit disposal; a null writer means logging was never
        // enabled.
        if (disposing)
        {
            if (logFile != null)
            {
                logFile.Dispose();
            }
        }

        base.Dispose(disposing);
    }
}
