/*
 * Adds several volume files dropped onto the form into the first one, voxel by voxel and frame by
 * frame, and saves the result. Dropped paths go into lb1. The Merge button suggests a file name
 * from the first path, then mergeAs loads each file, adds every later volume into vols[0] over the
 * first volume's dimensions, writes it out, and can delete the inputs.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VELLENEX;

namespace VELLENEX
{
	/// <summary>
	/// MergeForm の概要の説明です。
	/// </summary>
	public class MergeForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListBox lb1;
		private System.Windows.Forms.Button btMerge;
		private System.Windows.Forms.CheckBox chbEraseParents;
		private System.Windows.Forms.Button btAlgorism;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.lb1 = new System.Windows.Forms.ListBox();
            this.btMerge = new System.Windows.Forms.Button();
            this.chbEraseParents = new System.Windows.Forms.CheckBox();
            this.btAlgorism = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // lb1
            // 
            this.lb1.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lb1.FormattingEnabled = true;
            this.lb1.ItemHeight = 12;
            this.lb1.Location = new System.Drawing.Point(16, 14);
            this.lb1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lb1.Name = "lb1";
            this.lb1.Size = new System.Drawing.Size(471, 136);
            this.lb1.TabIndex = 0;
            // 
            // btMerge
            // 
            this.btMerge.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btMerge.Location = new System.Drawing.Point(16, 156);
            this.btMerge.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btMerge.Name = "btMerge";
            this.btMerge.Size = new System.Drawing.Size(114, 61);
            this.btMerge.TabIndex = 1;
            this.btMerge.Text = "Merge";
            this.btMerge.UseVisualStyleBackColor = true;
            this.btMerge.Click += new System.EventHandler(this.btMerge_Click);
            // 
            // chbEraseParents
            // 
            this.chbEraseParents.AutoSize = true;
            this.chbEraseParents.Location = new System.Drawing.Point(151, 178);
            this.chbEraseParents.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.chbEraseParents.Name = "chbEraseParents";
            this.chbEraseParents.Size = new System.Drawing.Size(137, 18);
            this.chbEraseParents.TabIndex = 2;
            this.chbEraseParents.Text = "Erase parent files";
            this.chbEraseParents.UseVisualStyleBackColor = true;
            // 
            // btAlgorism
            // 
            this.btAlgorism.Location = new System.Drawing.Point(395, 189);
            this.btAlgorism.Name = "btAlgorism";
            this.btAlgorism.Size = new System.Drawing.Size(92, 28);
            this.btAlgorism.TabIndex = 5;
            this.btAlgorism.Text = "Algorism";
            this.btAlgorism.UseVisualStyleBackColor = true;
            this.btAlgorism.Click += new System.EventHandler(this.btAlgorism_Click);
            // 
            // MergeForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(508, 228);
            this.Controls.Add(this.btAlgorism);
            this.Controls.Add(this.chbEraseParents);
            this.Controls.Add(this.btMerge);
            this.Controls.Add(this.lb1);
            this.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "MergeForm";
            this.Text = "Merge";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MergeForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MergeForm_DragEnter);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		public MergeForm()
		{
			InitializeComponent();
		}

		private void MergeForm_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			this.Activate();
			string[] fileNames = (string[])(e.Data.GetData(DataFormats.FileDrop));

            // Paths are not filtered for duplicates, so a file dropped twice is added twice.
            lb1.Items.AddRange(fileNames);
		}

		private void MergeForm_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.All : DragDropEffects.None;
		}

		private void btMerge_Click(object sender, System.EventArgs e)
		{
			if (lb1.Items.Count == 0)
				return;
			//fileをセーブするぜ
			string	s = lb1.Items[0].ToString();
			string	dir = Path.GetDirectoryName(s);
			// Replaces the last 8 characters of the first path with Merged; a path of 8 or fewer
			// characters is used as it is.
			if (s.Length > 8)
				s = s.Substring(0, s.Length-8) + "Merged";
			saveFileDialog1.FileName = s;
			if (saveFileDialog1.ShowDialog() != DialogResult.OK)
				return;

			//カーソル変更
			Cursor = System.Windows.Forms.Cursors.WaitCursor;
			//ボタンを押せなく
			btMerge.Enabled = false;

			// The finally block restores the cursor and button even if loading or saving throws.
			try
			{
				mergeAs(saveFileDialog1.FileName);
			}
			finally
			{
				//カーソルを戻すぜ
				Cursor = System.Windows.Forms.Cursors.Default;
				//ボタンを押せるぜ
				btMerge.Enabled = true;
			}
		}

		private void mergeAs(string s)
		{
			Volume[]	vols = new Volume[lb1.Items.Count];
			//ボリューム作り
			for (int i=0; i<lb1.Items.Count; i++)
			{
                string	fileName = lb1.Items[i].ToString();
				vols[i] = new Volume(fileName);
			}
			//組み込み		
			for (int yomu=1; yomu<vols.Length; yomu++)
			{
				// The loops use vols[0]'s sizes, so every other volume must have at least that
				// many frames and voxels.
				for (int frm=0; frm<vols[0].Nf; frm++)
					for (int z=0; z<vols[0].Nz; z++)
						for (int y=0; y<vols[0].Ny; y++)
							for (int x=0; x<vols[0].Nx; x++)
							{
								float f1 = vols[0].GetFloatValue(x, y, z, frm);
								float f2 = vols[yomu].GetFloatValue(x, y, z, frm);
								vols[0].SetFloatValue(frm, x, y, z, f1+f2);
							}
			}
			
			// Saving happens before any deletion, so a save that throws leaves the input files in
			// place.
			vols[0].SaveAsPRAformat(s);
			
			//もとファイルの抹消
			if (chbEraseParents.Checked)
			{
				foreach (string s1 in lb1.Items)
				{
					// Deletes every listed input, including the first volume whose summed data was
					// just saved under the new name.
					File.Delete(s1);
				}
			}

		}


		private void btAlgorism_Click(object sender, System.EventArgs e)
		{
            string	s = "The algorism of merging:\r\nSimple \"OR operation\" of all voxels.\r\nDuplication is not checked.";  		
			MainForm.Report(s);
		}

	}
}
