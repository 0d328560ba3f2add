/*
 * Lists three states for the guest QR view: waiting, paid and cancelled.
 */
namespace Plugin.App.Enums
{
    public enum GuestQrViewState
    {
        Wait,
        Paid,
        Cancel
    }
}
