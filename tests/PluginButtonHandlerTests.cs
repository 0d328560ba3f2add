/*
 * Checks that PluginButtonHandler adds the two plugins-menu buttons, that invoking them opens the
 * matching screens through the view service, that disposing removes them, and that a screen that
 * throws is only logged.
 */
using System;
using Plugin.App.Handlers.IikoIntegration;
using Resto.Front.Api.UI;
using Xunit;

namespace Plugin.Tests
{
    public class PluginButtonHandlerTests
    {
        [Fact]
        public void Buttons_OpenTheirScreensWithTheViewManager_AndDisposeRemovesThem()
        {
            var operations = new TestOperationService();
            var views = new TestViewService();
            var viewManager = new TestViewManager();
            var handler = new PluginButtonHandler(TestLogger.Create(), operations, views);

            // Captions are dictionary keys; calling a stored callback does what a click does, here
            // with a null printer.
            operations.Buttons["Method: Выбор темы"]((viewManager, null));
            operations.Buttons["Method: Настройки плагина"]((viewManager, null));

            // The order follows the clicks, and each entry keeps the view manager that was passed
            // in.
            Assert.Equal(new (string, IViewManager)[] { ("theme", viewManager), ("settings", viewManager) }, views.Shown);

            handler.Dispose();

            Assert.Empty(operations.Buttons);
        }

        [Fact]
        public void AFailingScreen_IsLogged_NotThrown()
        {
            var operations = new TestOperationService();
            var log = new TestLogger();
            // The handler is never disposed, so its buttons stay registered for the clicks below.
            new PluginButtonHandler(log.Logger, operations, new TestViewService { Failure = new InvalidOperationException("no screen") });

            operations.Buttons["Method: Настройки плагина"]((new TestViewManager(), null));
            operations.Buttons["Method: Выбор темы"]((new TestViewManager(), null));

            // One event per click, each carrying the exception the view service threw.
            Assert.Equal(2, log.Events.Count);
            Assert.All(log.Events, e => Assert.Equal("no screen", e.Exception.Message));
        }
    }
}
