// A small working replacement of Splat.Autofac, which no registry serves: Splat's locator on top of
// an Autofac container.
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Autofac.Core;

namespace Splat.Autofac
{
    /// <summary>
    /// Before <see cref="SetLifetimeScope"/> what is registered goes into the builder, and services
    /// are answered from what has been registered so far; after it, services and their contracts
    /// are resolved from the scope, and what is registered then goes into a nested scope.
    /// </summary>
    public class AutofacDependencyResolver : IDependencyResolver
    {
        private readonly ContainerBuilder _builder;

        private readonly Dictionary<(Type, string), List<Func<object>>> _registrations = new Dictionary<(Type, string), List<Func<object>>>();

        private ILifetimeScope _lifetimeScope;

        public AutofacDependencyResolver(ContainerBuilder builder)
        {
            _builder = builder;
        }

        public void SetLifetimeScope(ILifetimeScope lifetimeScope)
        {
            _lifetimeScope = lifetimeScope;
        }

        public object GetService(Type serviceType, string contract = null)
        {
            return GetServices(serviceType, contract).LastOrDefault();
        }

        public IEnumerable<object> GetServices(Type serviceType, string contract = null)
        {
            var type = serviceType ?? typeof(NullServiceType);

            if (_lifetimeScope is null)
            {
                return _registrations.TryGetValue((type, contract), out var factories)
                    ? factories.Select(factory => factory()).ToArray()
                    : Enumerable.Empty<object>();
            }

            var enumerableType = typeof(IEnumerable<>).MakeGenericType(type);
            var services = contract is null
                ? _lifetimeScope.Resolve(enumerableType)
                : _lifetimeScope.ResolveNamed(contract, enumerableType);

            return ((IEnumerable<object>) services).ToArray();
        }

        public bool HasRegistration(Type serviceType, string contract = null)
        {
            var type = serviceType ?? typeof(NullServiceType);

            if (_lifetimeScope is null)
            {
                return _registrations.ContainsKey((type, contract));
            }

            return contract is null
                ? _lifetimeScope.IsRegistered(type)
                : _lifetimeScope.IsRegisteredWithName(contract, type);
        }

        public void Register(Func<object> factory, Type serviceType, string contract = null)
        {
            var type = serviceType ?? typeof(NullServiceType);

            void Add(ContainerBuilder builder)
            {
                var registration = builder.Register(_ => factory()).ExternallyOwned();

                if (contract is null)
                {
                    registration.As(type);
                }
                else
                {
                    registration.Named(contract, type);
                }
            }

            if (_lifetimeScope is null)
            {
                Add(_builder);

                if (!_registrations.TryGetValue((type, contract), out var factories))
                {
                    _registrations[(type, contract)] = factories = new List<Func<object>>();
                }

                factories.Add(factory);
            }
            else
            {
                _lifetimeScope = _lifetimeScope.BeginLifetimeScope(Add);
            }
        }

        public void UnregisterCurrent(Type serviceType, string contract = null)
        {
            throw new NotSupportedException("An Autofac container is not changed once built.");
        }

        public void UnregisterAll(Type serviceType, string contract = null)
        {
            throw new NotSupportedException("An Autofac container is not changed once built.");
        }

        public IDisposable ServiceRegistrationCallback(Type serviceType, string contract, Action<IDisposable> callback)
        {
            throw new NotSupportedException("An Autofac container does not report registrations.");
        }

        public void Dispose()
        {
        }
    }

    public static class ContainerBuilderExtensions
    {
        /// <summary>
        /// Makes a resolver over the builder Splat's current locator.
        /// </summary>
        public static AutofacDependencyResolver UseAutofacDependencyResolver(this ContainerBuilder builder)
        {
            var resolver = new AutofacDependencyResolver(builder);
            Locator.SetLocator(resolver);

            return resolver;
        }
    }
}
