using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Plugin.App.Wpf.ViewModels.Configs;
using Plugin.Sdk.Wpf.Converters;
using Plugin.Sdk.Wpf.Extensions;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;

namespace Plugin.App.Wpf.Views.Configs
{
    /// <summary>
    /// The user control to configure settings of the method.
    /// </summary>
    public partial class MethodConfiguratorView : IViewFor<MethodConfiguratorViewModel>
    {
        /// <summary>
        /// The view model property to bind in the XAML.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(MethodConfiguratorViewModel), typeof(MethodConfiguratorView));

        /// <summary>
        /// The constructor.
        /// </summary>
        public MethodConfiguratorView()
        {
            // Initialize.
            InitializeComponent();

            // Prepare view model.
            this.WhenActivated(d =>
            {
                // Bind UI to view model.
                // Inputs.
                this.Bind(ViewModel, x => x.Server, x => x.ServerInput.Text).DisposeWith(d);
                // The bindings are two-way; values typed here flow into the view model and
                // re-evaluate whether saving is allowed.
                this.Bind(ViewModel, x => x.MtdRef, x => x.MtdRefInput.Text).DisposeWith(d);
                this.Bind(ViewModel, x => x.Key, x => x.KeyInput.Text).DisposeWith(d);
                this.Bind(ViewModel, x => x.Sector, x => x.SectorInput.Text).DisposeWith(d);

                // Buttons.
                this.BindCommand(ViewModel, x => x.SaveConfigCommand, x => x.ContinueButton).DisposeWith(d);
                // While saving runs the whole control is hidden, so the buttons and inputs cannot
                // be used again until the command finishes.
                this.WhenAnyObservable(x => x.ViewModel.SaveConfigCommand.IsExecuting)
                    .BindTo(this, x => x.Visibility, null, new TrueToHiddenConverter())
                    .DisposeWith(d);
                // CloseCommand is a computed property, so each read builds a new command; the
                // binding reads it once per activation.
                this.BindCommand(ViewModel, x => x.CloseCommand, x => x.CloseButton).DisposeWith(d);
            });
            
            // Set UI theme.
            var resourceService = Locator.Current?.GetService<BaseResourceService>();
            // Without a registered resource service the theme is skipped and the control keeps its
            // default resources.
            resourceService?.SetTheme(Resources);
        }
        
        /// <summary>
        /// The data-context property.
        /// </summary>
        public MethodConfiguratorViewModel ViewModel
        {
            // The view model is stored in a dependency property so it can be set from XAML or by
            // the router.
            get => (MethodConfiguratorViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // Setting a value that is not a MethodConfiguratorViewModel throws an invalid cast
            // exception.
            set => ViewModel = (MethodConfiguratorViewModel) value;
        }

        /// <summary>
        /// Loaded UI event handler.
        /// </summary>
        /// <param name="sender">The data sender.</param>
        /// <param name="e">The arguments.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Set view manager to inputs.
            ServerInput.ViewManager = ViewModel.ViewManager;
            // ViewModel must already be assigned when Loaded fires; a null view model throws here.
            MtdRefInput.ViewManager = ViewModel.ViewManager;
            KeyInput.ViewManager = ViewModel.ViewManager;
            // The inputs need the view manager before they can open touch input, so this runs
            // before loading the config.
            SectorInput.ViewManager = ViewModel.ViewManager;
            
            // Load config.
            ViewModel.LoadConfigCommand.Execute().RunAsync(CancellationToken.None);
        }
    }
}
