/*
 * Two axis values; Y comes first, so it is the default.
 */
namespace Plugin.Sdk.Wpf.Enums
{
    public enum Direction
    {
        Y,
        X
    }
}
