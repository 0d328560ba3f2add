/*
 * Starts the plug-in from a freshly built container and checks that it adds both menu buttons and
 * the single payment type, and that disposing the result removes them all.
 */
using System.Linq;
using Autofac;
using Plugin.App;
using Plugin.App.Handlers.PaymentProcessors;
using Xunit;

namespace Plugin.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_AddsTheButtonsAndThePaymentType_AndDisposeRemovesThem()
        {
            using var integration = new TestIntegrationService();
            var operations = new TestOperationService();
            var builder = new ContainerBuilder();
            MethodPlugin.RegisterServices(builder, operations, integration);
            PluginContext.Container = builder.Build();

            var started = MethodPlugin.Start(PluginContext.Container);

            // Captions are sorted first, so the order in which they were added does not matter.
            Assert.Equal(new[] { "Method: Выбор темы", "Method: Настройки плагина" }, operations.Buttons.Keys.OrderBy(x => x));
            // Assert.Single also fails if a second payment type was registered.
            var paymentSystem = Assert.IsType<MethodPaymentProcessor>(Assert.Single(operations.PaymentSystems));
            Assert.Equal("Payment (Method)", paymentSystem.PaymentSystemName);

            started.Dispose();

            Assert.Empty(operations.Buttons);
            Assert.Empty(operations.PaymentSystems);
        }
    }
}
