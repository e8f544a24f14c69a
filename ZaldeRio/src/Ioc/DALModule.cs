/*
 * Registers the data access services. DBService is a single instance exposed both as IDbService
 * and as IStartable, so Autofac starts it when the container is built. UserAssetsDBService is
 * built once per API request from the current HTTP request and that shared DBService.
 */
using System.Net.Http;
using Autofac;
using Autofac.Integration.WebApi;
using ZaldeRio.DAL;

namespace ZaldeRio.Ioc
{
    public class DALModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(componentContext =>
            {
                var dbService = componentContext.Resolve<Interfaces.IDbService>();
                return new UserAssetsDBService(HttpMetadataProvider.CurrentHttpRequest, dbService);
            }).As<Interfaces.IUserAssetsDBService>().InstancePerApiRequest();

            builder.RegisterType<DBService>().As<Interfaces.IDbService>().As<IStartable>().SingleInstance();

            base.Load(builder);
        }
    }
}
