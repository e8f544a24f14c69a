// Stand-in for Nancy 1.x (not served by a registry): responses, their status codes and the JSON
// and text formatters modules answer with.
using System;
using System.IO;
using System.Text;
using Nancy.Responses;

namespace Nancy
{
    /// <summary>
    /// Only 200, 404 and 500 are named in this stub, while Nancy's HttpStatusCode names the other
    /// standard codes too; WithStatusCode still casts any number in.
    /// </summary>
    public enum HttpStatusCode
    {
        OK = 200,
        NotFound = 404,
        InternalServerError = 500
    }

    public class Response
    {
        public Response()
        {
            StatusCode = HttpStatusCode.OK;
            ContentType = "text/html";
            Contents = stream => { };
        }

        public HttpStatusCode StatusCode { get; set; }
        public string ContentType { get; set; }
        public Action<Stream> Contents { get; set; }
    }

    public class ResponseFormatter
    {
        public Response AsJson<TModel>(TModel model, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            return new JsonResponse(model, new DefaultJsonSerializer()) { StatusCode = statusCode };
        }

        public Response AsText(string contents)
        {
            return new Response
            {
                ContentType = "text/plain",
                Contents = stream =>
                {
                    var bytes = Encoding.UTF8.GetBytes(contents ?? string.Empty);
                    stream.Write(bytes, 0, bytes.Length);
                }
            };
        }
    }

    public static class ResponseExtensions
    {
        public static Response WithStatusCode(this Response response, int statusCode)
        {
            response.StatusCode = (HttpStatusCode)statusCode;
            return response;
        }
    }
}

namespace Nancy.Responses
{
    public class JsonResponse : Response
    {
        public JsonResponse(object model, DefaultJsonSerializer serializer)
        {
            ContentType = "application/json; charset=utf-8";
            Contents = stream => serializer.Serialize(model, stream);
        }
    }
}
