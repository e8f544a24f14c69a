/*
 * Builds an Autofac container from a GathererModule that receives the supplied configuration and
 * exposes it through the Container property.
 */
using Autofac;
using GathererRefactor.Autofac;
using GathererRefactor.Configuration;
using System.Runtime.CompilerServices;


namespace GathererRefactor
{
    public class NewGatherer
    {
        public IContainer Container { get; set; }

        public NewGatherer(IConfig config)
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule(new GathererModule(config));

            Container = builder.Build();
        }
       
    }
}
