/*
 * Registers the Origin services with Autofac. The query runner and the service wrapper are single
 * instances shared by all callers. Each service below them is registered with Autofac's default
 * lifetime, so a new instance is created for every resolve. Each of them is resolved only through
 * its interface.
 */
using System.Net.Http;
using Autofac;
using ZaldeRio.Interfaces;
using ZaldeRio.Services;
using ZaldeRio.Wrapper.Origin;

namespace ZaldeRio.Ioc
{
    internal class OriginModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // A single shared runner is used by every service that depends on IQueryRunner.
            builder.RegisterType<GraphqlQueryRunner>().As<IQueryRunner>().SingleInstance();
            builder.RegisterType<ZaldeRioWrapper>().As<IServiceWrapper<TrayData.OriginTraySpecification, TrayData.OriginSliceRequestSpecification>>().SingleInstance();

            // These have no lifetime set, so each dependency gets a new instance.
            builder.RegisterType<CollectionService>().As<ICollectionService>();
            builder.RegisterType<CureProfileService>().As<ICureProfileService>();
            builder.RegisterType<CureUnitService>().As<ICureUnitService>();
            builder.RegisterType<ModelService>().As<IModelService>();
            builder.RegisterType<OriginTrayService>().As<IOriginTrayService>();
            builder.RegisterType<OriginUserService>().As<IOriginUserService>();
            builder.RegisterType<MaterialService>().As<IMaterialService>();
            builder.RegisterType<OriginPrintJobService>().As<IOriginPrintJobService>();
            builder.RegisterType<OrganizationService>().As<IOrganizationService>();
            builder.RegisterType<PrinterService>().As<IPrinterService>();
            builder.RegisterType<UploadService>().As<IUploadService>();
            builder.RegisterType<DownloadService>().As<IDownloadService>();

            base.Load(builder);
        }
    }
}
