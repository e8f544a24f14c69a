// Stand-in for Nancy 1.x's TinyIoC container (not served by a registry): registered types resolve
// as singletons or new instances; other classes are built through their longest constructor whose
// parameters resolve, optional parameters that don't resolve keeping their defaults.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nancy.TinyIoc
{
    public sealed class TinyIoCContainer
    {
        private readonly Dictionary<Type, RegisterOptions> registrations = new Dictionary<Type, RegisterOptions>();

        public RegisterOptions Register<RegisterType>() where RegisterType : class
        {
            var options = new RegisterOptions();
            lock (registrations)
            {
                registrations[typeof(RegisterType)] = options;
            }
            return options;
        }

        public ResolveType Resolve<ResolveType>() where ResolveType : class
        {
            return (ResolveType)Resolve(typeof(ResolveType));
        }

        public object Resolve(Type type)
        {
            if (type == typeof(TinyIoCContainer))
            {
                return this;
            }
            RegisterOptions options;
            lock (registrations)
            {
                registrations.TryGetValue(type, out options);
            }
            if (options == null || !options.Singleton)
            {
                return Construct(type);
            }
            lock (options)
            {
                return options.Instance ?? (options.Instance = Construct(type));
            }
        }

        private bool CanResolve(Type type)
        {
            lock (registrations)
            {
                // Only registered types and the container count as resolvable constructor
                // parameters here, while TinyIoC by default also builds unregistered concrete
                // parameter types; in this stub such a parameter makes its constructor unusable
                // unless it is optional.
                return type == typeof(TinyIoCContainer) || registrations.ContainsKey(type);
            }
        }

        private object Construct(Type type)
        {
            var constructor = type.GetConstructors()
                .Where(ctor => ctor.GetParameters().All(p => CanResolve(p.ParameterType) || p.HasDefaultValue))
                .OrderByDescending(ctor => ctor.GetParameters().Count(p => CanResolve(p.ParameterType)))
                .FirstOrDefault();
            if (constructor == null)
            {
                throw new InvalidOperationException("Unable to resolve type: " + type.FullName);
            }
            var arguments = constructor.GetParameters()
                .Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue)
                .ToArray();
            return constructor.Invoke(arguments);
        }
    }

    public sealed class RegisterOptions
    {
        internal bool Singleton;
        internal object Instance;

        public RegisterOptions AsSingleton()
        {
            Singleton = true;
            return this;
        }
    }
}
