// Stand-in for Nancy 1.x (not served by a registry): modules that declare their routes through the
// Get/Put/Post indexers, with "{name}" captures handed to the route as dynamic parameters.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Nancy
{
    public abstract class NancyModule
    {
        internal readonly List<Route> Routes = new List<Route>();

        protected NancyModule(string modulePath)
        {
            ModulePath = modulePath;
            // Only GET, PUT and POST builders exist in this stub, while Nancy 1.x modules also
            // offer Delete, Head, Options and Patch.
            Get = new RouteBuilder("GET", this);
            Put = new RouteBuilder("PUT", this);
            Post = new RouteBuilder("POST", this);
            Response = new ResponseFormatter();
        }

        public string ModulePath { get; private set; }
        public RouteBuilder Get { get; private set; }
        public RouteBuilder Put { get; private set; }
        public RouteBuilder Post { get; private set; }
        public ResponseFormatter Response { get; private set; }
        public NancyContext Context { get; set; }
        public Request Request { get { return Context == null ? null : Context.Request; } }

        public class RouteBuilder
        {
            private readonly string method;
            private readonly NancyModule module;

            public RouteBuilder(string method, NancyModule module)
            {
                this.method = method;
                this.module = module;
            }

            public Func<dynamic, dynamic> this[string path]
            {
                set { module.Routes.Add(new Route(method, module.ModulePath, path, value)); }
            }
        }
    }

    /// <summary>
    /// One route: its verb, the segments of module path plus route path, and the handler. Segments
    /// compare case-insensitively; a "{name}" segment matches any one segment and captures it.
    /// </summary>
    internal class Route
    {
        public readonly string Method;
        public readonly string[] Segments;
        public readonly Func<dynamic, dynamic> Action;

        public Route(string method, string modulePath, string path, Func<dynamic, dynamic> action)
        {
            Method = method;
            Segments = SplitPath(modulePath + "/" + path);
            Action = action;
        }

        public static string[] SplitPath(string path)
        {
            return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public string Key { get { return Method + " /" + string.Join("/", Segments); } }

        /// <summary>Null when the segments don't match, else the captured values by name.</summary>
        public DynamicDictionary Match(string method, string[] requestSegments)
        {
            if (!string.Equals(method, Method, StringComparison.OrdinalIgnoreCase) || requestSegments.Length != Segments.Length)
            {
                return null;
            }
            var captures = new DynamicDictionary();
            for (int i = 0; i < Segments.Length; i++)
            {
                var segment = Segments[i];
                var value = Uri.UnescapeDataString(requestSegments[i]);
                // Only a whole-segment {name} capture is recognised here, and its name is
                // everything between the braces, so a Nancy constraint such as {id:int} would be
                // stored under id:int.
                if (segment.StartsWith("{") && segment.EndsWith("}"))
                {
                    captures[segment.Substring(1, segment.Length - 2)] = value;
                }
                else if (!string.Equals(segment, value, StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
            }
            return captures;
        }
    }

    /// <summary>The captured route values, read as members (parameters.operationId).</summary>
    public class DynamicDictionary : DynamicObject
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string this[string name]
        {
            get { string value; return values.TryGetValue(name, out value) ? value : null; }
            set { values[name] = value; }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // A missing name reads as null in this stub, while Nancy gives a
            // DynamicDictionaryValue whose HasValue is false.
            result = this[binder.Name];
            return true;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return values.Keys.ToList();
        }
    }
}
