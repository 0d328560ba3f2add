/*
 * Looks up Windows Forms screens: the primary one, one by zero-based index, or the first that
 * matches a predicate. Each lookup returns null when nothing matches.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Plugin.Sdk.Wpf.Helpers
{
    public static class ScreenHelper
    {
        public static Screen GetPrimaryScreen()
        {
            return GetScreen(item => item.Primary);
        }

        public static Screen GetScreenWithNumber(int number)
        {
            try
            {
                return Screen.AllScreens[number];
            }
            catch (Exception)
            {
                // Any index outside AllScreens, including a negative one, ends here.
                return null;
            }
        }

        public static Screen GetScreen(Func<Screen, bool> func)
        {
            return Screen.AllScreens.FirstOrDefault(func);
        }
    }
}
