/*
 * Scales a 96-DPI pixel count to the screen's horizontal DPI, truncating the result; for example,
 * 100 at 144 DPI gives 150.
 */
using System.Drawing;

namespace Alnovio.Extensions
{
    public static class IntegerExtentions
    {
        public static int ProcessWithDPI(this int pixels)
        {
            using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero))
            {
                return (int)(pixels * g.DpiX / 96.0);
            }
        }
    }
}
