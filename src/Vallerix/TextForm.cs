/*
 * Read-only text viewer window: text passed to the constructor, or set later through TextBox1, is
 * shown with scroll bars, Copy puts it on the clipboard and OK closes the window.
 */
using System;
using System.Windows.Forms;

namespace Vallerix
{
    public class TextBoxForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox textBox1;
        private Button btCopy;
        private Button btOk;

        public TextBoxForm() { InitializeComponent(); }

        public TextBox TextBox1 { get { return textBox1; } }

        public TextBoxForm(string s)
        {
            InitializeComponent();
            textBox1.Text = s;
        }

        private void btCopy_Click(object sender, EventArgs e)
        {
            // SetText rejects an empty string, so nothing is copied when the box is empty.
            if (textBox1.Text.Length > 0) Clipboard.SetText(textBox1.Text);
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            textBox1 = new TextBox();
            btCopy = new Button();
            btOk = new Button();
            SuspendLayout();
            // 
            // textBox1
            // 
            textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBox1.Location = new System.Drawing.Point(0, 0);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            textBox1.ScrollBars = ScrollBars.Both;
            textBox1.Size = new System.Drawing.Size(342, 320);
            textBox1.TabIndex = 10;
            // 
            // btCopy
            // 
            btCopy.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            btCopy.Location = new System.Drawing.Point(12, 326);
            btCopy.Name = "btCopy";
            btCopy.Size = new System.Drawing.Size(163, 33);
            btCopy.TabIndex = 1;
            btCopy.Text = "コピー";
            btCopy.UseVisualStyleBackColor = true;
            btCopy.Click += btCopy_Click;
            // 
            // btOk
            // 
            btOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOk.Location = new System.Drawing.Point(232, 326);
            btOk.Name = "btOk";
            btOk.Size = new System.Drawing.Size(98, 33);
            btOk.TabIndex = 0;
            btOk.Text = "OK";
            btOk.UseVisualStyleBackColor = true;
            btOk.Click += btOk_Click;
            // 
            // TextForm
            // 
            AcceptButton = btOk;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(342, 364);
            Controls.Add(textBox1);
            Controls.Add(btOk);
            Controls.Add(btCopy);
            Name = "TextForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Information";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
