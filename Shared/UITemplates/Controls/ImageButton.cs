using System;
using System.Windows.Controls;

namespace Shared.UITemplates.Controls
{
    /// <summary>
    /// Flat button of the task pane's headers and rows (close, back, search, statistics).
    /// </summary>
    public class ImageButton : Button
    {
        /// <summary>
        /// The art is missing: as its blank placeholder, a button without content shows its tool
        /// tip text.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (Content == null)
                Content = ToolTip;
        }
    }
}
