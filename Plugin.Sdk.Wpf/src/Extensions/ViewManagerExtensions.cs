/*
 * Thin helpers over the host's view manager: one turns a permission prompt into a bool, and the
 * other shows an on-screen keyboard that falls back to the initial text.
 */
using Resto.Front.Api.UI;

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class ViewManagerExtensions
    {
        public static bool CheckAdminPermission(this IViewManager viewManager)
        {
            return viewManager.ShowCheckPermissionPopup("B_ADM", true) is not null;
        }

        public static string FromKeyboard(this IViewManager viewManager, string name, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false)
        {
            var result = viewManager.ShowKeyboard(name, initialText, isMultiline, maxLength, capitalize, isPassword);

            // A null result gives back the initial text unchanged.
            return result ?? initialText;
        }
    }
}
