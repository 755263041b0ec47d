/*
 * Shows a dialog with a header, an editable combo box holding the initial text and any suggested
 * values, and turns the typed text into a value of valueType. The constructor converts the initial
 * text at once, so Result already holds a typed value if the user cancels; OK replaces it only
 * when conversion succeeds.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace VELLENEX
{
    /// <summary>
    /// 見出し，初期値，候補を示して値を入力させるダイアログ。
    /// Result は valueType に変換した値 (OK を押すまでは初期値)。
    /// </summary>
    public class InputForm : Form
    {
        public object Result;

        private Type valueType;

        private Label lb1;
        private ComboBox cb1;
        private Button btOk;
        private Button btCancel;

        public InputForm(string header, string initial, string[] samples, Type valueType)
        {
            InitializeComponent();
            this.valueType = valueType;
            lb1.Text = header;
            if (samples != null) cb1.Items.AddRange(samples);
            cb1.Text = initial;
            // If the initial text cannot be converted, the exception leaves the constructor before
            // the dialog is shown.
            Result = convert(initial);
        }

        private object convert(string s)
        {
            // A null valueType is handled like string, so the raw text is returned unconverted.
            if (valueType == null || valueType == typeof(string)) return s;
            return TypeDescriptor.GetConverter(valueType).ConvertFromString(s);
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            try
            {
                Result = convert(cb1.Text);
            }
            catch
            {
                // Any conversion failure keeps the dialog open and Result unchanged, so the user
                // can edit the text and press OK again.
                MessageBox.Show("Illegal value. Input again.");
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InitializeComponent()
        {
            lb1 = new Label();
            cb1 = new ComboBox();
            btOk = new Button();
            btCancel = new Button();
            SuspendLayout();
            // 
            // lb1
            // 
            lb1.Location = new System.Drawing.Point(12, 9);
            lb1.Name = "lb1";
            lb1.Size = new System.Drawing.Size(560, 36);
            // 
            // cb1
            // 
            cb1.FormattingEnabled = true;
            cb1.Location = new System.Drawing.Point(12, 48);
            cb1.Name = "cb1";
            cb1.Size = new System.Drawing.Size(560, 20);
            cb1.TabIndex = 0;
            // 
            // btOk
            // 
            btOk.Location = new System.Drawing.Point(340, 80);
            btOk.Name = "btOk";
            btOk.Size = new System.Drawing.Size(112, 26);
            btOk.TabIndex = 1;
            btOk.Text = "OK";
            btOk.UseVisualStyleBackColor = true;
            btOk.Click += btOk_Click;
            // 
            // btCancel
            // 
            btCancel.Location = new System.Drawing.Point(460, 80);
            btCancel.Name = "btCancel";
            btCancel.Size = new System.Drawing.Size(112, 26);
            btCancel.TabIndex = 2;
            btCancel.Text = "Cancel";
            btCancel.UseVisualStyleBackColor = true;
            btCancel.Click += btCancel_Click;
            // 
            // InputForm
            // 
            AcceptButton = btOk;
            CancelButton = btCancel;
            ClientSize = new System.Drawing.Size(584, 116);
            Controls.Add(lb1);
            Controls.Add(cb1);
            Controls.Add(btOk);
            Controls.Add(btCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "InputForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Input";
            ResumeLayout(false);
        }
    }
}
