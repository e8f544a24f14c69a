// Stands in for Autofac.Integration.WebApi (Autofac.WebApi2): the Web API dependency resolver over an Autofac container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.Dependencies;
using Autofac.Core.Lifetime;

namespace Autofac.Integration.WebApi
{
    /// <summary>
    /// Resolves from the container; each request gets its own lifetime scope tagged as a request.
    /// </summary>
    public class AutofacWebApiDependencyResolver : IDependencyResolver
    {
        private readonly AutofacWebApiDependencyScope rootScope;

        public AutofacWebApiDependencyResolver(ILifetimeScope container)
        {
            Container = container ?? throw new ArgumentNullException(nameof(container));
            rootScope = new AutofacWebApiDependencyScope(container);
        }

        public ILifetimeScope Container { get; }

        public object GetService(Type serviceType)
        {
            return rootScope.GetService(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            return rootScope.GetServices(serviceType);
        }

        public IDependencyScope BeginScope()
        {
            return new AutofacWebApiDependencyScope(Container.BeginLifetimeScope(MatchingScopeLifetimeTags.RequestLifetimeScopeTag));
        }

        public void Dispose()
        {
            Container.Dispose();
        }
    }

    public class AutofacWebApiDependencyScope : IDependencyScope
    {
        public AutofacWebApiDependencyScope(ILifetimeScope lifetimeScope)
        {
            // This stub stores a null scope without a check; Autofac.WebApi2's scope throws
            // ArgumentNullException for it.
            LifetimeScope = lifetimeScope;
        }

        public ILifetimeScope LifetimeScope { get; }

        public object GetService(Type serviceType)
        {
            return LifetimeScope.ResolveOptional(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            var all = LifetimeScope.ResolveOptional(typeof(IEnumerable<>).MakeGenericType(serviceType));
            return all == null ? Enumerable.Empty<object>() : ((System.Collections.IEnumerable)all).Cast<object>();
        }

        public void Dispose()
        {
            LifetimeScope.Dispose();
        }
    }
}
