using System.Windows.Controls;

namespace Shared.UITemplates.Controls
{
    /// <summary>
    /// Flat button of the task pane's headers and rows (close, back, search, statistics).
    /// </summary>
    public class ImageButton : Button
    {
    }
}
