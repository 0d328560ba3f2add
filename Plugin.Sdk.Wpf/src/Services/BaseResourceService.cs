/*
 * Holds a dark and a light colour dictionary loaded from XAML resources and merges one of them
 * into a target dictionary. Subclasses may override the URIs or the IsDarkTheme flag, which
 * defaults to dark. Load must run before SetTheme, as ResourceService does in its constructor.
 */
using System;
using System.Windows;

namespace Plugin.Sdk.Wpf.Services
{
    /// <summary>
    /// Базовый сервис ресурсов приложения.
    /// </summary>
    public abstract class BaseResourceService
    {
        #region Protected properties

        protected virtual string DarkThemeUri => @"/Plugin.Sdk.Wpf;component/Styles/Theme.Colors.Dark.xaml";

        protected virtual string LightThemeUri => @"/Plugin.Sdk.Wpf;component/Styles/Theme.Colors.Light.xaml";

        protected virtual ResourceDictionary DarkThemeResourceDictionary { get; set; }

        protected virtual ResourceDictionary LightThemeResourceDictionary { get; set; }

        #endregion

        #region Abstract

        /// <summary>
        /// Устанавливает тему.
        /// </summary>
        public virtual void SetTheme(ResourceDictionary dictionary)
        {
            // Each call adds another merged dictionary; nothing merged earlier is removed.
            if (IsDarkTheme)
            {
                dictionary.MergedDictionaries.Add(DarkThemeResourceDictionary);

                return;
            }

            dictionary.MergedDictionaries.Add(LightThemeResourceDictionary);
        }

        protected virtual void Load()
        {
            // The as-cast leaves the property null if the loaded XAML root is not a
            // ResourceDictionary.
            DarkThemeResourceDictionary = Application.LoadComponent(new Uri(DarkThemeUri, UriKind.Relative)) as ResourceDictionary;
            LightThemeResourceDictionary = Application.LoadComponent(new Uri(LightThemeUri, UriKind.Relative)) as ResourceDictionary;
        }

        #endregion

        /// <summary>
        /// Включена ли тёмная тема.
        /// </summary>
        protected virtual bool IsDarkTheme { get; } = true;
    }
}
