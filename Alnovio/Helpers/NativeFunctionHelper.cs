using System;
using System.Runtime.InteropServices;

namespace Alnovio.Helpers
{
    public static class NativeFunctionHelper
    {
        private const uint GA_ROOT = 2;

        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);

        /// <summary>
        /// The Outlook window that holds the given child window.
        /// </summary>
        public static IntPtr GetTopLevelWindow(IntPtr windowHandle)
        {
            return GetAncestor(windowHandle, GA_ROOT);
        }
    }
}
