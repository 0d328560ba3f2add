using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Plugin.Sdk.Wpf.Extensions;
using Plugin.Sdk.Wpf.Services;
using Resto.Front.Api.UI;
using Splat;

namespace Plugin.Sdk.Wpf.Controls
{
    /// <summary>
    /// A text input for a touch screen: a click or touch opens the host's keyboard.
    /// </summary>
    public partial class TouchInputWithDescription : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text),
            typeof(string), typeof(TouchInputWithDescription),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public TouchInputWithDescription()
        {
            InitializeComponent();

            // Загружаем ресурсы стилей темы приложения.
            var resourceService = Locator.Current?.GetService<BaseResourceService>();
            resourceService?.SetTheme(Resources);
        }

        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// The host's view manager, which opens the keyboard.
        /// </summary>
        public IViewManager ViewManager { get; set; }

        /// <summary>
        /// A touch reaches here as a promoted click; the keyboard's answer replaces Text.
        /// </summary>
        private void Control_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Text = ViewManager.FromKeyboard(string.Empty, Text ?? string.Empty);
        }
    }
}
