/*
 * Go-to directions in which First and Absolute, and Next and Relative, share values and are
 * interchangeable.
 */
namespace Alnovio.Wrappers
{
    public enum WdGoToDirection
    {
        wdGoToLast = -1,
        wdGoToFirst = 1,
        wdGoToAbsolute = 1,
        wdGoToNext = 2,
        wdGoToRelative = 2,
        wdGoToPrevious = 3,
    }
}
