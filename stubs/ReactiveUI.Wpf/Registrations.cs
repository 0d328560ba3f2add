// A small working replacement of ReactiveUI.WPF, which no registry serves: what ReactiveUI's
// InitializeReactiveUI() registers for WPF, looked up by the name ReactiveUI.Wpf.Registrations.
using System;
using System.ComponentModel;
using Expression = System.Linq.Expressions.Expression;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows;
using Splat;

namespace ReactiveUI.Wpf
{
    public class Registrations : IWantsToRegisterStuff
    {
        /// <summary>
        /// The WPF types are named only inside methods that run with a view, so the registrations
        /// load where WPF is missing too; a unit-test runner keeps its own scheduler.
        /// </summary>
        public void Register(Action<Func<object>, Type> registerFunction)
        {
            registerFunction(() => new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
            registerFunction(() => new DependencyObjectObservableForProperty(), typeof(ICreatesObservableForProperty));

            if (!ModeDetector.InUnitTestRunner())
            {
                RxApp.MainThreadScheduler = new WaitForDispatcherScheduler(() => new DispatcherScheduler(Application.Current?.Dispatcher));
            }
        }
    }

    /// <summary>
    /// A FrameworkElement is active from Loaded to Unloaded.
    /// </summary>
    public class ActivationForViewFetcher : IActivationForViewFetcher
    {
        public int GetAffinityForView(Type view)
        {
            return typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;
        }

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            var element = (FrameworkElement) view;

            var loaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                handler => element.Loaded += handler, handler => element.Loaded -= handler).Select(_ => true);
            var unloaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                handler => element.Unloaded += handler, handler => element.Unloaded -= handler).Select(_ => false);

            return loaded.Merge(unloaded).StartWith(element.IsLoaded).DistinctUntilChanged();
        }
    }

    /// <summary>
    /// Change notification of a dependency property, found by its static field "NameProperty".
    /// </summary>
    public class DependencyObjectObservableForProperty : ICreatesObservableForProperty
    {
        public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false)
        {
            return typeof(DependencyObject).IsAssignableFrom(type) && GetDependencyProperty(type, propertyName) != null ? 4 : 0;
        }

        public IObservable<IObservedChange<object, object>> GetNotificationForProperty(object sender, Expression expression,
            string propertyName, bool beforeChanged = false, bool suppressWarnings = false)
        {
            var descriptor = DependencyPropertyDescriptor.FromProperty(GetDependencyProperty(sender.GetType(), propertyName), sender.GetType());

            return Observable.Create<IObservedChange<object, object>>(observer =>
            {
                void OnChanged(object o, EventArgs e) => observer.OnNext(new ObservedChange<object, object>(sender, expression, default));

                descriptor.AddValueChanged(sender, OnChanged);

                return Disposable.Create(() => descriptor.RemoveValueChanged(sender, OnChanged));
            });
        }

        private static DependencyProperty GetDependencyProperty(Type type, string propertyName)
        {
            return type.GetField(propertyName + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                ?.GetValue(null) as DependencyProperty;
        }
    }
}
