// Stand-in for Nancy 1.x (not served by a registry): the JSON settings and serializer, handed on to
// the framework's JavaScriptSerializer ([ScriptIgnore] honoured, names written as declared).
using System.IO;
using System.Text;
using System.Web.Script.Serialization;

namespace Nancy.Json
{
    public static class JsonSettings
    {
        public static int MaxJsonLength { get; set; } = 102400;

        /// <summary>The service sets it; member names are written as declared.</summary>
        public static bool RetainCasing { get; set; }

        internal static JavaScriptSerializer CreateSerializer()
        {
            return new JavaScriptSerializer { MaxJsonLength = MaxJsonLength };
        }
    }
}

namespace Nancy.Responses
{
    using Nancy.Json;

    public class DefaultJsonSerializer
    {
        public void Serialize(object model, Stream outputStream)
        {
            var json = JsonSettings.CreateSerializer().Serialize(model);
            var bytes = Encoding.UTF8.GetBytes(json);
            outputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
