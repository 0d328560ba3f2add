/*
 * Contract for the plugin's dialogs: the theme and settings configurators, a guest QR view that
 * returns its view model, and a dialog that waits for payment.
 */
using Plugin.App.Wpf.ViewModels.Configs;
using Resto.Front.Api.UI;
using System;
using Autofac;

namespace Plugin.App.Interfaces
{
    public interface IViewService
    {
        IContainer Container { get; }

        void ShowUiConfiguratorDialog(IViewManager viewManager);

        void ShowMethodConfiguratorDialog(IViewManager viewManager);

        GuestQrViewModel ShowGuestQr(string qrCodeString);

        /// <summary>
        /// isPaid is the caller's check for payment, and onPaid and onCancel are the callbacks for
        /// the two outcomes.
        /// </summary>
        void ShowWaitPaymentDialog(Func<bool> isPaid, Action onPaid, Action onCancel);
        
    }
}
