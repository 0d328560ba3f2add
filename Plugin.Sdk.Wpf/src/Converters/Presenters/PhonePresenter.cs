using FluentValidation.Results;
using Plugin.Sdk.Wpf.Validators;
using ReactiveUI;
using Splat;
using System;
using System.Linq;
using System.Windows;

namespace Plugin.Sdk.Wpf.Converters.Presenters
{
	/// <summary>
	///     Бинд Телефон -> Весуальное предоставление
	/// </summary>
	public class PhonePresenter : IBindingTypeConverter, IEnableLogger
	{
		#region -- Регион конструкторов --

		public PhonePresenter()
		{
		}

		#endregion

		#region -- Регион статических методов --

		/// <summary>
		///     Форматировать номер телефона
		/// </summary>
		public static string FormatPhoneNumber(string value)
		{
			value = value ?? string.Empty;
			var countryCodeValidator = new PhoneCountryCodeValidator();

			// The twelve trailing spaces pad the digits so the Substring calls below cannot run
			// past the end for short input; missing digits show as blanks.
			var digits = new string(value.Where(char.IsDigit).ToArray()) + "            ";
			var phonePart = string.Empty;

			var format = "+{0} {1} {2} {3} {4}";

			// The longest prefix that PhoneCountryCodeValidator accepts wins, tried from four
			// digits down to one.
			for (var i = 4; i > 0; i--)
			{
				var code = digits.Substring(0, i);

				if (countryCodeValidator.Validate(code).IsValid)
				{
					phonePart = digits.Substring(i, digits.Length - i);

					/*
					 * Для кода с длиной 4 идёт такая разбивка
					 * + xxxx xxx xx xx
					 * Для кода с длиной 3 идёт такая разбивка
					 * + xxx xx xxx xx xx
					 * Для кодов 2 и 1 идёт такая разбивка
					 * + x xxx xxx xx xx
					 *   xx xxx xxx xx xx
					 */

					if (i == 4)
						return string.Format("+{0} {1} {2} {3}",
							code,
							phonePart.Substring(0, 3),
							phonePart.Substring(3, 2),
							phonePart.Substring(5, 2));

					if (i == 3)
						return string.Format(format,
							code,
							phonePart.Substring(0, 2),
							phonePart.Substring(2, 3),
							phonePart.Substring(5, 2),
							phonePart.Substring(7, 2));

					// Codes of length 2 and 1 share one grouping. For example, "79161234567" with
					// code "7" gives "+7 916 123 45 67".
					if (i == 2)
						return string.Format(format,
							code,
							phonePart.Substring(0, 3),
							phonePart.Substring(3, 3),
							phonePart.Substring(6, 2),
							phonePart.Substring(8, 2));

					if (i == 1)
						return string.Format(format,
							code,
							phonePart.Substring(0, 3),
							phonePart.Substring(3, 3),
							phonePart.Substring(6, 2),
							phonePart.Substring(8, 2));
				}
			}

			// When no prefix validates, the 1-3-3-2-2 grouping is applied to the raw digits.
			return string.Format(format,
				digits.Substring(0, 1),
				digits.Substring(1, 3),
				digits.Substring(4, 3),
				digits.Substring(7, 2),
				digits.Substring(9, 2));
		}

		#endregion

		/// <summary>
		///     Методы сопоставления
		/// </summary>
		public int GetAffinityForObjects(Type fromType, Type toType)
		{
			// Any string to string binding gets this affinity.
			if (fromType == typeof(string) && toType == typeof(string))
				return 100;

			return 0;
		}

		#region -- Регион открытых методов

		/// <summary>
		///     Конвертировать
		/// </summary>
		public string Convert(string phone)
		{
			return TryConvert(phone, typeof(string), null, out var result)
				? (string) result
				: phone;
		}

		/// <summary>
		///     Методы конвертации
		/// </summary>
		public bool TryConvert(object from, Type toType, object conversionHint, out object result)
		{
			if (from is string fromStr)
			{
				result = FormatPhoneNumber(fromStr);
				return true;
			}

			result = from;
			return false;
		}

		#endregion
	}
}
