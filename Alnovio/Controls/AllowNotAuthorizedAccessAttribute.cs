/*
 * A marker attribute for classes only. It has no members, so only its presence can be checked.
 */
using System;

namespace Alnovio.Controls
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AllowNotAuthorizedAccessAttribute : Attribute
    {
        public AllowNotAuthorizedAccessAttribute()
        {
        }
    }
}
