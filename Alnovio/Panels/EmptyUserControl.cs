using System.Windows.Forms;

namespace Alnovio.Panels
{
    /// <summary>
    /// The Windows Forms control that Outlook's task pane holds.
    /// </summary>
    public class EmptyUserControl : UserControl
    {
        /// <summary>
        /// Moves the keyboard focus into the pane, onto its first child when it has one.
        /// </summary>
        public void ChangeFocus()
        {
            if (Controls.Count > 0)
                Controls[0].Focus();
            else
                Focus();
        }
    }
}
