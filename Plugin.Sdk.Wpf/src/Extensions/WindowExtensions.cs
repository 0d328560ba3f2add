using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Plugin.Sdk.Wpf.Enums;

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class WindowExtensions
    {
        /// <summary>
        /// Название процесса iiko.
        /// </summary>
        private const string IikoFrontProcessName = "iikoFront.Net";

        /// <summary>
        /// Перемещает окно на выбранный экран.
        /// </summary>
        /// <param name="window">Окно приложения.</param>
        /// <param name="screen">Экран, на который нужно переместить окно.</param>
        public static void MoveToScreen(object window, Screen screen = null)
        {
            // An object overload, so it can be used directly as an event handler whose sender is
            // the window.
            MoveToScreen(window as Window, screen);
        }

        /// <summary>
        /// Перемещает окно на выбранный экран.
        /// </summary>
        /// <param name="window">Окно приложения.</param>
        /// <param name="screen">Экран, на который нужно переместить окно.</param>
        public static void MoveToScreen(Window window, Screen screen = null)
        {
            // Окно должно быть в нормальном состоянии
            window.WindowState = WindowState.Normal;

            // With no screen given, the window goes to the primary monitor.
            screen ??= Screen.PrimaryScreen;

            // Пиксели монитора
            int screenPixelsWidth = screen.Bounds.Width;
            int screenPixelsHeight = screen.Bounds.Height;

            // Перемещение на экран и задача размера окна
            window.Top = PixelsToPoints(screen.WorkingArea.Location.Y, Direction.Y);
            // Screen coordinates are in device pixels, while WPF sizes are in device-independent
            // units, so every value is converted.
            window.Left = PixelsToPoints(screen.WorkingArea.Location.X, Direction.X);
            window.Height = PixelsToPoints(screenPixelsHeight, Direction.Y);
            // The window takes the full screen height and half its width. For example, a 1920x1080
            // monitor at 100% scaling gives a window 960 wide and 1080 high.
            window.Width = PixelsToPoints(screenPixelsWidth / 2, Direction.X);
        }

        /// <summary>
        /// Создаёт родителя для WPF отображения в Iiko (внедряет WPF в поток iiko)
        /// </summary>
        public static void AttachingToIikoWindowProcess(this Window view)
        {
            // Устанавливаем параметры показа
            view.Topmost = true;
            view.ShowInTaskbar = false;
            view.ShowActivated = true;

            // Startup location and state are saved now and restored after reparenting, since
            // SetParent can disturb them.
            var windowStartupLocation = view.WindowStartupLocation;
            var windowState = view.WindowState;
            // SingleOrDefault throws if more than one POS process with this name is running.
            var frontProcess = Process.GetProcessesByName(IikoFrontProcessName).SingleOrDefault();

            view.Loaded += ViewOnLoaded;

            void ViewOnLoaded(object sender, RoutedEventArgs e)
            {
                // Without a running POS process the window opens as a normal top-level window.
                if (frontProcess is not null)
                {
                    // Задаём родительский процесс
                    IntPtr parentHandle = frontProcess.MainWindowHandle;
                    // The WPF window handle exists only after loading, which is why reparenting
                    // happens inside Loaded.
                    SetParent(new WindowInteropHelper(view).Handle, parentHandle);

                    // Восстанавливаем параметры показа
                    view.WindowState = windowState;
                    view.WindowStartupLocation = windowStartupLocation;
                }

                // The handler detaches itself so that reparenting happens only once.
                view.Loaded -= ViewOnLoaded;
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// Конвертирует пиксели в размеры окна выбранного экрана.
        /// </summary>
        /// <param name="pixels">Количество пикселей.</param>
        /// <param name="direction">Размер экрана, на который нужно откинуть.</param>
        public static double PixelsToPoints(int pixels, Direction direction)
        {
            // The scale is the ratio of the WPF work area to the primary screen's pixel work area.
            // For example, at 150% scaling 1920 pixels map to 1280 units.
            return direction switch
            {
                Direction.X => pixels * SystemParameters.WorkArea.Width / Screen.PrimaryScreen.WorkingArea.Width,
                _ => pixels * SystemParameters.WorkArea.Height / Screen.PrimaryScreen.WorkingArea.Height,
            };
        }

        /// <summary>
        /// Конвертирует размеры окна выбранного экрана в пиксели.
        /// </summary>
        /// <param name="wpfPoints">Размер окна.</param>
        /// <param name="direction">Размер экрана.</param>
        public static double PointsToPixels(double wpfPoints, Direction direction)
        {
            // This is the inverse of PixelsToPoints, and it uses the primary screen's ratio for
            // any monitor.
            return direction switch
            {
                Direction.X => wpfPoints * Screen.PrimaryScreen.WorkingArea.Width / SystemParameters.WorkArea.Width,
                _ => wpfPoints * Screen.PrimaryScreen.WorkingArea.Height / SystemParameters.WorkArea.Height,
            };
        }
    }
}
