/*
 * Builds the Autofac container for the self-hosted Web API and makes it the dependency resolver,
 * so controllers and services get their constructor arguments from these registrations. Every
 * registration must come before Build, and the resolver must be set on the configuration before
 * the server starts handling requests.
 */
using Autofac;
using Autofac.Integration.WebApi;
using ZaldeRio.Interfaces;
using ZaldeRio.Services;
using ZaldeRio.Wrapper.Support;
using System.Reflection;
using System.Web.Http;
using static ZaldeRio.Common.ValmemexConsts;

namespace ZaldeRio.App_Start
{
    internal class ContainerConfig
    {
        public static void RegisterComponents(System.Web.Http.SelfHost.HttpSelfHostConfiguration config)
        {
            var builder = new ContainerBuilder();

            // Scans this assembly so its Web API controllers can be created for each request with
            // injected services.
            builder.RegisterApiControllers(Assembly.GetExecutingAssembly());

            // SingleInstance shares one object across all requests; SupportProfileService has no
            // lifetime call, so it falls under Autofac's default of a new instance for each
            // resolve.
            builder.RegisterType<EnvironmentService>()
                .As<IEnvironmentService>()
                .SingleInstance();

            builder.RegisterType<SupportProfileService>()
                .As<ISupportProfileService>();
            builder.RegisterType<SupportProfileTransformationService>()
            .As<ISupportProfileTransformationService>()
            .SingleInstance();

            builder.RegisterType<SupportServiceWrapper>()
                .As<ISupportServiceWrapper>()
                .SingleInstance();

            builder.RegisterModule<Ioc.DALModule>();
            builder.RegisterModule<Ioc.OriginModule>();
            builder.RegisterModule<Ioc.ValmemexModule>();

            var container = builder.Build();

            config.DependencyResolver = new AutofacWebApiDependencyResolver(container);
        }
    }
}
