/*
 * Adds a typed GetService to a dependency scope, casting the untyped lookup's result to T.
 */
using System.Web.Http.Dependencies;

namespace ZaldeRio.Infrastructure
{
    public static class DependencyScopeExtensions
    {
        public static T GetService<T>(this IDependencyScope scope)
        {
            return (T)scope.GetService(typeof(T));
        }
    }
}
