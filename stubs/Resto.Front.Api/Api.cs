// A plain stand-in of the POS host's API (Resto.Front.Api), which no registry serves: it holds only
// the types and members that the plug-in uses. On a till the host's own assembly takes its place.
using System;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>
    /// The plug-in's entry class: the host creates it, and disposes it when the plug-in stops.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>
    /// What the host hands the plug-in it creates; the host sets it before the entry class is created.
    /// </summary>
    public static class HostContext
    {
        public static IOperationService Operations { get; set; }

        public static IPluginIntegrationService Integration { get; set; }
    }

    public interface IOperationService
    {
        /// <summary>
        /// Adds a button to the plugins menu; disposing the result removes it.
        /// </summary>
        IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback);

        /// <summary>
        /// Registers a payment type; disposing the result removes it.
        /// </summary>
        IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor);
    }

    public interface IPluginIntegrationService
    {
        /// <summary>
        /// The folder where the plug-in keeps its settings and logs.
        /// </summary>
        string GetConfigsDirectoryPath();
    }

    public interface IPaymentProcessor
    {
        string PaymentSystemKey { get; }

        string PaymentSystemName { get; }

        void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
            IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);

        void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
            IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);

        bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context);

        void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager,
            IPaymentDataContext context);

        void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService,
            IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);

        bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService,
            IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);

        void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier,
            IReceiptPrinter printer, IViewManager viewManager);

        void PaySilently(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale,
            IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);

        void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId,
            IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);

        void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale,
            IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
        /// <summary>
        /// Asks for a PIN; gives the user who has the right, or null.
        /// </summary>
        IUser ShowCheckPermissionPopup(string permissionCode, bool ignoreCurrentUser);

        /// <summary>
        /// The on-screen keyboard; gives the typed text, or null when cancelled.
        /// </summary>
        string ShowKeyboard(string caption, string initialText, bool isMultiline, int maxTextLength, bool capitalize, bool isPassword);
    }

    public interface IReceiptPrinter
    {
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface IPointOfSale
    {
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public interface IOrder
    {
    }

    public interface IPaymentItem
    {
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface IUser
    {
    }
}

namespace Resto.Front.Api.Data.Payments
{
    /// <summary>
    /// Data the host keeps with a payment of the order.
    /// </summary>
    public interface IPaymentDataContext
    {
        void SetCustomData(string data);

        string GetCustomData();
    }
}

namespace Resto.Front.Api.Extensions
{
    public static class PaymentDataContextExtensions
    {
        /// <summary>
        /// Reads back, as T, the JSON that was set.
        /// </summary>
        public static T GetCustomData<T>(this IPaymentDataContext context)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(context.GetCustomData());
        }
    }
}

namespace Resto.Front.Api.Exceptions
{
    public class PaymentActionFailedException : Exception
    {
        public PaymentActionFailedException(string message) : base(message)
        {
        }
    }

    public class PaymentActionCancelledException : Exception
    {
    }
}
