/*
 * Attribute storing one string, set by the constructor and returned unchanged by GetValue for
 * IValueAttribute<string> readers.
 */
using System;

namespace Shared.Constants
{
    public class StringAttribute : Attribute , IValueAttribute<string>
    {
        public string Value { get; set; }

        public StringAttribute(string value)
        {
            Value = value;
        }

        public string GetValue()
        {
            return Value;            
        }
    }
}
