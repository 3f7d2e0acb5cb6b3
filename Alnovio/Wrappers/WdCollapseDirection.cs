/*
 * Two collapse directions with implicit values, wdCollapseEnd 0 and wdCollapseStart 1, so their
 * order matters.
 */
namespace Alnovio.Wrappers
{
    public enum WdCollapseDirection
    {
        wdCollapseEnd,
        wdCollapseStart
    }
}
