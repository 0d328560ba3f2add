/*
 * Maps a bool to Visibility for ReactiveUI bindings, showing the element for true and hiding it,
 * while keeping its layout space, for false.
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
	public class TrueToVisibleConverter : IBindingTypeConverter, IEnableLogger
	{
		#region -- Регион конструкторов --

		public TrueToVisibleConverter()
		{
		}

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
				result = fromBool ? Visibility.Visible : Visibility.Hidden;
				return true;
			}

			// Unlike the inverted converter, a non-bool input falls back to Hidden, so the element
			// stays hidden when conversion fails.
			result = Visibility.Hidden;
			return false;
		}
	}
}
