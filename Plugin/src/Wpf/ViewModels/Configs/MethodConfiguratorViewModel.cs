using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using Clients.Method.Interfaces;
using Clients.Method.Models;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Dialogs;
using Plugin.Sdk.Wpf.Extensions;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Resto.Front.Api.UI;
using Serilog;

namespace Plugin.App.Wpf.ViewModels.Configs
{
    /// <summary>
    /// The plugin method configuration view model.
    /// </summary>
    public partial class MethodConfiguratorViewModel : ReactiveObject, IRoutableViewModel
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
        private readonly BaseConfigurationService<MethodConfig> _configurationService;

        /// <summary>
        /// The configuration value.
        /// </summary>
        private MethodConfig _config;

        /// <summary>
        /// The can save config observable.
        /// </summary>
        public IObservable<bool> CanSaveConfigObservable { get; }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="logger">The logger service.</param>
        /// <param name="configurationService">The configuration service.</param>
        /// <param name="screen">The global navigator screen.</param>
        /// <param name="viewManager">The user view manager.</param>
        public MethodConfiguratorViewModel(
            ILogger logger,
            BaseConfigurationService<MethodConfig> configurationService,
            IScreen screen,
            IViewManager viewManager)
        {
            // HostScreen must be an AppRouterScreen; Dispatcher, CloseCommand and SaveConfig cast
            // it without checking.
            HostScreen = screen;

            _configurationService = configurationService;
            
            ViewManager = viewManager;

            _logger = logger;
            
            // Validation save config button by filled all fields.
            CanSaveConfigObservable = this.WhenAnyValue(
                x => x.Server,
                x => x.Sector,
                x => x.Key,
                x => x.MtdRef,
                CanSaveConfig);
            
            // LoadConfig has no can-execute condition, so it can run whenever the view loads.
            LoadConfigCommand = ReactiveCommand.CreateFromObservable(LoadConfig);

            // Save stays disabled until CanSaveConfig accepts all four fields; LifePeriod and
            // Currency are not checked.
            SaveConfigCommand = ReactiveCommand.CreateFromObservable(SaveConfig, CanSaveConfigObservable);

            // Command errors are only logged and never shown to the user.
            _disposables = new System.Reactive.Disposables.CompositeDisposable
            {
                LoadConfigCommand.ThrownExceptions.Subscribe(ex => { _logger.Error(ex, ex.Message); }),
                SaveConfigCommand.ThrownExceptions.Subscribe(ex => { _logger.Error(ex, ex.Message); })
            };
        }

        /// <summary>
        /// The Method service server.
        /// </summary>
        [Reactive]
        public partial string Server { get; set; }

        /// <summary>
        /// The MTD reference.
        /// </summary>
        [Reactive]
        public partial string MtdRef { get; set; }

        /// <summary>
        /// Method API key.
        /// </summary>
        [Reactive]
        public partial string Key { get; set; }

        /// <summary>
        /// The Trade.
        /// </summary>
        [Reactive]
        public partial long Sector { get; set; }

        /// <summary>
        /// The operation life period.
        /// </summary>
        [Reactive]
        public partial int LifePeriod { get; set; }

        /// <summary>
        /// The currency.
        /// </summary>
        [Reactive]
        public partial int Currency { get; set; }

        /// <summary>
        /// The window UI dispatcher.
        /// </summary>
        public Dispatcher Dispatcher => ((AppRouterScreen) HostScreen).View.Dispatcher;

