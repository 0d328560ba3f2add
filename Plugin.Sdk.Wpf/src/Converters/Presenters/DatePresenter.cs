/*
 * Formats a string holding a date as day.month.year for display, usable as a string-to-string
 * ReactiveUI binding converter or directly through Convert and the static FormatDate.
 */
using ReactiveUI;
using Splat;
using System;
using System.Windows;

namespace Plugin.Sdk.Wpf.Converters.Presenters
{
	/// <summary>
	///     Бинд Дата -> Весуальное предоставление
	/// </summary>
	public class DatePresenter : IBindingTypeConverter, IEnableLogger
	{
		#region -- Регион конструкторов --

		public DatePresenter()
		{
		}

		#endregion

		#region -- Регион статических методов --

		/// <summary>
		///     Форматировать дату
		/// </summary>
		public static string FormatDate(string value)
		{
			value = value ?? string.Empty;

			// Parsing uses the current culture; any text it cannot read, including null or empty,
			// becomes the underscore placeholder instead of failing.
			return DateTime.TryParse(value, out var date)
				? date.ToString("dd.MM.yyyy")
				: "__.__.____";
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
		public string Convert(string date)
		{
			return TryConvert(date, typeof(string), null, out var result)
				? (string) result
				: date;
		}

		/// <summary>
		///     Методы конвертации
		/// </summary>
		public bool TryConvert(object from, Type toType, object conversionHint, out object result)
		{
			if (from is string fromStr)
			{
				result = FormatDate(fromStr);
				return true;
			}

			// Non-string input, including null, is handed back unchanged with false, so Convert
			// then returns its own argument.
			result = from;
			return false;
		}

		#endregion
	}
}
