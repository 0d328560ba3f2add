/*
 * Makes sure a WPF Application exists, then replaces a dictionary's entries with a merged
 * reference to the application's resources.
 */
using System.Windows;

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class ResourceDictionaryHelpers
    {
        public static void SetTheme(this ResourceDictionary dictionary)
        {
            Application.Current.Initialize();

            dictionary.Clear();
            dictionary.MergedDictionaries.Add(Application.Current.Resources);
        }
    }
}
