/*
 * Attribute storing one int, set by the constructor and returned unchanged by GetValue for
 * IValueAttribute<int> readers.
 */
using System;

namespace Shared.Constants
{
    public class IntAttribute : Attribute , IValueAttribute<int>
    {
        public int Value { get; set; }

        public IntAttribute(int value)
        {
            Value = value;
        }


        public int GetValue()
        {
            return Value;
        }
    }
}
