/*
 * A ToolStrip that, when ClickThrough is set, lets the first click on an inactive window reach its
 * items.
 */
using System;
using System.Windows.Forms;

namespace VELLENEX
{
    public class ToolStripEx : ToolStrip
    {
        private bool clickThrough = false;

        public bool ClickThrough
        {
            get { return this.clickThrough; }
            set { this.clickThrough = value; }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // This check runs after base handling. When the base reply is MA_ACTIVATEANDEAT
            // (activate and discard the click), it becomes MA_ACTIVATE, so the click is processed
            // too.
            if (this.clickThrough
                && m.Msg == NativeConstants.WM_MOUSEACTIVATE
                && m.Result == (IntPtr)NativeConstants.MA_ACTIVATEANDEAT) {
                m.Result = (IntPtr)NativeConstants.MA_ACTIVATE;
            }
        }
    }
}
