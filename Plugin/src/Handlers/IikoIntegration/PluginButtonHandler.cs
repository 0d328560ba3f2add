/*
 * Adds two entries to the front-end plugins menu as soon as the handler is constructed: one opens
 * the theme chooser and one opens the plugin settings, both through the view service. The
 * registration handles are held together, so a single Dispose releases both. A failure while
 * opening either dialog is logged and not rethrown.
 */
using System;
using System.Reactive.Disposables;
using Plugin.App.Interfaces;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using Serilog;

namespace Plugin.App.Handlers.IikoIntegration
{
    [Precreation]
    public class PluginButtonHandler : IEventsHandler
    {
        private readonly CompositeDisposable _subscription;
        private readonly IOperationService _operationService;
        private readonly IViewService _viewService;
        private readonly ILogger _logger;

        public PluginButtonHandler(ILogger logger, IOperationService operationService, IViewService viewService)
        {
            _logger = logger;
            _operationService = operationService;
            _viewService = viewService;
            
            // The handles returned by AddButtonToPluginsMenu are kept so that Dispose can release
            // both menu registrations together.
            _subscription = new CompositeDisposable
            {
                _operationService.AddButtonToPluginsMenu("Method: Выбор темы", ShowChangeTheme),
                _operationService.AddButtonToPluginsMenu("Method: Настройки плагина", ShowConfiguration),
            };
        }

        private void ShowConfiguration((IViewManager, IReceiptPrinter) arg)
        {
            try
            {
                // Only the view manager from the callback argument is used; the receipt printer is
                // ignored.
                _viewService.ShowMethodConfiguratorDialog(arg.Item1);
            }
            catch (Exception e)
            {
                // Errors are logged instead of rethrown, so a failing dialog does not escape the
                // menu click callback.
                _logger.Error(e, e.Message);
            }
        }

        private void ShowChangeTheme((IViewManager viewManager, IReceiptPrinter printer) arg)
        {
            try
            {
                _viewService.ShowUiConfiguratorDialog(arg.Item1);
            }
            catch (Exception e)
            {
                _logger.Error(e, e.Message);
            }
        }

        public void Dispose()
        {
            _subscription?.Dispose();
        }
    }
}
