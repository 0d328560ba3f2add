using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Plugin.App.Models;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Resto.Front.Api.UI;
using Serilog;

namespace Plugin.App.Wpf.ViewModels.Configs
{
    /// <summary>
    /// The plugin UI settings configuration view model.
    /// </summary>
    public partial class UiConfiguratorViewModel : ReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// The disposables components.
        /// </summary>
        private readonly System.Reactive.Disposables.CompositeDisposable _disposables;
        
        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// The configuration service.
        /// </summary>
        private readonly BaseConfigurationService<UiConfig> _configurationService;

        /// <summary>
        /// The configuration value.
        /// </summary>
        private UiConfig _config;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="logger">The logger service.</param>
        /// <param name="configurationService">The configuration service.</param>
        /// <param name="screen">The global navigator screen.</param>
        /// <param name="viewManager">The user view manager.</param>
        public UiConfiguratorViewModel(
            ILogger logger,
            BaseConfigurationService<UiConfig> configurationService,
            IScreen screen,
            IViewManager viewManager)
        {
            // HostScreen must be an AppRouterScreen, because Dispatcher, CloseCommand and
            // SaveConfig cast it without a check.
            HostScreen = screen;

            _configurationService = configurationService;
            
            ViewManager = viewManager;

            _logger = logger;
            
            // Errors from either command are only logged through ThrownExceptions and never shown
            // to the user.
            LoadConfigCommand = ReactiveCommand.CreateFromObservable(LoadConfig);

            SaveConfigCommand = ReactiveCommand.CreateFromObservable(SaveConfig);

            // These subscriptions live as long as the view model; nothing shown disposes them.
            _disposables = new System.Reactive.Disposables.CompositeDisposable
            {
                LoadConfigCommand.ThrownExceptions.Subscribe(ex => { _logger.Error(ex, ex.Message); }),
                SaveConfigCommand.ThrownExceptions.Subscribe(ex => { _logger.Error(ex, ex.Message); })
            };
        }

        /// <summary>
        /// The dark mode.
        /// </summary>
        [Reactive]
        public partial bool DarkMode { get; set; }

        /// <summary>
        /// The window UI dispatcher.
        /// </summary>
        public Dispatcher Dispatcher => ((AppRouterScreen) HostScreen).View.Dispatcher;

        /// <summary>
        /// The view name in the router stack.
        /// </summary>
        public string UrlPathSegment => "UiConfiguratorView";

        /// <summary>
        /// The global navigator screen.
        /// </summary>
        public IScreen HostScreen { get; }

        /// <summary>
        /// The user view manager.
        /// </summary>
        public IViewManager ViewManager { get; }

        /// <summary>
        /// The load config command.
        /// Get configuration from storage.
        /// </summary>
        public ReactiveCommand<Unit, Unit> LoadConfigCommand { get; }

        /// <summary>
        /// The save config command.
        /// Save configuration to storage.
        /// </summary>
        public ReactiveCommand<Unit, Unit> SaveConfigCommand { get; }

        /// <summary>
        /// Close window.
        /// </summary>
        public ReactiveCommand<Unit, Unit> CloseCommand =>
            ReactiveCommand.Create(((AppRouterScreen) HostScreen).View.Close);

        /// <summary>
        /// Loading config async method.
        /// </summary>
        /// <returns>The observable task.</returns>
        public IObservable<Unit> LoadConfig()
        {
            // Runs on the UI scheduler because DarkMode raises change notifications bound to the
            // view.
            return Observable.Start(() =>
            {
                // The stored config is kept in _config but SaveConfig builds a fresh one from
                // DarkMode alone.
                _config = _configurationService.Get();
                DarkMode = _config.DarkMode;
            }, RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// Saving config async method.
        /// </summary>
        /// <returns>The observable task.</returns>
        public IObservable<Unit> SaveConfig()
        {
            // The save body runs on a thread-pool task, so closing the window must be marshalled
            // back through the dispatcher.
            return Observable.StartAsync(() =>
            {
                return Task.Factory.StartNew(() =>
                {
                    // Save config to configuration service.
                    _configurationService.Save(new UiConfig
                    {
                        // The dark mode.
                        DarkMode = DarkMode
                    });
                    
                    // Invoke blocks the worker until the window has closed on the UI thread.
                    Dispatcher.Invoke(((AppRouterScreen) HostScreen).View.Close);
                });
            }, RxApp.MainThreadScheduler);
        }
    }
}
