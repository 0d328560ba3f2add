// A small working replacement of ReactiveUI.WPF, which no registry serves: the view host that
// AppRouter.xaml uses.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ReactiveUI;

[assembly: XmlnsDefinition("http://reactiveui.net", "ReactiveUI")]

namespace ReactiveUI
{
    /// <summary>
    /// Shows the view that ViewLocator resolves for the router's current view model, with that
    /// view's ViewModel set.
    /// </summary>
    public class RoutedViewHost : ContentControl
    {
        public static readonly DependencyProperty RouterProperty = DependencyProperty.Register(nameof(Router),
            typeof(RoutingState), typeof(RoutedViewHost), new PropertyMetadata(OnRouterChanged));

        private IDisposable _subscription;

        public RoutingState Router
        {
            get => (RoutingState) GetValue(RouterProperty);
            set => SetValue(RouterProperty, value);
        }

        private static void OnRouterChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var host = (RoutedViewHost) sender;

            host._subscription?.Dispose();
            host._subscription = (e.NewValue as RoutingState)?.CurrentViewModel.Subscribe(host.Show);
        }

        private void Show(IRoutableViewModel viewModel)
        {
            if (viewModel is null)
            {
                Content = null;
                return;
            }

            var view = ViewLocator.Current.ResolveView(viewModel)
                       ?? throw new InvalidOperationException($"No view is registered for {viewModel.GetType().FullName}.");

            view.ViewModel = viewModel;
            Content = view;
        }
    }
}
