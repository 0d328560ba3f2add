using System;
using System.Linq;
using System.Windows;
using Autofac;
using DynamicData.Kernel;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Views;
using ReactiveUI;
using Screen = System.Windows.Forms.Screen;

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class ViewHelpers
    {
        /// <summary>
        /// Открывает AppRouter экран как диалоговое окно.
        /// </summary>
        /// <param name="container">Контейнер автофака.</param>
        /// <param name="parameters">Параметры запуска окна.</param>
        public static void ShowDialog<T>(this IContainer container, params NamedParameter[] parameters) where T : IRoutableViewModel
        {
            // Shows the dialog on the current screen, not docked into the POS window.
            container.ShowDialog<T>(ProcessAttachingType.None, null, parameters);
        }

        /// <summary>
        /// Открывает AppRouter экран как диалоговое окно.
        /// </summary>
        /// <param name="container">Контейнер автофака.</param>
        /// <param name="attachingType">Способ прикрепления к процессу.</param>
        /// <param name="parameters">Параметры запуска окна.</param>
        public static void ShowDialog<T>(this IContainer container, ProcessAttachingType attachingType, params NamedParameter[] parameters) where T : IRoutableViewModel
        {
            container.ShowDialog<T>(attachingType, null, parameters);
        }

        /// <summary>
        /// Открывает AppRouter экран как диалоговое окно.
        /// </summary>
        /// <param name="container">Контейнер автофака.</param>
        /// <param name="attachingType">Способ прикрепления к процессу.</param>
        /// <param name="screen">Экран, на котором нужно открыть окно.</param>
        /// <param name="parameters">Параметры запуска окна.</param>
        public static void ShowDialog<T>(this IContainer container, ProcessAttachingType attachingType, Screen screen, params NamedParameter[] parameters) where T : IRoutableViewModel
        {
            // The UI thread must exist before Dispatcher.Invoke is called on it.
            Application.Current.Initialize();

            // Invoke is synchronous, so the caller stays blocked until the modal dialog is closed.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var view = container.GetAppRouter<T>(attachingType, screen, parameters);
                view.ShowDialog();
            });
        }

        /// <summary>
        /// Открывает AppRouter экран и возвращает вью модель.
        /// </summary>
        /// <param name="container">Контейнер автофака.</param>
        /// <param name="parameters">Параметры запуска окна.</param>
        public static T Show<T>(this IContainer container, params NamedParameter[] parameters) where T : IRoutableViewModel
        {
            // Shows a non-modal window and returns its view model right away.
            return container.Show<T>(ProcessAttachingType.None, null, parameters);
        }

        /// <summary>
        /// Открывает AppRouter экран и возвращает вью модель.
        /// </summary>
        /// <param name="container">Контейнер автофака.</param>
        /// <param name="attachingType">Способ прикрепления к процессу.</param>
        /// <param name="parameters">Параметры запуска окна.</param>
        public static T Show<T>(this IContainer container, ProcessAttachingType attachingType, params NamedParameter[] parameters) where T : IRoutableViewModel
        {
            return container.Show<T>(attachingType, null, parameters);
        }

        /// <summary>
        /// Открывает AppRouter экран и возвращает вью модель.
        /// </summary>
        /// <param name="container">Контейнер автофака.</param>
        /// <param name="parameters">Параметры запуска окна.</param>
        public static T Show<T>(this IContainer container, ProcessAttachingType attachingType, Screen screen, params NamedParameter[] parameters) where T : IRoutableViewModel
        {
            // The result is filled in inside the dispatcher callback. Invoke is synchronous, so it
            // is set before the return below.
            var result = default(T);

            Application.Current.Initialize();

            Application.Current.Dispatcher.Invoke(() =>
            {
                var appRouter = container.GetAppRouter<T>(attachingType, screen, out var viewModel, parameters);

                result = viewModel;

                // Show does not block, so the window outlives this call, and the view model is
                // returned while the window is still open.
                appRouter.Show();
            });

            return result;
        }

        /// <summary>
        /// Возвращает окно приложения со зарегистрированной вью моделью.
        /// </summary>
        /// <param name="container">Контейнер автофака.</param>
        /// <param name="attachingType">Способ прикрепления к процессу.</param>
        /// <param name="screen">Экран, на котором нужно открыть окно.</param>
        /// <param name="result">Вью модель.</param>
        /// <param name="parameters">Параметры запуска окна.</param>
        private static AppRouter GetAppRouter<T>(this IContainer container, ProcessAttachingType attachingType, Screen screen, out T result, params NamedParameter[] parameters) where T : IRoutableViewModel
        {
            // Each call resolves a fresh window with its own screen and router.
            var appRouter = container.Resolve<AppRouter>();

            // The router screen is passed under the name "screen", so a view model constructor
            // parameter with that name receives it.
            parameters = parameters.Append(new NamedParameter("screen", appRouter.ViewModel)).AsArray();

            // Navigating to the view model makes RoutedViewHost show its paired view. Execute only
            // navigates once its result is subscribed.
            appRouter.ViewModel.Router.Navigate.Execute(result = container.Resolve<T>(parameters)).Subscribe();

            if (screen is not null)
            {
                // The move waits for Loaded, because the window needs a real size and handle
                // before it can be repositioned.
                appRouter.Loaded += (sender, e) => WindowExtensions.MoveToScreen(sender, screen);
            }

            if (attachingType is ProcessAttachingType.ToIikoFront)
            {
                // This is applied before the window is shown, so its Loaded handler is in place in
                // time.
                appRouter.AttachingToIikoWindowProcess();
            }

            return appRouter;
        }

        /// <summary>
        /// Возвращает окно приложения со зарегистрированной вью моделью.
        /// </summary>
        private static AppRouter GetAppRouter<T>(this IContainer container, ProcessAttachingType attachingType, Screen screen, params NamedParameter[] parameters) where T : IRoutableViewModel
        {
            return container.GetAppRouter<T>(attachingType, screen, out _, parameters);
        }
    }
}
