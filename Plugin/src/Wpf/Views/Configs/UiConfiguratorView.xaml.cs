using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using Plugin.App.Wpf.ViewModels.Configs;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;

namespace Plugin.App.Wpf.Views.Configs
{
    /// <summary>
    /// The user control to choose the dark or light theme.
    /// </summary>
    public partial class UiConfiguratorView : IViewFor<UiConfiguratorViewModel>
    {
        /// <summary>
        /// The view model property to bind in the XAML.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(UiConfiguratorViewModel), typeof(UiConfiguratorView));

        /// <summary>
        /// The constructor.
        /// </summary>
        public UiConfiguratorView()
        {
            // Initialize.
            InitializeComponent();

            // Prepare view model.
            this.WhenActivated(d =>
            {
                // Bind UI to view model.
                this.Bind(ViewModel, x => x.DarkMode, x => x.DarkModeCheckBox.IsChecked).DisposeWith(d);

                // Buttons.
                this.BindCommand(ViewModel, x => x.SaveConfigCommand, x => x.SaveButton).DisposeWith(d);
                this.BindCommand(ViewModel, x => x.CloseCommand, x => x.CloseButton).DisposeWith(d);
            });

            // Set UI theme.
            var resourceService = Locator.Current?.GetService<BaseResourceService>();
            resourceService?.SetTheme(Resources);
        }

        /// <summary>
        /// The data-context property.
        /// </summary>
        public UiConfiguratorViewModel ViewModel
        {
            get => (UiConfiguratorViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (UiConfiguratorViewModel) value;
        }

        /// <summary>
        /// Loaded UI event handler.
        /// </summary>
        /// <param name="sender">The data sender.</param>
        /// <param name="e">The arguments.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Load config.
            ViewModel.LoadConfigCommand.Execute().RunAsync(CancellationToken.None);
        }
    }
}
