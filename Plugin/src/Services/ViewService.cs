/*
 * Opens the plugin's windows from the Autofac container taken from PluginContext at construction:
 * the two configurator dialogs, the cashier's wait-for-payment dialog and the guest QR window.
 * Runtime values reach the view models as Autofac named parameters, so each name must match a
 * constructor parameter of the view model it is passed to. The method configurator opens only for
 * users with administrator permission.
 */
using Autofac;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Extensions;
using Plugin.Sdk.Wpf.Dialogs;
using Plugin.Sdk.Wpf.Helpers;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.ViewModels.Configs;
using Resto.Front.Api.UI;
using System;
using System.Windows.Forms;
using Serilog;

namespace Plugin.App.Services
{
    public class ViewService : IViewService
    {
	    private readonly Serilog.ILogger _logger;
	    
        public ViewService(Serilog.ILogger logger)
        {
            _logger = logger;
            
            Container = PluginContext.Container;
		}

		public IContainer Container { get; private set; }

		public void ShowMethodConfiguratorDialog(IViewManager viewManager)
		{
			// A user without admin rights gets a notification and an early return, so the
			// configurator never opens for them.
			var isAdministrative = viewManager.CheckAdminPermission();
			
			if (!isAdministrative)
			{
				NotificationDialog.ShowDialog("Ошибка", "Для сохранения данных необходимо использовать пин код пользователя с правами администратора.", "Назад");
				return;
			}
			
			Container.ShowDialog<MethodConfiguratorViewModel>(ProcessAttachingType.ToIikoFront,
				new NamedParameter("viewManager", viewManager));
		}
		
		public void ShowUiConfiguratorDialog(IViewManager viewManager)
		{
			Container.ShowDialog<UiConfiguratorViewModel>(ProcessAttachingType.ToIikoFront,
				new NamedParameter("viewManager", viewManager));
		}
		
		public GuestQrViewModel ShowGuestQr(string qrCodeString)
		{
			// Picks a non-primary screen as the guest display; with a single monitor there is
			// none, so null is returned and callers must handle that.
			var screen = ScreenHelper.GetScreen(item => !item.Primary);

			if (screen == null)
			{
				_logger.Information("Гостевой экран отсутствует, вывод QR кода для гостя не производится.");
				
				return null;
			}

			return Container.Show<GuestQrViewModel>(ProcessAttachingType.None, screen,
				new NamedParameter("qrCodeString", qrCodeString));
		}
		
		/// <summary>
		/// The three callbacks are matched by name, so their order here does not matter.
		/// </summary>
		public void ShowWaitPaymentDialog(Func<bool> isPaid, Action onPaid, Action onCancel)
		{
			Container.ShowDialog<WaitPaymentViewModel>(ProcessAttachingType.ToIikoFront,
				new NamedParameter("isPaid", isPaid),
				new NamedParameter("onCancel", onCancel),
				new NamedParameter("onPaid", onPaid));
		}
    }
}
