/*
 * Holds the UI settings; DarkMode picks the dark or light theme.
 */
namespace Plugin.App.Models
{
	public class UiConfig
	{
		public bool DarkMode { get; set; }
	}
}
