/*
 * Collects volume file paths in a list box, by drag-and-drop or a multi-select file dialog, and on
 * Reslice resamples each one to the voxel sizes in the three text boxes. Files are processed one
 * at a time in list order. A failure on one file is reported through MainForm.Report, and the loop
 * moves on to the next. The list is kept after the run, so the same files can be resliced again
 * with other sizes.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace VELLENEX
{
	/// <summary>
	/// 複数のボリュームを指定したボクセルサイズにリスライスし、元ファイルの横に保存するフォーム。
	/// </summary>
	public class BatchReslicerFrom : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ListBox lb1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbPx;
		private System.Windows.Forms.TextBox tbPy;
		private System.Windows.Forms.TextBox tbPz;
		private System.Windows.Forms.Button btAdd;
		private System.Windows.Forms.Button btClear;
		private System.Windows.Forms.Button btReslice;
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
			this.lb1 = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.tbPx = new System.Windows.Forms.TextBox();
			this.tbPy = new System.Windows.Forms.TextBox();
			this.tbPz = new System.Windows.Forms.TextBox();
			this.btAdd = new System.Windows.Forms.Button();
			this.btClear = new System.Windows.Forms.Button();
			this.btReslice = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// lb1
			// 
			this.lb1.FormattingEnabled = true;
			this.lb1.HorizontalScrollbar = true;
			this.lb1.ItemHeight = 14;
			this.lb1.Location = new System.Drawing.Point(12, 12);
			this.lb1.Name = "lb1";
			this.lb1.Size = new System.Drawing.Size(476, 144);
			this.lb1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 170);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(60, 14);
			this.label1.TabIndex = 1;
			this.label1.Text = "Px (mm)";
			// 
			// tbPx
			// 
			this.tbPx.Location = new System.Drawing.Point(78, 167);
			this.tbPx.Name = "tbPx";
			this.tbPx.Size = new System.Drawing.Size(60, 22);
			this.tbPx.TabIndex = 2;
			this.tbPx.Text = "2";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(150, 170);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(60, 14);
			this.label2.TabIndex = 3;
			this.label2.Text = "Py (mm)";
			// 
			// tbPy
			// 
			this.tbPy.Location = new System.Drawing.Point(216, 167);
			this.tbPy.Name = "tbPy";
			this.tbPy.Size = new System.Drawing.Size(60, 22);
			this.tbPy.TabIndex = 4;
			this.tbPy.Text = "2";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(288, 170);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(60, 14);
			this.label3.TabIndex = 5;
			this.label3.Text = "Pz (mm)";
			// 
			// tbPz
			// 
			this.tbPz.Location = new System.Drawing.Point(354, 167);
			this.tbPz.Name = "tbPz";
			this.tbPz.Size = new System.Drawing.Size(60, 22);
			this.tbPz.TabIndex = 6;
			this.tbPz.Text = "2";
			// 
			// btAdd
			// 
			this.btAdd.Location = new System.Drawing.Point(12, 200);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(90, 30);
			this.btAdd.TabIndex = 7;
			this.btAdd.Text = "Add...";
			this.btAdd.UseVisualStyleBackColor = true;
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// btClear
			// 
			this.btClear.Location = new System.Drawing.Point(108, 200);
			this.btClear.Name = "btClear";
			this.btClear.Size = new System.Drawing.Size(90, 30);
			this.btClear.TabIndex = 8;
			this.btClear.Text = "Clear";
			this.btClear.UseVisualStyleBackColor = true;
			this.btClear.Click += new System.EventHandler(this.btClear_Click);
			// 
			// btReslice
			// 
			this.btReslice.Location = new System.Drawing.Point(374, 200);
			this.btReslice.Name = "btReslice";
			this.btReslice.Size = new System.Drawing.Size(114, 30);
			this.btReslice.TabIndex = 9;
			this.btReslice.Text = "Reslice";
			this.btReslice.UseVisualStyleBackColor = true;
			this.btReslice.Click += new System.EventHandler(this.btReslice_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "All Files|*.*";
			this.openFileDialog1.Multiselect = true;
			// 
			// BatchReslicerFrom
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(500, 242);
			this.Controls.Add(this.btReslice);
			this.Controls.Add(this.btClear);
			this.Controls.Add(this.btAdd);
			this.Controls.Add(this.tbPz);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.tbPy);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tbPx);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lb1);
			this.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "BatchReslicerFrom";
			this.Text = "Batch Reslicer";
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.BatchReslicerFrom_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.BatchReslicerFrom_DragEnter);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public BatchReslicerFrom()
		{
			InitializeComponent();
		}

		private void BatchReslicerFrom_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			this.Activate();
			// The dropped paths are appended as they are, with no check for duplicates or folders.
			string[] fileNames = (string[])(e.Data.GetData(DataFormats.FileDrop));
			lb1.Items.AddRange(fileNames);
		}

		private void BatchReslicerFrom_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = DragDropEffects.All;
		}

		private void btAdd_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
				lb1.Items.AddRange(openFileDialog1.FileNames);
		}

		private void btClear_Click(object sender, System.EventArgs e)
		{
			lb1.Items.Clear();
		}

		/// <summary>
		/// 各ファイルを指定ボクセルサイズにリスライスし、元ファイル名 + "_resliced" で同じフォルダに保存する。
		/// </summary>
		private void btReslice_Click(object sender, System.EventArgs e)
		{
			// float.Parse uses the current culture and throws on empty or non-numeric text before
			// the cursor or button is touched.
			float px = float.Parse(tbPx.Text);
			float py = float.Parse(tbPy.Text);
			float pz = float.Parse(tbPz.Text);

			Cursor = System.Windows.Forms.Cursors.WaitCursor;
			btReslice.Enabled = false;

			foreach (object item in lb1.Items)
			{
				string s = item.ToString();
				try
				{
					// Reslice2 is applied per axis, 0 then 1 then 2, each time on the previous
					// result and paired with Px, Py and Pz in turn.
					Volume v = new Volume(s).Reslice2(0, px).Reslice2(1, py).Reslice2(2, pz);
					// The suffix goes after the full name, extension included: a.img becomes
					// a.img_resliced.
					v.SaveAsPRAformat(s + "_resliced");
					MainForm.Report(string.Format("Resliced {0} into {1}x{2}x{3} ({4}x{5}x{6} mm).", s, v.Nx, v.Ny, v.Nz, v.Px, v.Py, v.Pz));
				}
				catch (Exception ex)
				{
					MainForm.Report("Error in " + s + "\r\n" + ex.Message);
				}
			}

			// The cursor and button are restored only here; the loop runs on the UI thread, so the
			// form does not respond until every file is done.
			Cursor = System.Windows.Forms.Cursors.Default;
			btReslice.Enabled = true;
		}
	}
}
