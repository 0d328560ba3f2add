/*
 * Chooses between the dark and light WPF colour dictionaries from the UiConfig DarkMode setting,
 * and calls the base Load once the config is stored.
 */
using Plugin.Sdk.Wpf.Services;
using Plugin.App.Models;
using Plugin.Sdk.Services;

namespace Plugin.App.Services
{
    public class ResourceService : BaseResourceService
    {
	    private readonly BaseConfigurationService<UiConfig> _config;
	    
        public ResourceService(BaseConfigurationService<UiConfig> config)
        {
	        _config = config;
	        
            // _config is assigned before this call, so IsDarkTheme already has a config if Load
            // reads it.
            Load();
        }
        
        protected override string DarkThemeUri => "/Plugin;component/App/Wpf/Styles/Theme.Colors.Dark.xaml";

        protected override string LightThemeUri => "/Plugin;component/App/Wpf/Styles/Theme.Colors.Light.xaml";

        /// <summary>
        /// Reads the config on every access rather than caching the value.
        /// </summary>
        protected override bool IsDarkTheme => _config.Get().DarkMode;
    }
}
