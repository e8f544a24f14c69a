/*
 * Registers the given non-null configuration, utility services and reporting API client with
 * Autofac. The HTTP client factory and session service are singletons, while the other services
 * get Autofac's default of a new instance per dependency.
 */
using System;
using Autofac;
using GathererRefactor.Configuration;
using GathererRefactor.ReportingApi;
using GathererRefactor.Util;

namespace GathererRefactor.Autofac
{
    public class GathererModule : Module
    {
        private readonly IConfig _config;

        public GathererModule(IConfig config)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
        }
        
        protected override void Load(ContainerBuilder builder)
        {
            // Every IConfig that is resolved is this same object, so values set on it later, such
            // as InstallationId, reach all consumers.
            builder.Register(ctx => _config)
                .As<IConfig>()
                .SingleInstance();

            // Util
            builder.RegisterType<HttpClientFactory>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<SessionService>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<FileService>().AsImplementedInterfaces();
            builder.RegisterType<SystemUtilService>().AsImplementedInterfaces();
            
            // Reporting Api
            builder.RegisterType<ReportingApiService>().AsImplementedInterfaces();
        }

    }
}
