using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Alnovio.Controls;

namespace Alnovio.Panels
{
    /// <summary>
    /// Hosts the WPF PanelContentContainer in the task pane and swaps the page it shows.
    /// </summary>
    public class HostPanel : EmptyUserControl
    {
        private readonly ElementHost _elementHost;
        private readonly PanelContentContainer _container;
        private ControlBase _control;
        private SubclassedWindow _topLevelWindow;

        public event EventHandler OnCloseButtonClick;

        public HostPanel(ControlBase control)
        {
            _container = new PanelContentContainer();
            _container.OnCloseButtonClick += (s, e) =>
            {
                if (OnCloseButtonClick != null)
                    OnCloseButtonClick(this, EventArgs.Empty);
            };
            _elementHost = new ElementHost { Dock = DockStyle.Fill, Child = _container };
            Controls.Add(_elementHost);
            SetElement(control);
        }

        public void SetElement(ControlBase control)
        {
            _control = control;
            _container.SetControl(control);
        }

        public ControlBase GetControl()
        {
            return _control;
        }

        /// <summary>
        /// Tells the page it is closing; it stays shown until another one is set.
        /// </summary>
        public void ResetControl()
        {
            if (_control != null)
            {
                _control.OnClose();
            }
        }

        /// <summary>
        /// Follows the size and moves of the Outlook window that holds the pane, so the hosted
        /// page is laid out again with it, then shows the pane.
        /// </summary>
        public void ShowControl(IntPtr topLevelWindow)
        {
            if (_topLevelWindow == null)
            {
                _topLevelWindow = new SubclassedWindow();
                _topLevelWindow.AssignHandle(topLevelWindow);
                _topLevelWindow.SizeChanged += (s, e) => _elementHost.PerformLayout();
                _topLevelWindow.Moved += (s, e) => _elementHost.PerformLayout();
            }

            Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ResetControl();
                if (_topLevelWindow != null)
                    _topLevelWindow.ReleaseHandle();
            }

            base.Dispose(disposing);
        }
    }
}
