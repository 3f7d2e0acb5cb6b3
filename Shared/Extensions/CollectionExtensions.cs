using System;
using System.Collections.Generic;

namespace Shared.Extensions
{
    public static class CollectionExtensions
    {
        public static void Times(this int count, Action action)
        {
            // A zero or negative count runs the action no times.
            for (var i = 0; i < count; i++)
            {
                action();
            }
        }

        public static void ForEachWithIdx<T>(this IEnumerable<T> items, Action<T, int> action)
        {
            var idx = 0;
            foreach (var item in items)
            {
                // The index counts items in enumeration order, starting at 0.
                action(item, idx++);
            }
        }

        /// <summary>
        /// A null object gives the default, so chains such as response.SafeGet(x => x.Name) need
        /// no null check.
        /// </summary>
        public static TResult SafeGet<T, TResult>(this T obj, Func<T, TResult> getter, Func<TResult> defaultValue = null) where T : class
        {
            if (obj == null)
            {
                // defaultValue is called only when obj is null, so a costly default is built only
                // when needed.
                return defaultValue == null ? default(TResult) : defaultValue();
            }

            return getter(obj);
        }

        public static TValue SafeGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            TValue value;
            // A null key gives the default without asking the dictionary, since
            // Dictionary.TryGetValue throws on a null key.
            return key != null && dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void AddUpdateValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            // The indexer adds a missing key and overwrites an existing one, where Add would throw
            // on a duplicate.
            dictionary[key] = value;
        }
    }
}
