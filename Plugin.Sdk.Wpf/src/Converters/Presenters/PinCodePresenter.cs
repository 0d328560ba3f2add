/*
 * Spaces out the characters of a pin code for display, so 1234 becomes 1 2 3 4, and exposes this
 * as a string-to-string ReactiveUI binding converter as well as through Convert and the static
 * FormatPinCodeNumber.
 */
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
	///     Бинд Пин-код -> Весуальное предоставление
	/// </summary>
	public class PinCodePresenter : IBindingTypeConverter, IEnableLogger
	{
		#region -- Регион конструкторов --

		public PinCodePresenter()
		{
		}

		#endregion

		#region -- Регион статических методов --

		/// <summary>
		///     Форматировать пин-код
		/// </summary>
		public static string FormatPinCodeNumber(string value)
		{
			// Every character is kept whether or not it is a digit; an empty string gives an empty
			// result.
			return string.Join(" ", value.ToArray());
		}

		#endregion

		/// <summary>
		///     Методы сопоставления
		/// </summary>
		public int GetAffinityForObjects(Type fromType, Type toType)
		{
			if (fromType == typeof(string) && toType == typeof(string))
				return 100;

			return 0;
		}

		#region -- Регион открытых методов

		/// <summary>
		///     Конвертировать
		/// </summary>
		public string Convert(string pin)
		{
			// A null pin fails the string check in TryConvert, so it comes back as null without
			// reaching the formatter.
			return TryConvert(pin, typeof(string), null, out var result)
				? (string) result
				: pin;
		}

		/// <summary>
		///     Методы конвертации
		/// </summary>
		public bool TryConvert(object from, Type toType, object conversionHint, out object result)
		{
			if (from is string fromStr)
			{
				result = FormatPinCodeNumber(fromStr);
				return true;
			}

			result = from;
			return false;
		}

		#endregion
	}
}