        /// <summary>
        /// The view name in the router stack.
        /// </summary>
        public string UrlPathSegment => "MethodConfiguratorView";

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
            // Property updates run on the UI scheduler because they raise bound change
            // notifications and refresh the save condition.
            return Observable.Start(() =>
            {
                // LifePeriod and Currency have no inputs on the screen, so they are copied back
                // unchanged when saving.
                _config = _configurationService.Get();
                Server = _config.Server;
                MtdRef = _config.MtdRef;
                Key = _config.Key;
                Sector = _config.Sector;
                LifePeriod = _config.LifePeriod;
                Currency = _config.Currency;
            }, RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// Saving config async method.
        /// </summary>
        /// <returns>The observable task.</returns>
        public IObservable<Unit> SaveConfig()
        {
            // The work runs on a thread-pool task so the access check and the dialogs do not block
            // the UI thread directly.
            return Observable.StartAsync(() =>
            {
                return Task.Factory.StartNew(() =>
                {
                    // Create new config.
                    var config = new MethodConfig
                    {
                        // The Method service server.
                        Server = Server,
                        
                        // The MTD reference.
                        MtdRef = MtdRef,
                        
                        // Method API key.
                        Key = Key,
                        
                        // The Trade.
                        Sector = Sector,
                        
                        // The operation life period.
                        LifePeriod = LifePeriod,
                        
                        // The currency.
                        Currency = Currency
                    };

                    // To check the access to the Method.
                    // If acquiring a link via the api fails, it means that the access information is missing or invalid.
                    if (!CheckAccessToMethod(config))
                    {
                        // Returning here leaves the stored config untouched and the window open so
                        // the entries can be corrected.
                        NotificationDialog.ShowDialog(
                            "Ошибка", 
                            "Система Method не активирована. Вернитесь на предыдущий шаг и проверьте корректность введенных данных.",
                            "Назад");
                        return;
                    }
                    
                    // Check permission.
                    if (ViewManager.CheckAdminPermission())
                    {
                        // Save config to configuration service.
                        _configurationService.Save(config);

                        // The config is saved before this dialog, so it is already stored even if
                        // the dialog fails.
                        NotificationDialog.ShowDialog(
                            "Настройка завершена успешно",
                            "Теперь вы можете принимать оплату\nс помощью Method.",
                            "Хорошо");
                        
                        // Close window.
                        Dispatcher.Invoke(((AppRouterScreen) HostScreen).View.Close);
                    }
                    else
                    {
                        // Without admin permission nothing is saved and the window stays open.
                        NotificationDialog.ShowDialog(
                            "Ошибка",
                            "Для сохранения данных необходимо использовать пин код пользователя с правами администратора.",
                            "Назад");
                    }
                });
            }, RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// To check that all fields are filled.
        /// </summary>
        /// <param name="server">The Method service server.</param>
        /// <param name="sector">The Method trade.</param>
        /// <param name="key">Method API key.</param>
        /// <param name="mtdRef">The MTD reference.</param>
        /// <returns>Are all fields filled.</returns>
        internal bool CanSaveConfig(string server, long sector, string key, string mtdRef)
        {
            // Server.
            if (string.IsNullOrEmpty(server))
                return false;
            // Trade.
            if (sector <= 0)
                return false;
            // Key.
            if (string.IsNullOrEmpty(key))
                return false;
            // MtdRef.
            if (string.IsNullOrEmpty(mtdRef))
                return false;
            
            // For example, a filled server, key and reference with sector 0 returns false, and
            // sector 1 returns true.
            return true;
        }

        /// <summary>
        /// To check the access to the Method.
        /// If acquiring a link via the api fails, it means that the access information is missing or invalid.
        /// </summary>
        /// <param name="config">The Method configuration.</param>
        /// <returns>State of access to the Method.</returns>
        internal bool CheckAccessToMethod(MethodConfig config)
        {
            // Get operation client with the given configuration to check config access.
            var client = PluginContext.Container.Resolve<IPurchaseClient>(new NamedParameter("configuration", config));
            // The client is resolved with the unsaved config, so this reaches the service with the
            // entered values; an empty or null link counts as no access.
            var shortLink = client.GetShortLink();
            
            // If the link is acquired, the method has access to the Method.
            return !string.IsNullOrEmpty(shortLink);
        }
    }
}
