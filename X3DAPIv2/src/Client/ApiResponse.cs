using System.Collections.Generic;

namespace X3DAPIv2.Client
{
    /// <summary>
    /// API Response: status, headers and the data read from the body.
    /// </summary>
    /// <typeparam name="T">Type of the data</typeparam>
    public class ApiResponse<T>
    {
        public int StatusCode { get; private set; }

        public IDictionary<string, string> Headers { get; private set; }

        public T Data { get; private set; }

        public ApiResponse(int statusCode, IDictionary<string, string> headers, T data)
        {
            StatusCode = statusCode;
            Headers = headers;
            Data = data;
        }
    }
}
