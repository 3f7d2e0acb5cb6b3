using System;
using System.Linq;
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
            var field = typeof(TEnum).GetField(value.ToString());
            var attribute = field == null ? null : field.GetCustomAttributes(attributeType, false).OfType<IValueAttribute<TValue>>().FirstOrDefault();
            return attribute == null ? defaultValue : attribute.GetValue();
        }
    }
}
