/*
 * Takes a payment by asking the purchase service for a pay link, showing it as a QR code on a
 * guest screen if one exists, and blocking on a modal cashier dialog that polls the service with
 * the payment Id. One paymentData object is shared by Pay and the dialog callbacks: the cancel
 * callback flips its Success flag, and Pay reads that flag once the dialog returns. A successful
 * payment is saved as JSON in the payment context, and ReturnPayment later reads it back to cancel
 * the payment by Id. In both methods, any failure reaches the caller as
 * PaymentActionFailedException, while PaymentActionCancelledException passes through unchanged.
 */
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.Sdk.Attributes;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.Extensions;
using Resto.Front.Api.UI;
using System;
using System.Reactive.Linq;
using System.Threading;
using Newtonsoft.Json;
using Plugin.App.Wpf.ViewModels.Configs;
using Serilog;

namespace Plugin.App.Handlers.PaymentProcessors
{
    /// <summary>
    /// Процессор оплаты
    /// </summary>
    [Precreation]
    public sealed class MethodPaymentProcessor : MarshalByRefObject, IPaymentProcessor
    {
	    /// <summary>
	    /// PaymentSystemKey returns this value, so changing it changes the key this processor
	    /// reports for its payment system.
	    /// </summary>
	    public const string MethodPaymentSystemKey = "method_payment";
	    
	    public const string MethodPaymentSystemName = "Payment (Method)";
	    
	    private readonly Serilog.ILogger _logger;

	    private readonly IMethodPurchaseService _purchaseService;

	    private readonly IViewService _viewService;

	    /// <summary>
	    /// All three dependencies are used by Pay, and ReturnPayment uses the logger and purchase
	    /// service.
	    /// </summary>
	    public MethodPaymentProcessor(Serilog.ILogger logger, 
		    IMethodPurchaseService purchaseService,
		    IViewService viewService)
	    {
		    _logger = logger;
		    
		    _purchaseService = purchaseService;
		    
		    _viewService = viewService;
	    }

	    public string PaymentSystemKey => MethodPaymentSystemKey;

	    public string PaymentSystemName => MethodPaymentSystemName;

        /// <summary>
        /// Flow: request a pay link, show it to the guest, block on the cashier dialog, then fail
        /// or store the payment data in the order's context.
        /// </summary>
        public void Pay(
            decimal sum,
            IOrder order,
            IPaymentItem paymentItem,
            Guid transactionId,
            IPointOfSale pointOfSale,
            IUser cashier,
            IOperationService operationService,
            IReceiptPrinter printer,
            IViewManager viewManager,
            IPaymentDataContext context)
        {
	        try
	        {
		        // The request takes no arguments; the result carries the Success, ErrorMessage,
		        // PayLink and Id fields that the rest of Pay depends on.
		        var paymentData = _purchaseService.GetPayData();

		        if (!paymentData.Success)
		        {
			        // Failure from the pay-link request stops before any window is shown.
			        throw new PaymentActionFailedException(paymentData.ErrorMessage);
		        }

		        // viewModel is null without a customer display, so every use below is guarded.
		        var viewModel = _viewService.ShowGuestQr(paymentData.PayLink);
		        
		        // The three lambdas map in order to isPaid, onPaid and onCancel. isPaid is polled
		        // by the dialog with this payment's Id until it returns true.
		        _viewService.ShowWaitPaymentDialog(
			        () => _purchaseService.IsPaid(paymentData.Id),
			        () =>
			        {
				        if (viewModel != null)
				        {
					        // The command is started without being awaited, so the guest screen
					        // can show its paid state while the cashier dialog closes on its own.
					        Observable.RunAsync(viewModel.SetPaidStateCommand.Execute(), CancellationToken.None);
				        }
			        },
			        () =>
			        {
				        // The cancel callback mutates the same paymentData object that is checked
				        // after the modal dialog returns.
				        paymentData.Success = false;
				        
				        // This text reaches the cashier through the exception thrown below.
				        paymentData.ErrorMessage = "Оплата была отменена.";
				        
				        if (viewModel != null)
				        {
					        Observable.RunAsync(viewModel.SetCancelStateCommand.Execute(), CancellationToken.None);
				        }
			        });
		        
		        // Reached only after the modal dialog closes; Success is false here only when the
		        // cashier cancelled.
		        if (!paymentData.Success)
		        {
			        // A cashier cancel is reported as a failed payment carrying the cancel
			        // message, not as PaymentActionCancelledException.
			        throw new PaymentActionFailedException(paymentData.ErrorMessage);
		        }

		        // Stored as JSON so ReturnPayment can recover the payment Id for a refund.
		        context.SetCustomData(JsonConvert.SerializeObject(paymentData));
	        }
	        catch (PaymentActionCancelledException)
	        {
		        // Rethrown as is so the general handler below doesn't wrap a cancellation into a
		        // failure.
		        throw;
	        }
	        catch (Exception ex)
	        {
		        // Any other exception is logged and replaced by PaymentActionFailedException with
		        // the same message, so the caller sees one exception type. If the stored JSON is
		        // missing, reading Id throws, and that also ends up here.
		        _logger.Error(ex, ex.Message);
		        
		        throw new PaymentActionFailedException(ex.Message);
	        }
        }

