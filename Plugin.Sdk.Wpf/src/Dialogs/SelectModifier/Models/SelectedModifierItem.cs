using System;

namespace Plugin.Sdk.Wpf.Dialogs.SelectModifier.Models
{
    /// <summary>
    ///     Выбранный модификтор
    /// </summary>
    public class SelectedModifierItem
    {
        #region -- Регион свойств --

        /// <summary>
        ///     Идентификатор
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        ///     Идентификатор типа модификтора
        /// </summary>
        public Guid ModifierGroup { get; set; }

        /// <summary>
        ///     Названеи
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Максимальное кол-во
        /// </summary>
        public int MaxCount { get; set; } = 0;

        /// <summary>
        ///     Кол-во
        /// </summary>
        public int Count { get; set; } = 0;

        #endregion
    }
}
