/*
 * Starts a WPF Application on its own STA thread when none exists, and shuts it down by ending
 * that thread's dispatcher.
 */
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Инициализирует приложение.
        /// </summary>
        /// <param name="application">Текущее приложение.</param>
        public static void Initialize(this Application application)
        {
            // Extension methods accept a null receiver, so callers pass Application.Current and
            // startup happens only when it is null.
            if (application is not null)
            {
                return;
            }

            using var uiThreadStartedSignal = new ManualResetEvent(initialState: false);

            var uiThread = new Thread(() => AppCreateAndStart(uiThreadStartedSignal));

            uiThread.SetApartmentState(ApartmentState.STA);
            uiThread.Start();

            // Blocks the caller until the new app raises Startup, so Application.Current is set
            // when this returns.
            uiThreadStartedSignal.WaitOne();
        }

        /// <summary>
        /// Закрывает приложение.
        /// </summary>
        /// <param name="application">Текущее приложение.</param>
        public static void Shutdown(this Application application)
        {
            application.Dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
            // Waits for the UI thread to finish processing the shutdown and exit.
            application.Dispatcher.Thread.Join();
        }

        private static void AppCreateAndStart(ManualResetEvent manualResetEvent)
        {
            // OnExplicitShutdown keeps Run going after the last window closes, until Shutdown is
            // called.
            var app = new Application()
            {
                ShutdownMode = ShutdownMode.OnExplicitShutdown,
            };

            void AppOnStartup(object sender, StartupEventArgs e)
            {
                manualResetEvent.Set();
                app.Startup -= AppOnStartup;
            }

            app.Startup += AppOnStartup;

            app.Run();
        }
    }
}
