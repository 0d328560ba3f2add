/*
 * Declares read-only plug-in values; the start registers GeneralConstantsService for them as a
 * single instance and logs ProjectName and ReleaseVersion.
 */
namespace Plugin.Sdk.Interfaces
{
    /// <summary>
    /// Fixed values of the plug-in.
    /// </summary>
    public interface IGeneralConstantsService
    {
        int PluginLicenseModuleId { get; }

        string IikoUserPin { get; }

        string ReleaseVersion { get; }

        string SentryDsn { get; }

        string ElkUrl { get; }

        string ProjectName { get; }

        string ReleaseType { get; }
    }
}
