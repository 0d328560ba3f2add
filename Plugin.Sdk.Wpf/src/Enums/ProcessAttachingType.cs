/*
 * Ways of attaching to a process, with None as the default.
 */
namespace Plugin.Sdk.Wpf.Enums
{
    public enum ProcessAttachingType
    {
        None,

        ToIikoFront
    }
}
