/*
 * Builds the Autofac registrations that a plugin's WPF screens need: theme resource services, the
 * shell window and its screen, every view model in an assembly, and each view paired by name with
 * its view model. RegisterScreens also replaces ReactiveUI's service locator with one backed by
 * this builder. That resolver only works after the built container is passed to it through
 * SetReactiveLifetimeScope.
 */
using System;
using System.Linq;
using System.Reflection;
using Autofac;
using Plugin.Sdk.Wpf.Services;
using Plugin.Sdk.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Views;
using ReactiveUI;
using Splat.Autofac;

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class ContainerBuilderExtensions
    {
        public static ContainerBuilder RegisterResourceServices(this ContainerBuilder builder, Assembly assembly)
        {
            // This is the default theme service. A type found by the scan below that registers for
            // the same base later becomes the default instead, because Autofac's last registration
            // wins.
            builder.RegisterType<ResourceService>().As<BaseResourceService>().SingleInstance();

            foreach (var serviceType in assembly.GetExportedTypes().Where(type => type.Name.EndsWith("ResourceService") && !type.IsAbstract && !type.IsInterface))
            {
                var baseType = serviceType.BaseType;

                // Only the direct base type is checked, so a class that derives from another
                // resource service is skipped.
                if (baseType is not null && baseType.Name.StartsWith("BaseResourceService"))
                {
                    builder.RegisterType(serviceType).As(baseType).SingleInstance();
                }
            }

            return builder;
        }

        /// <summary>
        /// Регистрация ViewModel'ей, View и экрана.
        /// </summary>
        /// <param name="builder">Контейнер автофака.</param>
        /// <param name="assembly">Сборка.</param>
        public static ContainerBuilder RegisterScreens(this ContainerBuilder builder, Assembly assembly)
        {
            builder.RegisterType<AppRouterScreen>();
            builder.RegisterType<AppRouter>().AsSelf();
            builder.RegisterResourceServices(assembly);
            // Registers view models as themselves so that ViewHelpers can resolve them by type.
            builder.RegisterAssemblyTypes(assembly).Where(type => type.Name.EndsWith("ViewModel"));

            var viewModels = assembly.GetExportedTypes().Where(type => type.Name.EndsWith("ViewModel") && !type.IsAbstract && !type.IsInterface);
            var views = assembly.GetExportedTypes().Where(type => type.Name.EndsWith("View") && !type.IsAbstract && !type.IsInterface);

            // Зарегистрировали ViewModel'и и View'шки через пару автофака и IViewFor
            foreach (var pair in viewModels.Join(views, vm => vm.Name.Replace("ViewModel", "View"), v => v.Name, (vm, v) => new { ViewModelType = vm, ViewType = v }))
            {
                // Pairing is by name: LoginViewModel maps to LoginView. Registering the view as
                // IViewFor<LoginViewModel> lets ReactiveUI's view locator find it when the router
                // navigates to that view model.
                var iViewFor = typeof(IViewFor<>).MakeGenericType(pair.ViewModelType);
                builder.RegisterType(pair.ViewType).As(iViewFor);
            }

            // Зарегистрировали DependencyResolver
            var dependencyResolver = builder.UseAutofacDependencyResolver();
            // Registered so that SetReactiveLifetimeScope can resolve it from the built container.
            builder.RegisterInstance(dependencyResolver);
            dependencyResolver.InitializeReactiveUI();

            return builder;
        }
    }
}
