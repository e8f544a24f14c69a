// Stand-in for Nancy 1.x (not served by a registry): the request with its re-readable body, the
// context of one request, and binding a model from the JSON body.
using System.IO;
using System.Text;
using Nancy.Extensions;
using Nancy.Json;

namespace Nancy
{
    public class Request
    {
        /// <param name="body">Copied, so that the body can be read again from its start.</param>
        public Request(string method, string path, Stream body)
        {
            Method = method;
            Path = path;
            Body = new MemoryStream();
            if (body != null)
            {
                body.CopyTo(Body);
                Body.Position = 0;
            }
        }

        public string Method { get; private set; }
        public string Path { get; private set; }
        public Stream Body { get; private set; }
    }

    public class NancyContext
    {
        public Request Request { get; set; }
        public Response Response { get; set; }
    }
}

namespace Nancy.Extensions
{
    public static class StreamExtensions
    {
        /// <summary>Reads the whole stream from its start and rewinds it for the next reader.</summary>
        public static string AsString(this Stream stream)
        {
            stream.Position = 0;
            var reader = new StreamReader(stream, Encoding.UTF8);
            var text = reader.ReadToEnd();
            stream.Position = 0;
            return text;
        }
    }
}

namespace Nancy.ModelBinding
{
    public static class ModuleExtensions
    {
        /// <summary>The JSON body as a T; an empty body gives T's default.</summary>
        public static TModel Bind<TModel>(this NancyModule module)
        {
            var body = module.Request.Body.AsString();
            return string.IsNullOrWhiteSpace(body) ? default(TModel) : JsonSettings.CreateSerializer().Deserialize<TModel>(body);
        }
    }
}
