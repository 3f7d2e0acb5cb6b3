/*
 * String helpers for positional formatting, repetition, Base64 encoding, character reversal and
 * appending a plural s.
 */
using System;
using System.Text;

namespace Shared.Extensions
{
    public static class StringExtensions
    {
        public static string Apply(this string formatTemplate, params object[] args)
        {
            return string.Format(formatTemplate, args);
        }

        public static string Repeat(this string str, int count)
        {
            var sb = new StringBuilder();
            count.Times(() => sb.Append(str));
            return sb.ToString();
        }

        public static string ToBase64String(this string str, Encoding encoding = null)
        {
            // Without an encoding ASCII is used, so non-ASCII characters become '?' before Base64
            // conversion.
            if (encoding == null)
                encoding = Encoding.ASCII;

            return Convert.ToBase64String(encoding.GetBytes(str));
        }

        public static string Reverse(this string str)
        {
            var charArray = str.ToCharArray();
            // Reverses UTF-16 code units, so surrogate pairs and combining marks end up split or
            // misplaced.
            Array.Reverse(charArray);
            return new string(charArray);
        }


        public static string Pluralize(this string str , int count)
        {
            // Only counts above one add "s": "item" with 2 gives "items", while 1, 0 or negatives
            // leave it unchanged.
            return "{0}{1}".Apply(str , count > 1 ? "s" : "");
        }

        public static string Pluralize(this string str , long count)
        {
            return "{0}{1}".Apply(str , count > 1 ? "s" : "");

        }
    }
}
