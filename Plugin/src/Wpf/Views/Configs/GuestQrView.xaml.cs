using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using Plugin.App.Enums;
using Plugin.App.Wpf.ViewModels.Configs;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;

namespace Plugin.App.Wpf.Views.Configs
{
    /// <summary>
    /// The guest's window: the pay link as a QR code and the state of the payment.
    /// </summary>
    public partial class GuestQrView : IViewFor<GuestQrViewModel>
    {
        /// <summary>
        /// The view model property to bind in the XAML.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(GuestQrViewModel), typeof(GuestQrView));

        /// <summary>
        /// The constructor.
        /// </summary>
        public GuestQrView()
        {
            // Initialize.
            InitializeComponent();

            // Prepare view model.
            this.WhenActivated(d =>
            {
                this.OneWayBind(ViewModel, x => x.QrCodeSource, x => x.QrCodeImage.Source).DisposeWith(d);
                this.OneWayBind(ViewModel, x => x.State, x => x.StateText.Text, state => state switch
                {
                    GuestQrViewState.Paid => "Оплата прошла успешно. Спасибо!",
                    GuestQrViewState.Cancel => "Оплата отменена.",
                    _ => "Отсканируйте QR код для оплаты",
                }).DisposeWith(d);
            });

            // Set UI theme.
            var resourceService = Locator.Current?.GetService<BaseResourceService>();
            resourceService?.SetTheme(Resources);
        }

        /// <summary>
        /// The data-context property.
        /// </summary>
        public GuestQrViewModel ViewModel
        {
            get => (GuestQrViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (GuestQrViewModel) value;
        }

        /// <summary>
        /// Loaded UI event handler: the QR code is made once the window can show it.
        /// </summary>
        /// <param name="sender">The data sender.</param>
        /// <param name="e">The arguments.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.GenerateQrCodeCommand.Execute().RunAsync(CancellationToken.None);
        }
    }
}
