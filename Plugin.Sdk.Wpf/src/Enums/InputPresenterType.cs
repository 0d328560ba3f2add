/*
 * Kinds of input presentation, with None as the default value.
 */
namespace Plugin.Sdk.Wpf.Enums
{
    public enum InputPresenterType
    {
        None,

        PhoneNumber,

        PinCode,

        Date
    }
}
