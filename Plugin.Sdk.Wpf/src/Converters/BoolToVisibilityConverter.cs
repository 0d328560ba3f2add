/*
 * Converts a bool into WPF Visibility for ReactiveUI bindings, with the Not flag choosing whether
 * true means shown or hidden; false-side results are Hidden rather than Collapsed, so the element
 * keeps its layout space.
 */
using ReactiveUI;
using Splat;
using System;
using System.Windows;

namespace Plugin.Sdk.Wpf.Converters
{
	/// <summary>
	///     Бинд BOOL -> Visibility
	/// </summary>
	public class BoolToVisibilityConverter : IBindingTypeConverter, IEnableLogger
	{
		public BoolToVisibilityConverter()
		{
			Not = false;
		}

		public BoolToVisibilityConverter(bool not)
		{
			Not = not;
		}

		#region -- Регион свойств --

		/// <summary>
		///     Инвертировать значение
		/// </summary>
		public bool Not { get; set; }

		#endregion

		/// <summary>
		///     Методы сопоставления
		/// </summary>
		public int GetAffinityForObjects(Type fromType, Type toType)
		{
			if (fromType == typeof(bool) && toType == typeof(Visibility))
				return 100;

			return 0;
		}

		/// <summary>
		///     Методы конвертации
		/// </summary>
		public bool TryConvert(object from, Type toType, object conversionHint, out object result)
		{
			if (from is bool fromBool)
			{
				// XOR with Not inverts the input when the flag is set: true with Not false gives
				// Visible, true with Not true gives Hidden.
				result = fromBool ^ Not ? Visibility.Visible : Visibility.Hidden;
				return true;
			}

			result = Visibility.Visible;
			return false;
		}
	}
}
