/*
 * Contract to get payment data, check whether a payment is paid by its id, and cancel a payment.
 */
using Plugin.App.Models;

namespace Plugin.App.Interfaces
{
    public interface IMethodPurchaseService
    {
        MethodPaymentData GetPayData();

        bool IsPaid(string paymentId);

        MethodPaymentData CancelPay(string paymentId);
    }
}
