/*
 * An exception that carries an InternalError with an HTTP status code and message; the
 * Exception-based constructor maps any exception to InternalServerError with that exception's
 * message.
 */
using System;
using System.Net;

namespace PJService.Utils
{
    public class JsonError : Exception
    {
        public const string Action = "Error";
        public InternalError Error { get; set; }

        /// <summary>
        /// Uses status code 0 and an empty message.
        /// </summary>
        public JsonError() : this(default(HttpStatusCode), string.Empty) { }

        public JsonError(HttpStatusCode httpStatusCode, string message)
        {
            Error = new InternalError(httpStatusCode, message);
        }

        public JsonError(Exception ex)
        {
            Error = new InternalError(HttpStatusCode.InternalServerError, ex.Message);
        }

        public static JsonError Create(HttpStatusCode httpStatusCode, string message)
        {
            return new JsonError(httpStatusCode, message);
        }

        public static string CreateError(HttpStatusCode httpStatusCode, string message)
        {
            // Returns the status code and message that the new error carries.
            return string.Format("{0} {1}: {2}", Action, (int)httpStatusCode, message);
        }
    }
}
