/*
 * Holds an HTTP status code and a message; the parameterless constructor gives code 0 and an empty
 * string.
 */
using System.Net;

namespace PJService.Utils
{
    public class InternalError
    {
        public HttpStatusCode Code { get; set; }
        public string Message { get; set; }

        public InternalError() : this(default(HttpStatusCode), string.Empty) { }

        public InternalError(HttpStatusCode httpStatusCode, string message)
        {
            Code = httpStatusCode;
            Message = message;
        }
    }
}
