/*
 * Lets an enum value read a string attribute through EnumHelper, giving defaultValue when no
 * member with that value carries it.
 */
using System;
using Shared.Helpers;

namespace Shared.Extensions
{
    public static class EnumExtensions
    {
        public static string GetStringAttributeValue<TEnum>(this TEnum value, Type attributeType, string defaultValue) where TEnum : struct
        {
            return EnumHelper.GetAttributeValue(value, attributeType, defaultValue);
        }
    }
}
