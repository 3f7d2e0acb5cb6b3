using System.Runtime.InteropServices;

namespace Alnovio.Helpers
{
    public static class MarshalHelper
    {
        /// <summary>
        /// Releases Outlook's object at once instead of at the next garbage collection, and clears
        /// the reference.
        /// </summary>
        public static void FinalReleaseComObject<T>(ref T comObject) where T : class
        {
            if (comObject != null && Marshal.IsComObject(comObject))
            {
                Marshal.FinalReleaseComObject(comObject);
            }

            comObject = null;
        }
    }
}
