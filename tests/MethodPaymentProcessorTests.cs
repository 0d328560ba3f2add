/*
 * Drives MethodPaymentProcessor with a real MethodPurchaseService and a TestViewService whose
 * WaitPayment each test scripts as paid or cancelled. The payment record lands as JSON in the
 * test's TestPaymentDataContext, which ReturnPayment later reads. Payment is checked to store the
 * record and show its link as a QR, cancelling is checked to fail and store nothing, and a refund
 * is checked to fail when nothing is stored.
 */
using System;
using Newtonsoft.Json.Linq;
using Plugin.App.Handlers.PaymentProcessors;
using Plugin.App.Services;
using Resto.Front.Api.Exceptions;
using Xunit;

namespace Plugin.Tests
{
    public class MethodPaymentProcessorTests
    {
        private readonly TestViewService _views = new TestViewService();

        private readonly TestPaymentDataContext _context = new TestPaymentDataContext();

        private readonly MethodPaymentProcessor _processor;

        static MethodPaymentProcessorTests()
        {
            // Mono has no PresentationCore, so GuestQrViewModel (a DrawingImage field) can't load,
            // and the first of Pay's callbacks that Mono compiles fails on it. After that Mono leaves
            // the failure to the branch that uses the view model, never taken without a customer
            // display. So each callback is compiled once here.
            var views = new TestViewService
            {
                WaitPayment = (isPaid, onPaid, onCancel) =>
                {
                    // Each callback runs in its own try, so a TypeLoadException from onPaid still
                    // lets onCancel run.
                    foreach (var callback in new[] { onPaid, onCancel })
                    {
                        try
                        {
                            callback();
                        }
                        catch (TypeLoadException)
                        {
                        }
                    }
                }
            };

            // Only PaymentActionFailedException is caught; any other exception from this warm-up
            // Pay fails the static constructor, and with it every test in the class.
            try
            {
                new MethodPaymentProcessor(TestLogger.Create(), new MethodPurchaseService(TestLogger.Create()), views)
                    .Pay(0m, null, null, Guid.Empty, null, null, null, null, null, new TestPaymentDataContext());
            }
            catch (PaymentActionFailedException)
            {
            }
        }

        public MethodPaymentProcessorTests()
        {
            _processor = new MethodPaymentProcessor(TestLogger.Create(), new MethodPurchaseService(TestLogger.Create()), _views);
        }

        /// <summary>
        /// Both helpers share _context, so a ReturnPayment after Pay sees the data that Pay stored.
        /// </summary>
        private void Pay() =>
            _processor.Pay(100m, null, null, Guid.NewGuid(), null, null, null, null, new TestViewManager(), _context);

        private void ReturnPayment() =>
            _processor.ReturnPayment(100m, Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), null, null, null, new TestViewManager(), _context);

        [Fact]
        public void Pay_WhenPaid_ShowsTheLinkAndStoresThePayment_WhichARefundCancels()
        {
            // isPaid is asserted true before onPaid runs, so the purchase service must report the
            // order as paid on the first check.
            _views.WaitPayment = (isPaid, onPaid, onCancel) =>
            {
                Assert.True(isPaid());
                onPaid();
            };

            Pay();

            var stored = JObject.Parse(_context.Data);
            Assert.Equal("123123123", (string) stored["Id"]);
            // The single shown screen must be the QR of the stored PayLink, which ties the link
            // shown to the record kept.
            Assert.Equal("qr " + (string) stored["PayLink"], Assert.Single(_views.Shown).screen);

            // This call throws unless the refund finds the stored payment, unlike the empty
            // context in the last test.
            ReturnPayment();
        }

        [Fact]
        public void Pay_WhenCancelled_FailsAndStoresNothing()
        {
            _views.WaitPayment = (isPaid, onPaid, onCancel) => onCancel();

            // The failure's message is compared exactly, so changing the text breaks this test.
            var failure = Assert.Throws<PaymentActionFailedException>(Pay);

            Assert.Equal("Оплата была отменена.", failure.Message);
            Assert.Null(_context.Data);
        }

        [Fact]
        public void ReturnPayment_WithoutStoredPayment_Fails()
        {
            // A fresh context holds null data, so there is no stored payment to refund.
            Assert.Throws<PaymentActionFailedException>(ReturnPayment);
        }
    }
}
