/*
 * Reads two volume files, named in the path boxes by typing, dropping a file or double-clicking to
 * browse. Each is transformed by its row of six numbers, and a thresholded, weighted difference of
 * the two results is computed. The Subtract button drives the flow: transformed runs once per
 * path, Subtraction combines the two results, and a ViewForm opens on the returned array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace VELLENEX
{
	/// <summary>
	/// 2 つのボリュームをそれぞれ 6 パラメータで変換し、マクロ "Subtraction" と同じ差分を計算するフォーム。
	/// </summary>
	public class SubtractionForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbPath1;
		private System.Windows.Forms.TextBox tbPath2;
		/// <summary>
		/// Six boxes per volume, created in InitializeComponent. The array index is the argument
		/// position handed to Volume.Transform.
		/// </summary>
		private System.Windows.Forms.TextBox[] tbParams1;
		private System.Windows.Forms.TextBox[] tbParams2;
		private System.Windows.Forms.Button btSubtract;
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
			this.label3 = new System.Windows.Forms.Label();
			this.tbPath1 = new System.Windows.Forms.TextBox();
			this.tbPath2 = new System.Windows.Forms.TextBox();
			this.tbParams1 = new System.Windows.Forms.TextBox[6];
			this.tbParams2 = new System.Windows.Forms.TextBox[6];
			this.btSubtract = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(24, 14);
			this.label1.TabIndex = 0;
			this.label1.Text = "V1";
			// 
			// tbPath1
			// 
			this.tbPath1.AllowDrop = true;
			this.tbPath1.Location = new System.Drawing.Point(48, 12);
			this.tbPath1.Name = "tbPath1";
			this.tbPath1.Size = new System.Drawing.Size(414, 22);
			this.tbPath1.TabIndex = 1;
			this.tbPath1.DoubleClick += new System.EventHandler(this.tbPath_DoubleClick);
			this.tbPath1.DragDrop += new System.Windows.Forms.DragEventHandler(this.tbPath_DragDrop);
			this.tbPath1.DragEnter += new System.Windows.Forms.DragEventHandler(this.tbPath_DragEnter);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 77);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(24, 14);
			this.label2.TabIndex = 8;
			this.label2.Text = "V2";
			// 
			// tbPath2
			// 
			this.tbPath2.AllowDrop = true;
			this.tbPath2.Location = new System.Drawing.Point(48, 74);
			this.tbPath2.Name = "tbPath2";
			this.tbPath2.Size = new System.Drawing.Size(414, 22);
			this.tbPath2.TabIndex = 9;
			this.tbPath2.DoubleClick += new System.EventHandler(this.tbPath_DoubleClick);
			this.tbPath2.DragDrop += new System.Windows.Forms.DragEventHandler(this.tbPath_DragDrop);
			this.tbPath2.DragEnter += new System.Windows.Forms.DragEventHandler(this.tbPath_DragEnter);
			// 
			// tbParams1, tbParams2 (sx,sy,sz mm; rx,ry,rz degree)
			// 
			for (int i = 0; i < 6; i++)
			{
				this.tbParams1[i] = new System.Windows.Forms.TextBox();
				this.tbParams1[i].Location = new System.Drawing.Point(48 + i * 70, 40);
				this.tbParams1[i].Name = "tbParams1_" + i;
				this.tbParams1[i].Size = new System.Drawing.Size(64, 22);
				this.tbParams1[i].TabIndex = 2 + i;
				this.tbParams1[i].Text = "0";
				this.tbParams2[i] = new System.Windows.Forms.TextBox();
				this.tbParams2[i].Location = new System.Drawing.Point(48 + i * 70, 102);
				this.tbParams2[i].Name = "tbParams2_" + i;
				this.tbParams2[i].Size = new System.Drawing.Size(64, 22);
				this.tbParams2[i].TabIndex = 10 + i;
				this.tbParams2[i].Text = "0";
			}
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 134);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(300, 14);
			this.label3.TabIndex = 16;
			this.label3.Text = "sx, sy, sz (mm), rx, ry, rz (degree); double-click a path to browse";
			// 
			// btSubtract
			// 
			this.btSubtract.Location = new System.Drawing.Point(348, 156);
			this.btSubtract.Name = "btSubtract";
			this.btSubtract.Size = new System.Drawing.Size(114, 30);
			this.btSubtract.TabIndex = 17;
			this.btSubtract.Text = "Subtract";
			this.btSubtract.UseVisualStyleBackColor = true;
			this.btSubtract.Click += new System.EventHandler(this.btSubtract_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "All Files|*.*";
			// 
			// SubtractionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(474, 198);
			this.Controls.Add(this.btSubtract);
			this.Controls.Add(this.label3);
			this.Controls.AddRange(this.tbParams2);
			this.Controls.Add(this.tbPath2);
			this.Controls.Add(this.label2);
			this.Controls.AddRange(this.tbParams1);
			this.Controls.Add(this.tbPath1);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "SubtractionForm";
			this.Text = "Subtraction";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public SubtractionForm()
		{
			InitializeComponent();
		}

		private void tbPath_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			this.Activate();
			// Only the first of several dropped files is kept.
			string[] path = (string[])e.Data.GetData(DataFormats.FileDrop);
			((TextBox)sender).Text = path[0];
		}

		private void tbPath_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = DragDropEffects.All;
		}

		private void tbPath_DoubleClick(object sender, System.EventArgs e)
		{
			if (openFileDialog1.ShowDialog() == DialogResult.OK) ((TextBox)sender).Text = openFileDialog1.FileName;
		}

		/// <summary>
		/// 2 つのボリュームを変換して差分を計算し、3 つとも表示する。
		/// </summary>
		private void btSubtract_Click(object sender, System.EventArgs e)
		{
			// The order in lv matters. Subtraction treats index 0 as the minuend and index 1 as
			// the weighted subtrahend.
			List<Volume> lv = new List<Volume>();
			lv.Add(transformed(tbPath1.Text, tbParams1));
			lv.Add(transformed(tbPath2.Text, tbParams2));

			new ViewForm(Subtraction(lv)).Show();
		}

		private static Volume transformed(string path, TextBox[] tbs)
		{
			double[] p = new double[6];
			// A box that isn't a number makes double.Parse throw here, before any file is read, so
			// no view opens.
			for (int i = 0; i < 6; i++) p[i] = double.Parse(tbs[i].Text);
			return new Volume(path).Transform(p[0], p[1], p[2], p[3], p[4], p[5]);
		}

		/// <summary>
		/// マクロ "Subtraction" の計算。lv は変換済みの 2 つのボリューム。
		/// 差分ボリュームを加え、3 つとも Trim(50) したものを返す。
		/// </summary>
		internal static Volume[] Subtraction(List<Volume> lv)
		{
			double[] w = { 1.1, 1.1, 1.15, 1.20 };
			// Only w[0] is used because the loop runs once; the other weights are used
			// only if the bound is raised, and a bound above 4 would index past the array.
			for (int j = 0; j < 1; j++)
			{
				// The loop below writes every index of m, so m's starting voxel values never reach
				// the result.
				Volume m = lv[0].CloneWithoutVd();
				for (int i = 0; i < m.Length; i++)
				{
					// Voxels of the first volume under 150 are set to the flat baseline of
					// 100 rather than subtracted, so the result only differs from 100
					// where the first volume reaches 150 or more.
					if (lv[0].GetFloatValue(i) < 150)
					{
						m.SetFloatValue(i, 100);
					}
					else
					{
						// The difference is cast to short before it goes back to float, so
						// the fraction is dropped (toward zero) and values outside the
						// short range wrap. Example: 400 - 250 * 1.1 + 100 = 225.0 stays
						// 225.
						m.SetFloatValue(i, (float)((short)(lv[0].GetFloatValue(i) - lv[1].GetFloatValue(i) * w[j] + 100)));
					}
				}
				// The difference goes last, after the two inputs, giving three volumes.
				lv.Add(m);
			}
			for (int i = 0; i < lv.Count; i++)
			{
				// Every volume, the two inputs and the computed difference alike, is
				// trimmed with the same argument so they keep matching sizes in the
				// multi-matrix view.
				lv[i] = lv[i].Trim(50);
			}
			// The returned array holds V1, V2 and then the difference, in that order, each
			// trimmed.
			return lv.ToArray();
		}
	}
}
