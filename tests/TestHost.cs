/*
 * Test doubles for the host and the plug-in's screens, which record what was asked of them so the
 * tests can assert on it. TestOperationService keeps buttons and payment types in collections, and
 * the disposable it returns takes each one out again. TestViewService records screens instead of
 * opening them, can throw a set exception, and passes the wait-for-payment callbacks to a delegate
 * each test supplies. TestIntegrationService and TestCache give each test its own folder and
 * cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Disposables;
using LazyCache;
using LazyCache.Providers;
using Microsoft.Extensions.Caching.Memory;
using Autofac;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.ViewModels.Configs;
using Resto.Front.Api;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;
using ReactiveUI;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

// The tests share PluginContext.Container, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    /// <summary>
    /// The host's configs directory in a new temporary folder.
    /// </summary>
    public sealed class TestIntegrationService : IPluginIntegrationService, IDisposable
    {
        /// <summary>
        /// Each instance gets its own folder named by a new GUID, so tests never read each other's
        /// files.
        /// </summary>
        public string Directory { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public TestIntegrationService()
        {
            System.IO.Directory.CreateDirectory(Directory);
        }

        public string GetConfigsDirectoryPath() => Directory;

        /// <summary>
        /// The delete is recursive, so it also removes the files the configuration services wrote.
        /// </summary>
        public void Dispose() => System.IO.Directory.Delete(Directory, true);
    }

    public sealed class TestLogger : ILogEventSink
    {
        public List<LogEvent> Events { get; } = new List<LogEvent>();

        public void Emit(LogEvent logEvent) => Events.Add(logEvent);

        /// <summary>
        /// Each read builds a new logger that writes to this sink, and all of them add to the same
        /// Events list.
        /// </summary>
        public ILogger Logger => new LoggerConfiguration().WriteTo.Sink(this).CreateLogger();

        /// <summary>
        /// This logger has no sinks, so everything logged through it is dropped.
        /// </summary>
        public static ILogger Create() => new LoggerConfiguration().CreateLogger();
    }

    public static class TestCache
    {
        /// <summary>
        /// A cache of its own: CachingService() would share one static cache between the tests.
        /// </summary>
        public static IAppCache Create() => new CachingService(new MemoryCacheProvider(new MemoryCache(new MemoryCacheOptions())));
    }

    /// <summary>
    /// The host's plugins menu and payment types.
    /// </summary>
    public sealed class TestOperationService : IOperationService
    {
        public Dictionary<string, Action<(IViewManager vm, IReceiptPrinter printer)>> Buttons { get; } =
            new Dictionary<string, Action<(IViewManager vm, IReceiptPrinter printer)>>();

        public List<IPaymentProcessor> PaymentSystems { get; } = new List<IPaymentProcessor>();

        public IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback)
        {
            // Dictionary.Add throws on a duplicate caption, so adding the same button twice fails
            // here.
            Buttons.Add(caption, callback);
            // The Rx disposable runs its action only once, so disposing twice removes the caption
            // once.
            return Disposable.Create(() => Buttons.Remove(caption));
        }

        public IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor)
        {
            PaymentSystems.Add(paymentProcessor);
            return Disposable.Create(() => PaymentSystems.Remove(paymentProcessor));
        }
    }

    public sealed class TestViewManager : IViewManager
    {
        /// <summary>
        /// A null user and null text behave like a refused PIN and a cancelled keyboard.
        /// </summary>
        public IUser ShowCheckPermissionPopup(string permissionCode, bool ignoreCurrentUser) => null;

        public string ShowKeyboard(string caption, string initialText, bool isMultiline, int maxTextLength, bool capitalize, bool isPassword) => null;
    }

    public sealed class TestPaymentDataContext : IPaymentDataContext
    {
        public string Data { get; private set; }

        public void SetCustomData(string data) => Data = data;

        public string GetCustomData() => Data;
    }

    public sealed class TestScreen : IScreen
    {
        /// <summary>
        /// The screen has no router, so nothing can be navigated through it.
        /// </summary>
        public RoutingState Router => null;
    }

    /// <summary>
    /// Stands in for the screens, which need WPF: it records what was asked of it.
    /// </summary>
    public sealed class TestViewService : IViewService
    {
        public List<(string screen, IViewManager viewManager)> Shown { get; } = new List<(string, IViewManager)>();

        public Exception Failure { get; set; }

        public Action<Func<bool>, Action, Action> WaitPayment { get; set; }

        public IContainer Container => null;

        public void ShowUiConfiguratorDialog(IViewManager viewManager) => Show("theme", viewManager);

        public void ShowMethodConfiguratorDialog(IViewManager viewManager) => Show("settings", viewManager);

        /// <summary>
        /// The QR is recorded with a "qr " prefix; callers get no view model back.
        /// </summary>
        public GuestQrViewModel ShowGuestQr(string qrCodeString)
        {
            Shown.Add(("qr " + qrCodeString, null));
            return null;
        }

        /// <summary>
        /// WaitPayment must be set before this is called, or the call throws
        /// NullReferenceException.
        /// </summary>
        public void ShowWaitPaymentDialog(Func<bool> isPaid, Action onPaid, Action onCancel) => WaitPayment(isPaid, onPaid, onCancel);

        private void Show(string screen, IViewManager viewManager)
        {
            Shown.Add((screen, viewManager));

            // The screen is recorded before Failure is thrown, so Shown lists it even when it
            // fails.
            if (Failure != null)
            {
                throw Failure;
            }
        }
    }
}
