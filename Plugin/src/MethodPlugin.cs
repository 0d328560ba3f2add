using System;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using System.Windows;
using Autofac;
using Clients.Method;
using Clients.Method.Interfaces;
using Clients.Method.Models;
using LazyCache;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Services;
using Plugin.App.Services.Configs;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Extensions;
using Resto.Front.Api;
using Serilog;

namespace Plugin.App
{
    /// <summary>
    /// The plug-in's start: the host creates it, and disposes it when the plug-in stops.
    /// </summary>
    public sealed class MethodPlugin : IFrontPlugin
    {
        /// <summary>
        /// The app's classes marked [Precreation].
        /// </summary>
        private static readonly Type[] PrecreatedTypes = FindPrecreatedTypes();

        private readonly CompositeDisposable _disposables;

        public MethodPlugin()
        {
            var builder = new ContainerBuilder();
            RegisterServices(builder, HostContext.Operations, HostContext.Integration);
            // The views, view models and ReactiveUI's resolver: the start's only WPF step.
            builder.RegisterScreens(typeof(MethodPlugin).Assembly);

            // ViewService reads the container when it is created, so it is set before anything is resolved.
            PluginContext.Container = builder.Build().SetReactiveLifetimeScope();

            _disposables = Start(PluginContext.Container);
        }

        /// <summary>
        /// The plug-in's services, the host's services and the [Precreation] classes.
        /// </summary>
        internal static void RegisterServices(ContainerBuilder builder, IOperationService operationService,
            IPluginIntegrationService integrationService)
        {
            builder.RegisterInstance(new LoggerConfiguration()
                .WriteTo.File(Path.Combine(integrationService.GetConfigsDirectoryPath(), "method.log"))
                .CreateLogger()).As<ILogger>();
            builder.RegisterType<CachingService>().As<IAppCache>().SingleInstance();
            builder.RegisterInstance(operationService).ExternallyOwned();
            builder.RegisterInstance(integrationService).ExternallyOwned();
            builder.RegisterType<GeneralConstantsService>().As<IGeneralConstantsService>().SingleInstance();
            builder.RegisterType<UiConfigurationService>().As<BaseConfigurationService<UiConfig>>().SingleInstance();
            builder.RegisterType<MethodConfigurationService>().As<BaseConfigurationService<MethodConfig>>().SingleInstance();
            builder.RegisterType<MethodPurchaseService>().As<IMethodPurchaseService>().SingleInstance();
            builder.RegisterType<ViewService>().As<IViewService>().SingleInstance();
            builder.RegisterType<PurchaseClient>().As<IPurchaseClient>();
            builder.RegisterTypes(PrecreatedTypes).AsSelf().SingleInstance();
        }

        /// <summary>
        /// Creates the [Precreation] classes and registers each payment processor among them with
        /// the host; disposing the result undoes it all and disposes the container.
        /// </summary>
        internal static CompositeDisposable Start(IContainer container)
        {
            var disposables = new CompositeDisposable();
            var operationService = container.Resolve<IOperationService>();

            foreach (var type in PrecreatedTypes)
            {
                var instance = container.Resolve(type);

                if (instance is IPaymentProcessor paymentProcessor)
                {
                    disposables.Add(operationService.RegisterPaymentSystem(paymentProcessor));
                }

                if (instance is IDisposable disposable)
                {
                    disposables.Add(disposable);
                }
            }

            var constants = container.Resolve<IGeneralConstantsService>();
            container.Resolve<ILogger>().Information("Плагин {ProjectName} {ReleaseVersion} запущен.", constants.ProjectName, constants.ReleaseVersion);

            disposables.Add(container);

            return disposables;
        }

        private static Type[] FindPrecreatedTypes()
        {
            Type[] types;

            try
            {
                types = typeof(MethodPlugin).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Where WPF is missing (the tests under Mono) the views can't load; the rest can.
                types = e.Types;
            }

            return types.Where(type => type?.GetCustomAttribute<PrecreationAttribute>() != null).ToArray();
        }

        public void Dispose()
        {
            _disposables.Dispose();

            // The first window started the plug-in's WPF UI thread, which lives until it is shut down.
            if (Application.Current is not null)
            {
                ViewExtensions.Shutdown(Application.Current);
            }
        }
    }
}
