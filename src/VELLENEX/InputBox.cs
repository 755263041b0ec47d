/*
 * Modal prompt that asks for one text value and converts it to an int, double, string or Roi. Each
 * static helper builds a fresh dialog, shows it, disposes it and then reads its result field,
 * which the OK handler sets to the combo box text and Cancel sets to null. The number and Roi
 * helpers keep reopening the dialog until the text converts or the user cancels.
 */
using System;
using System.Windows.Forms;

namespace VELLENEX
{
    public class InputBox : Form
    {
        private string result;

        private System.ComponentModel.IContainer components = null;
        private ComboBox cb1;
        private Button btCancel;
        private Button btOk;
        private TextBox lb1;

        /// <summary>
        /// 指定したメッセージ，初期値，範囲をもつ整数入力ボックスを出す
        /// </summary> 
        public static int? InputInt(string mes , int Default , int min , int max)
        {
            while (true)
            {
                InputBox ib = new InputBox("Input an integer" , string.Format("{0} ({1}~{2})" , mes , min , max) ,
                                           Default.ToString());
                ib.ShowDialog();
                ib.Dispose();

                // Null means the dialog closed without OK: Escape and the Cancel button both run
                // btCancel_Click, and closing the window leaves result at its initial null.
                if (ib.result == null) return null;

                int n;

                // Both bounds are inclusive: with min 1 and max 10, "10" is returned, while "11"
                // or "abc" brings up the error box and reopens the dialog showing Default again,
                // not the rejected text.
                if (int.TryParse(ib.result , out n) && n >= min && n <= max)
                {
                    return n;
                }

                commonErrorMessage();
            }
        }


        /// <summary>
        /// 実数値のための入力ボックス
        /// </summary>
        public static double? InputDouble(string mes , double Default , double min , double max)
        {
            while (true)
            {
                InputBox ib = new InputBox("Input a real number" ,
                                           string.Format("{0} ({1}~{2})" , mes , min , max) , Default.ToString());
                ib.ShowDialog();
                ib.Dispose();

                if (ib.result == null) return null;

                double d;

                if (double.TryParse(ib.result , out d) && d >= min && d <= max)
                {
                    return d;
                }

                commonErrorMessage();
            }
        }


        /// <summary>
        /// 文字列値入力ボックス
        /// </summary>
        public static string InputString(string mes , string Default)
        {
            // No validation or loop here: any text, including an empty one, is returned as typed,
            // and null on cancel.
            InputBox ib = new InputBox("Input a string" , string.Format("{0}" , mes) , Default);
            ib.ShowDialog();
            ib.Dispose();
            return ib.result;
        }


        /// <summary>
        /// Roi入力ボックス
        /// </summary>
        /// <param name="mes">ダイアログへの表示メッセージ</param>
        /// <param name="Default">初期値として表示させるRoiのインスタンス</param>
        /// <returns>入力されたRoiのインスタンス。Cancelが押されたらnull</returns>
        public static Roi InputRoi(string mes , Roi Default)
        {
            while (true)
            {
                // Default.ToString() runs before the dialog opens, so Default must not be null,
                // and pressing OK unchanged succeeds only if Roi.Parse can read that text back.
                InputBox ib = new InputBox("Input a ROI information" , string.Format("{0}" , mes) , Default.ToString());
                ib.ShowDialog();
                ib.Dispose();

                if (ib.result == null) return null;

                try
                {
                    // Any exception from Roi.Parse counts as bad input and leads to another
                    // prompt.
                    Roi roi = Roi.Parse(ib.result);
                    return roi;
                }
                catch
                {
                    commonErrorMessage();
                }
            }
        }


        private InputBox()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 指定したタイトル，メッセージ，初期値をもつ入力ボックスを作る
        /// </summary>
        private InputBox(string title , string mes , string init)
        {
            InitializeComponent();
            Text = title;
            lb1.Text = mes;
            cb1.Text = init;
        }


        private void btOk_Click(object sender , EventArgs e)
        {
            result = cb1.Text;
            Close();
        }


        private void btCancel_Click(object sender , EventArgs e)
        {
            result = null;
            Close();
        }


        private static void commonErrorMessage()
        {
            MessageBox.Show("Illegal value. Input again.");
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
            cb1 = new ComboBox();
            btCancel = new Button();
            btOk = new Button();
            lb1 = new TextBox();
            SuspendLayout();
            // 
            // cb1
            // 
            cb1.Font = new System.Drawing.Font("MS UI Gothic" , 14.25F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ((byte) (128)));
            cb1.FormattingEnabled = true;
            cb1.Location = new System.Drawing.Point(14 , 104);
            cb1.Name = "cb1";
            cb1.Size = new System.Drawing.Size(306 , 27);
            cb1.TabIndex = 5;
            // 
            // btCancel
            // 
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.Location = new System.Drawing.Point(170 , 137);
            btCancel.Name = "btCancel";
            btCancel.Size = new System.Drawing.Size(150 , 28);
            btCancel.TabIndex = 7;
            btCancel.Text = "Cancel";
            btCancel.UseVisualStyleBackColor = true;
            btCancel.Click += btCancel_Click;
            // 
            // btOk
            // 
            btOk.Location = new System.Drawing.Point(14 , 137);
            btOk.Name = "btOk";
            btOk.Size = new System.Drawing.Size(150 , 28);
            btOk.TabIndex = 6;
            btOk.Text = "OK";
            btOk.UseVisualStyleBackColor = true;
            btOk.Click += btOk_Click;
            // 
            // lb1
            // 
            lb1.Location = new System.Drawing.Point(13 , 10);
            lb1.Multiline = true;
            lb1.Name = "lb1";
            lb1.ReadOnly = true;
            lb1.ScrollBars = ScrollBars.Both;
            lb1.Size = new System.Drawing.Size(306 , 84);
            lb1.TabIndex = 8;
            // 
            // InputBox
            // 
            AcceptButton = btOk;
            AutoScaleDimensions = new System.Drawing.SizeF(6F , 12F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btCancel;
            ClientSize = new System.Drawing.Size(336 , 172);
            Controls.Add(lb1);
            Controls.Add(cb1);
            Controls.Add(btCancel);
            Controls.Add(btOk);
            Name = "InputBox";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "InputBox";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
