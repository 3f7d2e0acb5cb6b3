using System.Collections.Generic;

namespace Shared.Helpers
{
    public static class CompareHelper
    {
        /// <summary>
        /// Null-safe equality: two nulls are equal, a null and a value are not.
        /// </summary>
        public static bool CompareItems<T>(T first, T second)
        {
            return EqualityComparer<T>.Default.Equals(first, second);
        }
    }
}
