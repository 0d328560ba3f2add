/*
 * Passes the built container to the resolver registered by RegisterScreens, so it must be called
 * after Build.
 */
using Autofac;
using Splat.Autofac;

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class ContainerExtensions
    {
        public static IContainer SetReactiveLifetimeScope(this IContainer container)
        {
            container.Resolve<AutofacDependencyResolver>().SetLifetimeScope(container);

            return container;
        }
    }
}
