/*
 * Supplies UiConfig through the shared base configuration service with its own XML file names;
 * ResourceService reads DarkMode from it to choose the theme.
 */
using Plugin.Sdk.Services;
using LazyCache;
using Plugin.App.Models;
using Resto.Front.Api;
using Serilog;

namespace Plugin.App.Services.Configs
{
    public sealed class UiConfigurationService : BaseConfigurationService<UiConfig>
    {
        public UiConfigurationService(IPluginIntegrationService integrationService, IAppCache appCache, Serilog.ILogger logger)
            : base(integrationService, appCache, logger)
        {
        }

        protected override string BaseConfigFileName => "base.ui_config.xml";

        protected override string ConfigFileName => "ui_config.xml";

        /// <summary>
        /// A bare new UiConfig would have DarkMode false, so the default turns dark mode on
        /// explicitly.
        /// </summary>
        protected override UiConfig GetDefaultConfig()
        {
	        return new UiConfig
	        {
		        DarkMode = true
	        };
        }
    }
}
