using System;
using System.Collections.Generic;
using System.Globalization;

namespace Shared.Extensions
{
    /// <summary>
    /// Date, time span and size texts shown to the user or sent to the service.
    /// </summary>
    public static class FormatExtensions
    {
        private static readonly string[] StorageUnits = { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// The form the service takes dates in, for example "2024-01-31 17:05:00".
        /// </summary>
        public static string ToAlnovioDateTimeString(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static string ToAlnovioDisplayDateTimeString(this DateTime dateTime)
        {
            return dateTime.ToString("MMM d, yyyy h:mm tt", CultureInfo.InvariantCulture);
        }

        public static string ToAlnovioDisplayDateString(this DateTime dateTime)
        {
            return dateTime.ToString("MMM d, yyyy", CultureInfo.InvariantCulture);
        }

        public static string ToAlnovioDisplayTimeString(this DateTime dateTime)
        {
            return dateTime.ToString("h:mm tt", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// For example "1 hour 2 minutes", or "1 hour 2 minutes 5 seconds" with seconds; a span
        /// under a minute without seconds gives "0 minutes".
        /// </summary>
        public static string ToPrettyFormat(this TimeSpan span, bool withSeconds)
        {
            var parts = new List<string>();
            Action<int, string> add = (count, word) => { if (count > 0) parts.Add("{0} {1}".Apply(count, word.Pluralize(count))); };
            add((int)span.TotalDays, "day");
            add(span.Hours, "hour");
            add(span.Minutes, "minute");
            if (withSeconds)
                add(span.Seconds, "second");

            return parts.Count > 0 ? string.Join(" ", parts) : (withSeconds ? "0 seconds" : "0 minutes");
        }

        /// <summary>
        /// For example "1h 2m 5s".
        /// </summary>
        public static string ToShortPrettyFormat(this TimeSpan span)
        {
            if (span.TotalHours >= 1)
                return "{0}h {1}m {2}s".Apply((int)span.TotalHours, span.Minutes, span.Seconds);

            return span.TotalMinutes >= 1 ? "{0}m {1}s".Apply(span.Minutes, span.Seconds) : "{0}s".Apply(span.Seconds);
        }

        /// <summary>
        /// For example 1536 with 2 decimals gives "1.5 KB".
        /// </summary>
        public static string ToPrettyStorageSize(this long bytes, int decimals)
        {
            double size = bytes;
            var unit = 0;
            while (Math.Abs(size) >= 1024 && unit < StorageUnits.Length - 1)
            {
                size /= 1024;
                unit++;
            }

            return "{0} {1}".Apply(Math.Round(size, decimals).ToString(CultureInfo.InvariantCulture), StorageUnits[unit]);
        }
    }
}
