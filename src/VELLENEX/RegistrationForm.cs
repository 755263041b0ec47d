/*
 * Lets the user pick a reference and a moving volume file, rigidly registers the moving one to the
 * reference, and shows the result as two macro lines and in a ViewForm with the transformed
 * volume. btRegister_Click loads both files, requires equal matrix sizes, calls Register, then
 * applies the six found parameters with Volume.Transform. Register packs the moving image and an
 * all-ones mask frame into one two-frame volume. Each trial transform therefore moves the mask
 * too, and Powell minimises the negated correlation over the voxels the mask still marks.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace VELLENEX
{
	/// <summary>
	/// 参照ボリュームに移動ボリュームを剛体位置合わせするフォーム。
	/// 結果はマクロ (MultiMatrixFusion, Subtraction) の行 "file,sx,sy,sz,rx,ry,rz" で表示する。
	/// </summary>
	public class RegistrationForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbRef;
		private System.Windows.Forms.TextBox tbMov;
		private System.Windows.Forms.Button btRef;
		private System.Windows.Forms.Button btMov;
		private System.Windows.Forms.Button btRegister;
		private System.Windows.Forms.TextBox tbResult;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;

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
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.tbRef = new System.Windows.Forms.TextBox();
			this.tbMov = new System.Windows.Forms.TextBox();
			this.btRef = new System.Windows.Forms.Button();
			this.btMov = new System.Windows.Forms.Button();
			this.btRegister = new System.Windows.Forms.Button();
			this.tbResult = new System.Windows.Forms.TextBox();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 14);
			this.label1.TabIndex = 0;
			this.label1.Text = "Reference";
			// 
			// tbRef
			// 
			this.tbRef.AllowDrop = true;
			this.tbRef.Location = new System.Drawing.Point(90, 12);
			this.tbRef.Name = "tbRef";
			this.tbRef.Size = new System.Drawing.Size(330, 22);
			this.tbRef.TabIndex = 1;
			this.tbRef.DragDrop += new System.Windows.Forms.DragEventHandler(this.tb_DragDrop);
			this.tbRef.DragEnter += new System.Windows.Forms.DragEventHandler(this.tb_DragEnter);
			// 
			// btRef
			// 
			this.btRef.Location = new System.Drawing.Point(426, 11);
			this.btRef.Name = "btRef";
			this.btRef.Size = new System.Drawing.Size(36, 24);
			this.btRef.TabIndex = 2;
			this.btRef.Text = "...";
			this.btRef.UseVisualStyleBackColor = true;
			this.btRef.Click += new System.EventHandler(this.btRef_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 45);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(52, 14);
			this.label2.TabIndex = 3;
			this.label2.Text = "Moving";
			// 
			// tbMov
			// 
			this.tbMov.AllowDrop = true;
			this.tbMov.Location = new System.Drawing.Point(90, 42);
			this.tbMov.Name = "tbMov";
			this.tbMov.Size = new System.Drawing.Size(330, 22);
			this.tbMov.TabIndex = 4;
			this.tbMov.DragDrop += new System.Windows.Forms.DragEventHandler(this.tb_DragDrop);
			this.tbMov.DragEnter += new System.Windows.Forms.DragEventHandler(this.tb_DragEnter);
			// 
			// btMov
			// 
			this.btMov.Location = new System.Drawing.Point(426, 41);
			this.btMov.Name = "btMov";
			this.btMov.Size = new System.Drawing.Size(36, 24);
			this.btMov.TabIndex = 5;
			this.btMov.Text = "...";
			this.btMov.UseVisualStyleBackColor = true;
			this.btMov.Click += new System.EventHandler(this.btMov_Click);
			// 
			// btRegister
			// 
			this.btRegister.Location = new System.Drawing.Point(12, 74);
			this.btRegister.Name = "btRegister";
			this.btRegister.Size = new System.Drawing.Size(114, 30);
			this.btRegister.TabIndex = 6;
			this.btRegister.Text = "Register";
			this.btRegister.UseVisualStyleBackColor = true;
			this.btRegister.Click += new System.EventHandler(this.btRegister_Click);
			// 
			// tbResult
			// 
			this.tbResult.Location = new System.Drawing.Point(12, 112);
			this.tbResult.Multiline = true;
			this.tbResult.Name = "tbResult";
			this.tbResult.ReadOnly = true;
			this.tbResult.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			this.tbResult.Size = new System.Drawing.Size(450, 56);
			this.tbResult.TabIndex = 7;
			this.tbResult.WordWrap = false;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "All Files|*.*";
			// 
			// RegistrationForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(474, 180);
			this.Controls.Add(this.tbResult);
			this.Controls.Add(this.btRegister);
			this.Controls.Add(this.btMov);
			this.Controls.Add(this.tbMov);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.btRef);
			this.Controls.Add(this.tbRef);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "RegistrationForm";
			this.Text = "Registration";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public RegistrationForm()
		{
			InitializeComponent();
		}

		private void tb_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			this.Activate();
			// Only the first dropped file is used.
			string[] path = (string[])e.Data.GetData(DataFormats.FileDrop);
			((TextBox)sender).Text = path[0];
		}

		private void tb_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = DragDropEffects.All;
		}

		private void btRef_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog1.ShowDialog() == DialogResult.OK) tbRef.Text = openFileDialog1.FileName;
		}

		private void btMov_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog1.ShowDialog() == DialogResult.OK) tbMov.Text = openFileDialog1.FileName;
		}

		private void btRegister_Click(object sender, System.EventArgs e)
		{
			Volume vref = new Volume(tbRef.Text);
			Volume vmov = new Volume(tbMov.Text);
			if (vref.Nx != vmov.Nx || vref.Ny != vmov.Ny || vref.Nz != vmov.Nz)
			{
				MainForm.Report("Registration needs two volumes of the same matrix size.");
				return;
			}

			// Register runs on the UI thread, so the form does not respond until it returns.
			Cursor = System.Windows.Forms.Cursors.WaitCursor;
			btRegister.Enabled = false;

			double[] p = Register(vref, vmov);

			Cursor = System.Windows.Forms.Cursors.Default;
			btRegister.Enabled = true;

			// 参照側は無変換の行、移動側は求めた 6 パラメータの行。2 行ともマクロにそのまま使える。
			tbResult.Text = string.Format("{0},0,0,0,0,0,0\r\n{1},{2:0.000},{3:0.000},{4:0.000},{5:0.000},{6:0.000},{7:0.000}",
				Path.GetFileName(tbRef.Text), Path.GetFileName(tbMov.Text), p[0], p[1], p[2], p[3], p[4], p[5]);
			MainForm.Report(tbResult.Text);

			Volume moved = vmov.Transform(p[0], p[1], p[2], p[3], p[4], p[5]);
			new ViewForm(new Volume[] { vref, moved }).Show();
		}

		/// <summary>
		/// Volume.Transform(sx,sy,sz,rx,ry,rz) のパラメータを Powell 法で探す。
		/// 評価値は重なり合うボクセル (変換後もボリューム内に残るもの) での相関係数の符号を反転したもの。
		/// どちらも第 0 フレームを使い、マトリクスは同じであること。
		/// </summary>
		internal static double[] Register(Volume vref, Volume vmov)
		{
			// n is the voxel count of one frame.
			int n = vmov.Nx * vmov.Ny * vmov.Nz;

			// 第 1 フレームを 1 で埋めておくと、Transform 後にそのフレームが 1 のボクセルだけが重なり部分になる
			// (ボリューム外からの補間は 0 を返す)。
			Volume pair = vmov.CloneWithoutVd();
			pair.Nf = 2;
			pair.CreateBlankVd();
			// Frame 0 fills pair.Vd[0..n) and the mask frame fills [n..2n); for a 64×64×32 volume
			// n is 131072.
			Array.Copy(vmov.Vd, pair.Vd, n);
			for (int i = n; i < 2 * n; i++) pair.Vd[i] = 1;

			// q[0] is not used: the parameters sit in q[1]..q[6], in the order sx, sy, sz, rx, ry,
			// rz that Transform takes.
			PowellFunc func = delegate (double[] q)
			{
				Volume t = pair.Transform(q[1], q[2], q[3], q[4], q[5], q[6]);
				double sa = 0, sb = 0, saa = 0, sbb = 0, sab = 0;
				int count = 0;
				for (int i = 0; i < n; i++)
				{
					// The mask is thresholded at 0.5 to decide whether a voxel counts as
					// overlapping.
					if (t.Vd[n + i] < 0.5) continue;
					double a = vref.Vd[i];
					double b = t.Vd[i];
					sa += a; sb += b; saa += a * a; sbb += b * b; sab += a * b;
					count++;
				}
				// 重なりが 1 割未満の位置は採らない。
				if (count < n / 10) return 1;
				double va = saa - sa * sa / count;
				double vb = sbb - sb * sb / count;
				// A constant image has zero variance and so no correlation; returning 1, above any
				// real score in [-1, 1], steers Powell away from that position.
				if (va <= 0 || vb <= 0) return 1;
				// Pearson correlation, negated so that minimising it maximises the match; a
				// perfect linear match gives -1.
				return -(sab - sa * sb / count) / Math.Sqrt(va * vb);
			};

			// The search starts from all zeros, the parameter set written as the unchanged
			// reference line.
			double[] p = new double[7];
			new Powell(func).PowellStart(6, p, 1e-6);

			// Drops the unused p[0] so callers get sx..rz at indices 0..5.
			return new double[] { p[1], p[2], p[3], p[4], p[5], p[6] };
		}
	}
}
