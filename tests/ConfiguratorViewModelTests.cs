/*
 * Tests the Method and theme configurator view models against a container that
 * MethodPlugin.RegisterServices fills with a temporary configs folder. The container is built per
 * test, kept in the static PluginContext.Container and disposed after the test.
 * CheckAccessToMethod is checked against a live MethodService on a free loopback port, an empty
 * port, a non-URL server and an HTTP listener that answers HTML. The load commands are checked to
 * fill the fields from what the configuration service stored, and the save command's CanExecute is
 * checked to follow the fields.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Windows.Input;
using Autofac;
using Clients.Method.Models;
using MethodServer;
using Plugin.App;
using Plugin.App.Models;
using Plugin.App.Wpf.ViewModels.Configs;
using Plugin.Sdk.Services;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so every test gets a
    /// freshly built container and an empty configs folder.
    /// </summary>
    public class ConfiguratorViewModelTests : IDisposable
    {
        private readonly TestIntegrationService _integration = new TestIntegrationService();

        private readonly MethodConfiguratorViewModel _viewModel;

        public ConfiguratorViewModelTests()
        {
            var builder = new ContainerBuilder();
            MethodPlugin.RegisterServices(builder, new TestOperationService(), _integration);
            // The container goes into a static field that other classes read, which is why the
            // assembly turns off parallel test runs.
            PluginContext.Container = builder.Build();

            _viewModel = new MethodConfiguratorViewModel(TestLogger.Create(),
                PluginContext.Container.Resolve<BaseConfigurationService<MethodConfig>>(), new TestScreen(), new TestViewManager());
        }

        public void Dispose()
        {
            PluginContext.Container.Dispose();
            _integration.Dispose();
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused port; the listener is stopped at once so
        /// the test can bind that port again.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Sector 42 matches the MethodService started below, so only the key decides whether
        /// access is granted.
        /// </summary>
        private static MethodConfig Config(int port, string key) =>
            new MethodConfig { Server = $"http://127.0.0.1:{port}", Sector = 42, Key = key, MtdRef = "ref", LifePeriod = 10, Currency = 643 };

        [Fact]
        public void CheckAccessToMethod_PassesWithTheServicesSectorAndKeyOnly()
        {
            var port = FreePort();

            // Server and sector are the same for both checks, so the false result can only come
            // from the wrong key.
            using (new MethodService(port, 42, "secret"))
            {
                Assert.True(_viewModel.CheckAccessToMethod(Config(port, "secret")));
                Assert.False(_viewModel.CheckAccessToMethod(Config(port, "wrong")));
            }
        }

        [Fact]
        public void CheckAccessToMethod_FailsWhenNothingListensServerIsNoUrlOrTheAnswerIsNoJson()
        {
            // Nothing listens on a port that was just freed, so the request fails and the method
            // must report false rather than throw.
            Assert.False(_viewModel.CheckAccessToMethod(Config(FreePort(), "secret")));
            Assert.False(_viewModel.CheckAccessToMethod(new MethodConfig { Server = "no url", Sector = 42, Key = "secret" }));

            var port = FreePort();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                // The listener answers only the first request; disposing the writer closes the
                // response stream, which sends the HTML body.
                listener.GetContextAsync().ContinueWith(context =>
                {
                    using (var writer = new StreamWriter(context.Result.Response.OutputStream))
                    {
                        writer.Write("<html>Not the Method service</html>");
                    }
                });

                Assert.False(_viewModel.CheckAccessToMethod(Config(port, "secret")));
            }
        }
    
        [Fact]
        public void LoadConfig_FillsTheFieldsFromTheConfigurationService()
        {
            // The config is saved through the same container that supplied the view model's
            // configuration service.
            PluginContext.Container.Resolve<BaseConfigurationService<MethodConfig>>().Save(Config(8080, "secret"));

            // Execute returns an observable; Wait blocks until the command completes, so the
            // fields are set before the assertion.
            _viewModel.LoadConfigCommand.Execute().Wait();

            // The expected Sector is 42L; if Sector were an int, the tuple types would differ and
            // Assert.Equal would fail.
            Assert.Equal(("http://127.0.0.1:8080", "ref", "secret", 42L),
                (_viewModel.Server, _viewModel.MtdRef, _viewModel.Key, _viewModel.Sector));
        }

        [Fact]
        public void SaveConfigCommand_CanExecuteOnlyWhileServerKeyAndMtdRefAreFilledAndSectorIsAboveZero()
        {
            // ReactiveCommand is used through ICommand so CanExecute can be read synchronously;
            // with all fields empty it starts false.
            ICommand save = _viewModel.SaveConfigCommand;
            Assert.False(save.CanExecute(null));

            _viewModel.Server = "http://127.0.0.1:8080";
            _viewModel.Key = "secret";
            _viewModel.MtdRef = "ref";
            // Server, Key and MtdRef are filled, but Sector is still 0, so saving stays disabled.
            Assert.False(save.CanExecute(null));

            _viewModel.Sector = 1;
            Assert.True(save.CanExecute(null));

            // An empty string counts as not filled, so clearing one field disables saving again.
            _viewModel.MtdRef = "";
            Assert.False(save.CanExecute(null));
        }

        [Fact]
        public void ThemeScreen_LoadConfig_SetsDarkModeFromTheStoredConfig()
        {
            var configurationService = PluginContext.Container.Resolve<BaseConfigurationService<UiConfig>>();
            var viewModel = new UiConfiguratorViewModel(TestLogger.Create(), configurationService, new TestScreen(), new TestViewManager());

            // True and then false are saved and loaded in turn, so each value has to come from the
            // store, not from a default.
            configurationService.Save(new UiConfig { DarkMode = true });
            viewModel.LoadConfigCommand.Execute().Wait();
            Assert.True(viewModel.DarkMode);

            configurationService.Save(new UiConfig { DarkMode = false });
            viewModel.LoadConfigCommand.Execute().Wait();
            Assert.False(viewModel.DarkMode);
        }
    }
}
