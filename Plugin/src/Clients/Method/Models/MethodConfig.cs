namespace Clients.Method.Models
{
	/// <summary>
	/// Access to the Method service, entered on the settings screen.
	/// </summary>
	public class MethodConfig
	{
		/// <summary>
		/// Адрес сервиса Method
		/// </summary>
		public string Server { get; set; }

		public string MtdRef { get; set; }

		public string Key { get; set; }

		public long Sector { get; set; }

		public int LifePeriod { get; set; }

		public int Currency { get; set; }
	}
}
