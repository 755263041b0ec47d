/*
 * A small fixed tool window showing a progress bar, two status lines and a stop button. The caller
 * moves the bar through the public PB field and writes the lines through lab1 and lab2. The stop
 * button's only effect is to clear the caption set from the constructor argument, so that argument
 * must not be empty if an empty caption is to mean stop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Vallerix
{
	/// <summary>
	/// 読み込みの進み具合を表示します。中止ボタンは Text を空にし、DicomReader はそれを中止の合図として読みます。
	/// </summary>
	public class FormProgressBar : System.Windows.Forms.Form
	{
		/// <summary>
		/// Public, so the caller sets Minimum, Maximum and Value on the bar directly.
		/// </summary>
		public System.Windows.Forms.ProgressBar PB;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonStop;

		public FormProgressBar(string caption)
		{
			this.PB = new System.Windows.Forms.ProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonStop = new System.Windows.Forms.Button();
			this.PB.SetBounds(12, 12, 360, 20);
			this.label1.SetBounds(12, 40, 360, 16);
			this.label2.SetBounds(12, 60, 360, 16);
			this.buttonStop.SetBounds(272, 84, 100, 28);
			this.buttonStop.Text = "中止";
			this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
			this.Controls.AddRange(new Control[] { this.PB, this.label1, this.label2, this.buttonStop });
			this.ClientSize = new System.Drawing.Size(384, 124);
			// With no control box, the window has no close button, and the stop button is the only
			// thing the user can press.
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = caption;
		}

		/// <summary>
		/// Both properties can only be written, because nothing reads the labels back.
		/// </summary>
		public string lab1 { set { this.label1.Text = value; } }
		public string lab2 { set { this.label2.Text = value; } }

		private void buttonStop_Click(object sender, System.EventArgs e)
		{
			// The form stays open; clearing the caption is the whole effect.
			this.Text = "";
		}
	}
}
