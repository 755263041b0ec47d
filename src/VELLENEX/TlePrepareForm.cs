/*
 * A fixed 400×200 window titled "TLE Preparation" in 9-point Verdana; the constructor runs the
 * designer-style InitializeComponent, and Dispose releases the component container when one
 * exists.
 */
using System;
using System.Windows.Forms;

namespace VELLENEX
{
	/// <summary>
	/// TLE Preparation のフォーム。処理はまだ何も持たない。
	/// </summary>
	public class TlePrepareForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TlePrepareForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(400, 200);
			this.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "TlePrepareForm";
			this.Text = "TLE Preparation";
			this.ResumeLayout(false);

		}
		#endregion

		public TlePrepareForm()
		{
			InitializeComponent();
		}
	}
}
