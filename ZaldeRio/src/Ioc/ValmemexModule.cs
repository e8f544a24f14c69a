/*
 * Registers the Valmemex service wrapper as one shared instance. It also registers five Valmemex
 * asset services, each with Autofac's default lifetime, which gives a new instance for every
 * resolve.
 */
using Autofac;
using ZaldeRio.Interfaces;
using ZaldeRio.Interfaces.VALMEMEX;
using ZaldeRio.Services.VALMEMEX;
using ZaldeRio.Wrapper.VALMEMEX;

namespace ZaldeRio.Ioc
{
    internal class ValmemexModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<ValmemexServiceWrapper>().As<IServiceWrapper<TrayData.ValmemexTraySpecification, TrayData.ValmemexSliceRequestSpecification>>().SingleInstance();

            builder.RegisterType<ValmemexMaterialService>().As<IValmemexMaterialService>();
            builder.RegisterType<ValmemexPrintProfileService>().As<IValmemexPrintProfileService>();
            builder.RegisterType<ValmemexPrintEnvelopeService>().As<IValmemexPrintEnvelopeService>();
            builder.RegisterType<ValmemexPrintSetupService>().As<IValmemexPrintSetupService>();
            builder.RegisterType<ValmemexPrinterService>().As<IValmemexPrinterService>();

            base.Load(builder);
        }
    }
}
