/*
 * Exception raised by the reporting API client for cancelled, failed or malformed calls. Details
 * carries extra diagnostic text, such as the server status and body, and only the three-argument
 * constructor sets it.
 */
using System;

namespace GathererRefactor.ReportingApi.CustomExceptions
{

    public class ReportingApiException : Exception
    {
        public string Details { get; } = "";

        public ReportingApiException(string message, Exception inner, String details) : base(message, inner)
        {
            Details = details;
        }

        public ReportingApiException(string message, Exception inner) : base(message, inner)
        {
        }

        public ReportingApiException(string message) : base(message)
        {
        }
    }
}
