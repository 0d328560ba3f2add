/*
 * Code-behind of the shell window. It receives its AppRouterScreen through the constructor,
 * exposes it as a dependency property, and passes the screen's router to the RoutedViewHost so
 * that navigation changes the displayed view.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.Views
{
    public partial class AppRouter : IViewFor<AppRouterScreen>
    {
        public AppRouter(AppRouterScreen appRouterViewModel)
        {
            InitializeComponent();

            ViewModel = appRouterViewModel;
            ViewModel.View = this;

            // The binding exists only while the window is activated and is disposed when it
            // deactivates.
            this.WhenActivated(disposables => 
            {
                this.OneWayBind(ViewModel, x => x.Router, x => x.RoutedViewHost.Router).DisposeWith(disposables);
            });
        }

        #region ViewModel

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(AppRouterScreen), typeof(AppRouter));

        public AppRouterScreen ViewModel
        {
            get => (AppRouterScreen)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // Any value other than an AppRouterScreen or null throws InvalidCastException.
            set => ViewModel = (AppRouterScreen)value;
        }

        #endregion
    }
}
