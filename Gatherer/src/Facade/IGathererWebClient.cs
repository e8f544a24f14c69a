/*
 * Contract implemented by the default and debug web clients. Two StreamFile overloads upload a
 * file by path, with or without query parameters. Two Request overloads send bytes or a string and
 * return a response of the same type, with default content types.
 */
using System.Collections.Specialized;

namespace Gatherer.Facade {
    public interface IGathererWebClient {
        void StreamFile(string filePath, string fileUploadUrl, string method);
        
        void StreamFile(string filePath, string fileUploadUrl, NameValueCollection queryParams, string method);

        byte[] Request(byte[] data, string historyUploadUrl, NameValueCollection queryParams, string method,
            string contentType = "application/octet-stream");

        string Request(string data, string historyUploadUrl, NameValueCollection queryParams, string method,
            string contentType = "application/json");
    }
}
