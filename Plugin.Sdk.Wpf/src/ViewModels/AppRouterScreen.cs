/*
 * The root IScreen for one AppRouter window. It owns a fresh RoutingState and a back-reference to
 * the window, which the AppRouter constructor sets.
 */
using Plugin.Sdk.Wpf.Views;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.ViewModels
{
    /// <summary>
    /// Маршрутизатор приложения.
    /// </summary>
    public class AppRouterScreen : ReactiveObject, IScreen
    {
        #region Ctor

        public AppRouterScreen()
        {
            Router = new RoutingState();
        }

        #endregion

        #region Properties

        public RoutingState Router { get; }

        /// <summary>
        /// Окно приложения.
        /// </summary>
        public AppRouter View { get; internal set; }

        #endregion
    }
}
