using System.Reactive.Disposables;
using System.Windows;
using Plugin.App.Wpf.ViewModels.Configs;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;

namespace Plugin.App.Wpf.Views.Configs
{
    /// <summary>
    /// The cashier's dialog while the guest pays: the time waited and the cancel button.
    /// </summary>
    public partial class WaitPaymentView : IViewFor<WaitPaymentViewModel>
    {
        /// <summary>
        /// The view model property to bind in the XAML.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(WaitPaymentViewModel), typeof(WaitPaymentView));

        /// <summary>
        /// The constructor.
        /// </summary>
        public WaitPaymentView()
        {
            // Initialize.
            InitializeComponent();

            // Prepare view model.
            this.WhenActivated(d =>
            {
                this.OneWayBind(ViewModel, x => x.Timer, x => x.TimerText.Text, timer => timer.ToString(@"hh\:mm\:ss")).DisposeWith(d);
                this.BindCommand(ViewModel, x => x.CancelCommand, x => x.CancelButton).DisposeWith(d);
                // The dialog deactivates the view when it closes, and the polling ends with it.
                ViewModel.DisposeWith(d);
            });

            // Set UI theme.
            var resourceService = Locator.Current?.GetService<BaseResourceService>();
            resourceService?.SetTheme(Resources);
        }

        /// <summary>
        /// The data-context property.
        /// </summary>
        public WaitPaymentViewModel ViewModel
        {
            get => (WaitPaymentViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (WaitPaymentViewModel) value;
        }
    }
}
