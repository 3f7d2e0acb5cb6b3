using System.Windows.Controls;

namespace Alnovio.Helpers
{
    /// <summary>
    /// The pages' loading indicator; shown and hidden through Visibility.
    /// </summary>
    public class GifImage : Image
    {
    }
}
