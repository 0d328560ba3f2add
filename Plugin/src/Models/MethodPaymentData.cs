namespace Plugin.App.Models
{
	/// <summary>
	/// Result of a payment request; Success and ErrorMessage are also written by the cancel path
	/// and serialized into the payment context.
	/// </summary>
	public class MethodPaymentData
	{
		/// <summary>
		/// Идентификатор платежа Method
		/// </summary>
		public string Id { get; set; }
		
		/// <summary>
		/// Ссылка на оплату Method
		/// </summary>
		public string PayLink { get; set; }

		public bool Success { get; set; }

		public string ErrorMessage { get; set; }
	}
}
