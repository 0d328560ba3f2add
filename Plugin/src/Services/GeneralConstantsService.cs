/*
 * Exposes fixed plugin identity values through IGeneralConstantsService: the license module id,
 * release version and type, project name, logging and error-reporting endpoints, and the user PIN
 * key.
 */
using Plugin.Sdk.Interfaces;

namespace Plugin.App.Services
{
	public sealed class GeneralConstantsService : IGeneralConstantsService
	{
		public const int PluginLicense = 21016318;
		
		public const string Version = "0.1.3";

		/// <summary>
		/// Returns the PluginLicense constant so it can be read through the interface.
		/// </summary>
		public int PluginLicenseModuleId => PluginLicense;

		public string IikoUserPin => "IIKO_USER_PIN";

		public string ReleaseVersion => Version;

		public string SentryDsn => "https://SENTRY_PUBLIC_KEY@sentry.example/80";

		public string ElkUrl => "https://crm4rest.elk.example";

		public string ProjectName => "iiko-method";

		public string ReleaseType => "dev";
	}
}