        public void ReturnPayment(
	        decimal sum,
	        Guid? orderId,
	        Guid paymentTypeId,
	        Guid transactionId,
	        IPointOfSale pointOfSale,
	        IUser cashier,
	        IReceiptPrinter printer,
	        IViewManager viewManager,
	        IPaymentDataContext context)
        {
	        try
	        {
		        // Depends on the JSON written by Pay; a payment without it has no Id to refund.
		        var paymentData = context
			        .GetCustomData<MethodPaymentData>();

		        // The stored data is replaced by the service's reply. Only its Success and
		        // ErrorMessage decide the outcome, and nothing is written back to the context.
		        paymentData = _purchaseService.CancelPay(paymentData.Id);
		        
		        if (!paymentData.Success)
		        {
			        throw new PaymentActionFailedException(paymentData.ErrorMessage);
		        }
	        }
	        catch (PaymentActionCancelledException)
	        {
		        throw;
	        }
	        catch (Exception ex)
	        {
		        // Same wrapping as in Pay: the error is logged, then reported as a failure with
		        // the original message.
		        _logger.Error(ex, ex.Message);
		        
		        throw new PaymentActionFailedException(ex.Message);
	        }
        }

        /// <summary>
        /// Always false: this payment type always needs the interactive flow.
        /// </summary>
        public bool CanPaySilently(
            decimal sum,
            Guid? orderId,
            Guid paymentTypeId,
            IPaymentDataContext context)
        {
			return false;
        }

        public void CollectData(
            Guid orderId,
            Guid paymentTypeId,
            IUser cashier,
            IReceiptPrinter printer,
            IViewManager viewManager,
            IPaymentDataContext context)
        {
        }

        public void OnPaymentAdded(
            IOrder order,
            IPaymentItem paymentItem,
            IUser cashier,
            IOperationService operationService,
            IReceiptPrinter printer,
            IViewManager viewManager,
            IPaymentDataContext context)
        {
	        
        }

        public bool OnPreliminaryPaymentEditing(
            IOrder order,
            IPaymentItem paymentItem,
            IUser cashier,
            IOperationService operationService,
            IReceiptPrinter printer,
            IViewManager viewManager,
            IPaymentDataContext context)
        {
            return false;
        }

        public void ReturnPaymentWithoutOrder(
            decimal sum,
            Guid? orderId,
            Guid paymentTypeId,
            IPointOfSale pointOfSale,
            IUser cashier,
            IReceiptPrinter printer,
            IViewManager viewManager)
        {
	        
        }

        public void PaySilently(
            decimal sum,
            IOrder order,
            IPaymentItem paymentItem,
            Guid transactionId,
            IPointOfSale pointOfSale,
            IUser cashier,
            IReceiptPrinter printer,
            IPaymentDataContext context)
        {
        }
        
        public void EmergencyCancelPaymentSilently(
            decimal sum,
            Guid? orderId,
            Guid paymentTypeId,
            Guid transactionId,
            IPointOfSale pointOfSale,
            IUser cashier,
            IReceiptPrinter printer,
            IPaymentDataContext context)
        {
        }

        public void EmergencyCancelPayment(
            decimal sum,
            Guid? orderId,
            Guid paymentTypeId,
            Guid transactionId,
            IPointOfSale pointOfSale,
            IUser cashier,
            IReceiptPrinter printer,
            IViewManager viewManager,
            IPaymentDataContext context)
        {
        }
    }
}
