/*
 * Lists volume files taken from drops or a multi-select dialog, and on Convert loads each one as a
 * Volume and writes it with SaveAsDrView. Each file is tried on its own: an error goes to
 * MainForm.Report and the loop goes on to the next file. The list stays filled afterwards, so a
 * run can be repeated or more files added.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace VELLENEX
{
	/// <summary>
	/// 複数のボリュームを Dr.View 形式に変換し、元ファイルの横に保存するフォーム。
	/// </summary>
	public class DvConvertorForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ListBox lb1;
		private System.Windows.Forms.Button btAdd;
		private System.Windows.Forms.Button btClear;
		private System.Windows.Forms.Button btConvert;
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
			this.btAdd = new System.Windows.Forms.Button();
			this.btClear = new System.Windows.Forms.Button();
			this.btConvert = new System.Windows.Forms.Button();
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
			// btAdd
			// 
			this.btAdd.Location = new System.Drawing.Point(12, 168);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(90, 30);
			this.btAdd.TabIndex = 7;
			this.btAdd.Text = "Add...";
			this.btAdd.UseVisualStyleBackColor = true;
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// btClear
			// 
			this.btClear.Location = new System.Drawing.Point(108, 168);
			this.btClear.Name = "btClear";
			this.btClear.Size = new System.Drawing.Size(90, 30);
			this.btClear.TabIndex = 8;
			this.btClear.Text = "Clear";
			this.btClear.UseVisualStyleBackColor = true;
			this.btClear.Click += new System.EventHandler(this.btClear_Click);
			// 
			// btConvert
			// 
			this.btConvert.Location = new System.Drawing.Point(374, 168);
			this.btConvert.Name = "btConvert";
			this.btConvert.Size = new System.Drawing.Size(114, 30);
			this.btConvert.TabIndex = 9;
			this.btConvert.Text = "Convert";
			this.btConvert.UseVisualStyleBackColor = true;
			this.btConvert.Click += new System.EventHandler(this.btConvert_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "All Files|*.*";
			this.openFileDialog1.Multiselect = true;
			// 
			// DvConvertorForm
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(500, 210);
			this.Controls.Add(this.btConvert);
			this.Controls.Add(this.btClear);
			this.Controls.Add(this.btAdd);
			this.Controls.Add(this.lb1);
			this.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "DvConvertorForm";
			this.Text = "DV Convertor";
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.DvConvertorForm_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.DvConvertorForm_DragEnter);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public DvConvertorForm()
		{
			InitializeComponent();
		}

		private void DvConvertorForm_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			this.Activate();
			string[] fileNames = (string[])(e.Data.GetData(DataFormats.FileDrop));
			// Dropped paths are appended as they are, so duplicates and folders can appear in the
			// list.
			lb1.Items.AddRange(fileNames);
		}

		private void DvConvertorForm_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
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
		/// 各ファイルを Dr.View 形式に変換し、元ファイル名 + "_dv" で同じフォルダに保存する。
		/// </summary>
		private void btConvert_Click(object sender, System.EventArgs e)
		{
			// The wait cursor and disabled button cover the whole loop, which runs synchronously
			// on the UI thread.
			Cursor = System.Windows.Forms.Cursors.WaitCursor;
			btConvert.Enabled = false;

			foreach (object item in lb1.Items)
			{
				string s = item.ToString();
				try
				{
					// The suffix follows the full name, extension included: scan.img is written as
					// scan.img_dv.
					new Volume(s).SaveAsDrView(s + "_dv");
					MainForm.Report("Converted " + s + " into Dr.View format.");
				}
				catch (Exception ex)
				{
					// Only the exception message is reported, not the stack trace.
					MainForm.Report("Error in " + s + "\r\n" + ex.Message);
				}
			}

			Cursor = System.Windows.Forms.Cursors.Default;
			btConvert.Enabled = true;
		}
	}
}
