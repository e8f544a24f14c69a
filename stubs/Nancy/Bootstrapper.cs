// Stand-in for Nancy 1.x (not served by a registry): the bootstrapper with its container and
// per-request hooks, the error pipeline, the loading of module assemblies by file name, and the
// engine that runs one request through the matching module route.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Nancy.Bootstrapper;
using Nancy.Diagnostics;
using Nancy.TinyIoc;

namespace Nancy
{
    public class DefaultNancyBootstrapper : INancyBootstrapper
    {
        private readonly TinyIoCContainer container = new TinyIoCContainer();
        private readonly Dictionary<string, Type> routeModules = new Dictionary<string, Type>();
        private readonly List<Route> routes = new List<Route>();
        private bool initialised;

        protected virtual DiagnosticsConfiguration DiagnosticsConfiguration
        {
            get { return new DiagnosticsConfiguration(); }
        }

        protected virtual void ConfigureApplicationContainer(TinyIoCContainer container)
        {
        }

        protected virtual void RequestStartup(TinyIoCContainer container, IPipelines pipelines, NancyContext context)
        {
        }

        /// <summary>
        /// Builds the application container, then builds each module found in the loaded
        /// assemblies once to learn its routes.
        /// </summary>
        public void Initialise()
        {
            if (initialised)
            {
                return;
            }
            ConfigureApplicationContainer(container);
            var moduleTypes = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(assembly => { try { return assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(type => typeof(NancyModule).IsAssignableFrom(type) && !type.IsAbstract);
            foreach (var moduleType in moduleTypes)
            {
                var module = (NancyModule)container.Resolve(moduleType);
                foreach (var route in module.Routes)
                {
                    routes.Add(route);
                    routeModules[route.Key] = moduleType;
                }
            }
            initialised = true;
        }

        /// <summary>
        /// Runs one request: a new instance of the route's module handles it; a failure goes to
        /// the error hooks that RequestStartup added for this request, as the exception the
        /// handler raised (not the task wrapper around it).
        /// </summary>
        public Response HandleRequest(Request request)
        {
            var context = new NancyContext { Request = request };
            var pipelines = new Pipelines();
            try
            {
                RequestStartup(container, pipelines, context);
                var segments = Route.SplitPath(request.Path);
                DynamicDictionary parameters = null;
                var route = routes.FirstOrDefault(r => (parameters = r.Match(request.Method, segments)) != null);
                if (route == null)
                {
                    return new Response { StatusCode = HttpStatusCode.NotFound };
                }
                var module = (NancyModule)container.Resolve(routeModules[route.Key]);
                module.Context = context;
                var handler = module.Routes.First(r => r.Key == route.Key);
                object result = handler.Action(parameters);
                context.Response = result as Response ?? module.Response.AsJson(result);
            }
            catch (Exception ex)
            {
                var raised = ex;
                while (raised is AggregateException && raised.InnerException != null)
                {
                    raised = raised.InnerException;
                }
                context.Response = pipelines.OnError.Invoke(context, raised) as Response
                    ?? new Response { StatusCode = HttpStatusCode.InternalServerError };
            }
            return context.Response;
        }
    }
}

namespace Nancy.Bootstrapper
{
    public interface INancyBootstrapper
    {
        void Initialise();

        Response HandleRequest(Request request);
    }

    public interface IPipelines
    {
        ErrorPipeline OnError { get; set; }
    }

    internal class Pipelines : IPipelines
    {
        public ErrorPipeline OnError { get; set; } = new ErrorPipeline();
    }

    /// <summary>Hooks asked in turn for a response to a failed request; the first non-null answer wins.</summary>
    public class ErrorPipeline
    {
        private readonly List<Func<NancyContext, Exception, dynamic>> hooks = new List<Func<NancyContext, Exception, dynamic>>();

        public static ErrorPipeline operator +(ErrorPipeline pipeline, Func<NancyContext, Exception, dynamic> hook)
        {
            pipeline.hooks.Add(hook);
            return pipeline;
        }

        public dynamic Invoke(NancyContext context, Exception ex)
        {
            foreach (var hook in hooks)
            {
                var response = hook(context, ex);
                if (response != null)
                {
                    return response;
                }
            }
            return null;
        }
    }

    public static class AppDomainAssemblyTypeScanner
    {
        /// <summary>Loads the assemblies of the application's folder whose file names match the pattern.</summary>
        public static void LoadAssemblies(string wildcardFilename)
        {
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, wildcardFilename))
            {
                var name = AssemblyName.GetAssemblyName(file);
                if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => AssemblyName.ReferenceMatchesDefinition(a.GetName(), name)))
                {
                    Assembly.Load(name);
                }
            }
        }
    }
}

namespace Nancy.Diagnostics
{
    public class DiagnosticsConfiguration
    {
        public string Password { get; set; }
    }
}
