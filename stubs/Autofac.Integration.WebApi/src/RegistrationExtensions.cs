// Stands in for Autofac.Integration.WebApi (Autofac.WebApi2): registration of Web API controllers and per-request lifetimes, over the served Autofac.
using System;
using System.Reflection;
using System.Web.Http.Controllers;
using Autofac.Builder;
using Autofac.Core.Lifetime;
using Autofac.Features.Scanning;

namespace Autofac.Integration.WebApi
{
    public static class RegistrationExtensions
    {
        /// <summary>
        /// Registers every concrete IHttpController whose name ends in "Controller", one instance
        /// per request.
        /// </summary>
        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle> RegisterApiControllers(
            this ContainerBuilder builder, params Assembly[] controllerAssemblies)
        {
            return builder.RegisterAssemblyTypes(controllerAssemblies)
                .Where(t => typeof(IHttpController).IsAssignableFrom(t) && !t.IsAbstract
                            && t.Name.EndsWith("Controller", StringComparison.Ordinal))
                .InstancePerRequest();
        }

        /// <summary>
        /// One instance per request scope (the scope the dependency resolver begins for each request).
        /// </summary>
        public static IRegistrationBuilder<TLimit, TActivatorData, TStyle> InstancePerApiRequest<TLimit, TActivatorData, TStyle>(
            this IRegistrationBuilder<TLimit, TActivatorData, TStyle> registration)
        {
            return registration.InstancePerMatchingLifetimeScope(MatchingScopeLifetimeTags.RequestLifetimeScopeTag);
        }
    }
}
