/*
 * A drop target window: the constructor stores a callback and a message, and each drop runs that
 * callback once per path, in the order the dropped data lists them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VELLENEX
{
    /// <summary>
    /// Shows the message and hands every dropped path to onDrop. It stays open until closed, so
    /// several drops can be made in one Show or ShowDialog.
    /// </summary>
    public class DragDrogForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lbMessage;
        private Action<string> onDrop;

        private void InitializeComponent()
        {
            this.lbMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbMessage
            // 
            this.lbMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbMessage.Name = "lbMessage";
            this.lbMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DragDrogForm
            // 
            this.AllowDrop = true;
            this.ClientSize = new System.Drawing.Size(400, 200);
            this.Controls.Add(this.lbMessage);
            this.Name = "DragDrogForm";
            this.Text = "Drag and Drop";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.DragDrogForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.DragDrogForm_DragEnter);
            this.ResumeLayout(false);
        }

        public DragDrogForm(Action<string> onDrop, string message)
        {
            InitializeComponent();
            this.onDrop = onDrop;
            lbMessage.Text = message;
        }

        private void DragDrogForm_DragDrop(object sender, DragEventArgs e)
        {
            // Activate brings the form to the front, because the drag started in another window.
            this.Activate();
            string[] path = (string[])e.Data.GetData(DataFormats.FileDrop);
            // onDrop runs on the UI thread once per path, so a slow callback holds up the form
            // until every path is handled.
            foreach (string p in path)
            {
                onDrop(p);
            }
        }

        private void DragDrogForm_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.All;
        }
    }
}
