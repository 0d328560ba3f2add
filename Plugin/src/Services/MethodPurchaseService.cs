/*
 * Simulates the payment backend: each call blocks its calling thread for two seconds and then
 * returns a fixed result without making any request.
 */
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Serilog;

namespace Plugin.App.Services
{
	public class MethodPurchaseService : IMethodPurchaseService
	{
		private readonly Serilog.ILogger _logger;
		
		public MethodPurchaseService(Serilog.ILogger logger)
		{
			_logger = logger;
		}

		/// <summary>
		/// Returns a fixed payment id and pay link, with Success set to true and an empty
		/// ErrorMessage.
		/// </summary>
		public MethodPaymentData GetPayData()
		{
			// Пример длительного запроса
			System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(2));

			return new MethodPaymentData
			{
				Id = "123123123",
				PayLink = "https://www.example.com/?qR0hT=E5RMjjHYscX9Pp7zliy6GNWnpCxUBdfOFo8tY1agV2KLmvDZcs3qe4aJwSbulrX-7kbhTtU-IVPNRxMeH5+g81296qUY236ixYUVQdCxshMuimKeHOz0COe7UjJ2x-W4CR+iopX8BWdGbrD7lwiRYZfy4+3ox++66yFzZnA8NwX2It2fxpy3xOnT7nX4xx11lxjWcc/tcyy7Y1Q8I55/HijDn8ZqYe7yxZzx4n69dEM23ZYmCA9wbxqiTiz4eNkf3ag6Qt3wLN513KYCCoC8vS-Qtcp2HteML0+5puj2I4R3j7kfYpvOQVStnprggTzKsSqsUjXF5KlNv0cEgKd/eew2fIfaXc4UkAwxgGJF1jELhQ6bjxEtwUxCOVJQVX6ya",
				Success = true,
				ErrorMessage = string.Empty,
			};
		}

		/// <summary>
		/// Echoes the given paymentId back with an empty PayLink and reports the cancellation as
		/// successful.
		/// </summary>
		public MethodPaymentData CancelPay(string paymentId)
		{
			// Пример длительного запроса
			System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(2));
			
			return new MethodPaymentData
			{
				Id = paymentId,
				PayLink = string.Empty,
				Success = true,
				ErrorMessage = string.Empty,
			};
		}

		/// <summary>
		/// Returns true after the delay, whatever paymentId is passed.
		/// </summary>
		public bool IsPaid(string paymentId)
		{
			// Пример длительного запроса
			System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(2));
			
			return true;
		}
	}
}
