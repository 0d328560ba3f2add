/*
 * Maps a bool to Visibility for ReactiveUI bindings, with true hiding the element and false
 * showing it.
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
	public class TrueToHiddenConverter : IBindingTypeConverter, IEnableLogger
	{
		#region -- Регион конструкторов --

		public TrueToHiddenConverter()
		{
		}

		#endregion

		/// <summary>
		///     Методы сопоставления
		/// </summary>
		public int GetAffinityForObjects(Type fromType, Type toType)
		{
			// Only a bool-to-Visibility pair gets affinity 100; ReactiveUI treats 0 as unable to
			// convert.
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
				result = fromBool ? Visibility.Hidden : Visibility.Visible;
				return true;
			}

			// Any non-bool input reports failure and leaves the element Visible as the fallback.
			result = Visibility.Visible;
			return false;
		}
	}
}
