using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Shared.Helpers;

namespace Shared.Extensions
{
    /// <summary>
    /// Fills a ComboBox with the values of an enum, one ComboBoxItem each with the value in its Tag
    /// and the value's Description as text, and reads the selected value and its attributes back.
    /// </summary>
    public static class ComboBoxExtensions
    {
        /// <summary>
        /// Aliases appear once. Excluded values are listed disabled, or left out when
        /// disableExcluded is false; an excluded selection falls back to the first allowed value.
        /// </summary>
        public static void LoadFromEnum<TEnum>(this ComboBox comboBox, TEnum selectedValue, IEnumerable<TEnum> exclude = null, bool disableExcluded = true) where TEnum : struct
        {
            var excluded = exclude == null ? new List<TEnum>() : exclude.ToList();
            comboBox.Items.Clear();
            foreach (var value in Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Distinct())
            {
                var isExcluded = excluded.Contains(value);
                if (!isExcluded || disableExcluded)
                {
                    comboBox.Items.Add(new ComboBoxItem { Content = EnumHelper.GetDescription(value), Tag = value, IsEnabled = !isExcluded });
                }
            }

            var allowed = comboBox.Items.OfType<ComboBoxItem>().Where(x => x.IsEnabled).ToList();
            comboBox.SelectedItem = allowed.FirstOrDefault(x => x.Tag.Equals(selectedValue)) ?? allowed.FirstOrDefault();
        }

        /// <summary>
        /// With nothing selected, the enum's default value.
        /// </summary>
        public static TEnum GetSelectedEnumItem<TEnum>(this ComboBox comboBox) where TEnum : struct
        {
            var item = comboBox.SelectedItem as ComboBoxItem;
            return item != null && item.Tag is TEnum ? (TEnum)item.Tag : default(TEnum);
        }

        /// <summary>
        /// A value that is not listed leaves the selection as it is.
        /// </summary>
        public static void SetSelectedEnumItem<TEnum>(this ComboBox comboBox, TEnum value) where TEnum : struct
        {
            var item = comboBox.Items.OfType<ComboBoxItem>().FirstOrDefault(x => x.Tag.Equals(value));
            if (item != null)
            {
                comboBox.SelectedItem = item;
            }
        }

        public static string GetSelectedEnumItemStringAttribute<TEnum, TAttribute>(this ComboBox comboBox) where TEnum : struct where TAttribute : Attribute
        {
            return EnumHelper.GetAttributeValue<TEnum, string>(comboBox.GetSelectedEnumItem<TEnum>(), typeof(TAttribute), null);
        }

        public static int GetSelectedEnumItemIntAttribute<TEnum, TAttribute>(this ComboBox comboBox) where TEnum : struct where TAttribute : Attribute
        {
            return EnumHelper.GetAttributeValue<TEnum, int>(comboBox.GetSelectedEnumItem<TEnum>(), typeof(TAttribute), 0);
        }

        public static long GetSelectedEnumItemLongAttribute<TEnum, TAttribute>(this ComboBox comboBox) where TEnum : struct where TAttribute : Attribute
        {
            return EnumHelper.GetAttributeValue<TEnum, long>(comboBox.GetSelectedEnumItem<TEnum>(), typeof(TAttribute), 0);
        }
    }
}
