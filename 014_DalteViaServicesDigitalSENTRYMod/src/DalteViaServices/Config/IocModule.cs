/*
 * Registers DataServiceFactory with Autofac as one shared instance, both as itself and as
 * IDataServiceFactory.
 */
using Autofac;

namespace DalteViaServices.Config
{
    public class IocModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<DataServiceFactory>().AsSelf().As<IDataServiceFactory>().SingleInstance();
        }
    }
}
