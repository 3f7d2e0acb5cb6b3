/*
 * Subclasses a native Windows Forms window and turns some of its messages into two events. Three
 * message codes raise SizeChanged and one raises Moved, each with null event arguments.
 */
using System;
using System.Windows.Forms;

namespace Alnovio.Panels
{
    class SubclassedWindow : NativeWindow
    {
        public event EventHandler SizeChanged;

        public event EventHandler Moved;

        protected override void WndProc(ref Message m)
        {
            // Default processing runs first, so handlers run only after the base window has
            // handled the message.
            base.WndProc(ref m);

            switch (m.Msg)
            {
                case 0x0005: 
                    OnSizeChanged();
                    break;
                case 0x0003:
                    OnMoved();
                    break;
                case 0x0410:
                    OnSizeChanged();
                    break;
                case 0x0047:
                    OnSizeChanged();
                    break;
                default:
                    break;
            }
        }

        void OnSizeChanged()
        {
            // Copying to a local means an unsubscribe between the check and the call cannot cause
            // a null call.
            var handler = SizeChanged;
            if (handler != null) handler(this, null);
        }

        void OnMoved()
        {
            var handler = Moved;
            if (handler != null) handler(this, null);
        }
    }
}
