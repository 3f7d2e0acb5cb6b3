using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Shared.Constants;

namespace Shared.Helpers
{
    public static class EnumHelper
    {
        /// <summary>
        /// Reads the value of the given attribute type on an enum member, for example the
        /// TotalSeconds of EnumShareTimeUnits.Days. A member without that attribute gives
        /// defaultValue.
        /// </summary>
        public static TValue GetAttributeValue<TEnum, TValue>(TEnum value, Type attributeType, TValue defaultValue)
        {
            var attribute = GetAttributes(value, attributeType).OfType<IValueAttribute<TValue>>().FirstOrDefault();
            return attribute == null ? defaultValue : attribute.GetValue();
        }

        /// <summary>
        /// The text shown for a value: its Description, or its name when it has none.
        /// </summary>
        public static string GetDescription<TEnum>(TEnum value)
        {
            var description = GetAttributes(value, typeof(DescriptionAttribute)).OfType<DescriptionAttribute>().FirstOrDefault();
            return description == null ? value.ToString() : description.Description;
        }

        /// <summary>
        /// The attributes of every name that has this value, so aliases such as EnumExpiry.Off
        /// share the attributes written on EnumExpiry.NeverExpire.
        /// </summary>
        public static IEnumerable<object> GetAttributes<TEnum>(TEnum value, Type attributeType)
        {
            return typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(field => Equals(field.GetValue(null), value))
                .SelectMany(field => field.GetCustomAttributes(attributeType, false));
        }
    }
}
