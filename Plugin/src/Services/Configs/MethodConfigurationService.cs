/*
 * Supplies MethodConfig through the shared base configuration service, naming the base and working
 * XML files it uses and the default it supplies.
 */
using Plugin.Sdk.Services;
using Clients.Method.Models;
using LazyCache;
using Resto.Front.Api;
using Serilog;

namespace Plugin.App.Services.Configs
{
    public sealed class MethodConfigurationService : BaseConfigurationService<MethodConfig>
    {
        public MethodConfigurationService(IPluginIntegrationService integrationService, IAppCache appCache, Serilog.ILogger logger)
            : base(integrationService, appCache, logger)
        {
        }

        protected override string BaseConfigFileName => "base.method_config.xml";

        protected override string ConfigFileName => "method_config.xml";

        /// <summary>
        /// Returns a new instance on each call, so callers never share the default object.
        /// </summary>
        protected override MethodConfig GetDefaultConfig()
        {
            return new MethodConfig();
        }
    }
}
