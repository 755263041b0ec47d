/*
 * Shows a fixed-size dialog that asks for one number within an inclusive range and keeps it only
 * when OK is pressed and the text parses and lies inside the bounds. The caller reads the result
 * through GetNumber after the dialog closes; a failed entry shows an error and leaves the dialog
 * open for another try.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Vallerix
{
	public class InputNumberForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		private System.ComponentModel.Container components = null;
		private double number;
		private double upperLimit;
		private double lowerLimit;
		private System.Windows.Forms.Button button2;

		public InputNumberForm(string title,string message,double defaultValue,double _lowerLimit,double _upperLimit)
		{
			InitializeComponent();

			this.Text=title;
			this.textBox1.Text=defaultValue.ToString();
			lowerLimit=_lowerLimit;
			upperLimit=_upperLimit;
			this.label1.Text=message+"\r\n"+"範囲 "+lowerLimit.ToString()+" ～ "+upperLimit.ToString();
			// int.MinValue marks that no value was accepted, so GetNumber returns it after Cancel
			// or after closing without a valid entry.
			number=int.MinValue;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(40, 68);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(228, 19);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(40, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(228, 44);
			this.label1.TabIndex = 1;
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(44, 104);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(104, 28);
			this.button1.TabIndex = 2;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(168, 104);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(100, 28);
			this.button2.TabIndex = 3;
			this.button2.Text = "キャンセル";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// InputNumberForm
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(324, 150);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "InputNumberForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "InputNumberForm";
			this.ResumeLayout(false);
		}

		public double GetNumber()
		{
			return number;
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			// The starting value is only there to satisfy definite assignment; a successful parse
			// always replaces it.
			double n=number;
			try
			{
				n=double.Parse(textBox1.Text);
			}
			catch(Exception ex) when (ex is FormatException || ex is OverflowException)
			{
				MessageBox.Show("数値を入力してください。","エラー",MessageBoxButtons.OK,MessageBoxIcon.Error);
				textBox1.SelectAll();
				textBox1.Focus();
				return;
			}
			// Both bounds are inclusive: with limits 0 and 100, entering 100 is accepted and 100.5
			// is rejected.
			if(n<lowerLimit||n>upperLimit)
			{
				textBox1.SelectAll();
				textBox1.Focus();
				MessageBox.Show("範囲内の数値を入力してください。","エラー",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			number=n;

			this.Close();
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
