using System.Drawing;
using System.IO;
using System.Reflection;

namespace Alnovio.Properties
{
    /// <summary>
    /// The add-in's embedded resources (Resources folder).
    /// </summary>
    internal static class Resources
    {
        private static Stream Open(string name)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("Alnovio.Resources." + name);
        }

        /// <summary>
        /// The ribbon buttons' icon (a blank placeholder).
        /// </summary>
        internal static Bitmap alnovio_app_icon
        {
            get
            {
                using (var stream = Open("alnovio_app_icon.png"))
                using (var image = Image.FromStream(stream))
                {
                    return new Bitmap(image);
                }
            }
        }

        /// <summary>
        /// A link to a shared file as clipboard HTML: {0} is the file name, {1} the link.
        /// </summary>
        internal static string attachment_template
        {
            get
            {
                using (var reader = new StreamReader(Open("attachment_template.html")))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
