/*
 * Builds the control from its markup, then applies the application theme to its resources when a
 * resource service is registered.
 */
using System.Windows.Controls;
using Plugin.Sdk.Wpf.Services;
using Splat;

namespace Plugin.Sdk.Wpf.Controls
{
    public partial class WaitBorder : UserControl
    {
        public WaitBorder()
        {
            InitializeComponent();
            var resourceService = Locator.Current?.GetService<BaseResourceService>();
            resourceService?.SetTheme(Resources);
        }
    }
}
