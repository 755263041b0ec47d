namespace VELLENEX
{
	partial class DicomConverterForm
	{
		private System.ComponentModel.IContainer components = null;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.tbPath = new System.Windows.Forms.TextBox();
			this.btRead = new System.Windows.Forms.Button();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.btClear = new System.Windows.Forms.Button();
			this.tbMes = new System.Windows.Forms.TextBox();
			this.btProcess = new System.Windows.Forms.Button();
			this.btProcessFmz = new System.Windows.Forms.Button();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.btForNavi = new System.Windows.Forms.Button();
			this.rb17thFrame = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.rbAllTheFrames = new System.Windows.Forms.RadioButton();
			this.tbTrimHeadside = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rbSaveAsAnalyze = new System.Windows.Forms.RadioButton();
			this.rbSaveAsDrview = new System.Windows.Forms.RadioButton();
			this.rbSaveAsDefault = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.btOpen = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btTestC11F18 = new System.Windows.Forms.Button();
			this.btTableToClipboard = new System.Windows.Forms.Button();
			this.btForNavi2 = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbPath
			// 
			this.tbPath.Location = new System.Drawing.Point(197, 12);
			this.tbPath.Name = "tbPath";
			this.tbPath.Size = new System.Drawing.Size(536, 19);
			this.tbPath.TabIndex = 0;
			// 
			// btRead
			// 
			this.btRead.Location = new System.Drawing.Point(739, 12);
			this.btRead.Name = "btRead";
			this.btRead.Size = new System.Drawing.Size(64, 21);
			this.btRead.TabIndex = 1;
			this.btRead.Text = "read";
			this.btRead.UseVisualStyleBackColor = true;
			this.btRead.Click += new System.EventHandler(this.brRead_Click);
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
									this.columnHeader1,
									this.columnHeader5,
									this.columnHeader2,
									this.columnHeader3,
									this.columnHeader4});
			this.listView1.FullRowSelect = true;
			this.listView1.Location = new System.Drawing.Point(165, 39);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(396, 321);
			this.listView1.TabIndex = 3;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "filename";
			this.columnHeader1.Width = 123;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Im";
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "PosX";
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "PosY";
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "PosZ";
			// 
			// btClear
			// 
			this.btClear.Location = new System.Drawing.Point(491, 369);
			this.btClear.Name = "btClear";
			this.btClear.Size = new System.Drawing.Size(70, 25);
			this.btClear.TabIndex = 4;
			this.btClear.Text = "clear";
			this.btClear.UseVisualStyleBackColor = true;
			this.btClear.Click += new System.EventHandler(this.btClear_Click);
			// 
			// tbMes
			// 
			this.tbMes.Location = new System.Drawing.Point(567, 39);
			this.tbMes.Multiline = true;
			this.tbMes.Name = "tbMes";
			this.tbMes.ReadOnly = true;
			this.tbMes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbMes.Size = new System.Drawing.Size(236, 321);
			this.tbMes.TabIndex = 5;
			// 
			// btProcess
			// 
			this.btProcess.Location = new System.Drawing.Point(19, 288);
			this.btProcess.Name = "btProcess";
			this.btProcess.Size = new System.Drawing.Size(140, 46);
			this.btProcess.TabIndex = 1;
			this.btProcess.Text = "Convert";
			this.btProcess.UseVisualStyleBackColor = true;
			this.btProcess.Click += new System.EventHandler(this.btProcess_Click);
			// 
			// btProcessFmz
			// 
			this.btProcessFmz.Location = new System.Drawing.Point(17, 18);
			this.btProcessFmz.Name = "btProcessFmz";
			this.btProcessFmz.Size = new System.Drawing.Size(103, 38);
			this.btProcessFmz.TabIndex = 6;
			this.btProcessFmz.Text = "DICOM to Dr.View";
			this.btProcessFmz.UseVisualStyleBackColor = true;
			this.btProcessFmz.Click += new System.EventHandler(this.btProcessFmz_Click);
			// 
			// btForNavi
			// 
			this.btForNavi.Location = new System.Drawing.Point(19, 340);
			this.btForNavi.Name = "btForNavi";
			this.btForNavi.Size = new System.Drawing.Size(120, 54);
			this.btForNavi.TabIndex = 7;
			this.btForNavi.Text = "For ope-navi Biograph64-DICOM to ECAT-style";
			this.btForNavi.UseVisualStyleBackColor = true;
			this.btForNavi.Click += new System.EventHandler(this.btForNavi_Click);
			// 
			// rb17thFrame
			// 
			this.rb17thFrame.AutoSize = true;
			this.rb17thFrame.Checked = true;
			this.rb17thFrame.Location = new System.Drawing.Point(17, 62);
			this.rb17thFrame.Name = "rb17thFrame";
			this.rb17thFrame.Size = new System.Drawing.Size(103, 16);
			this.rb17thFrame.TabIndex = 8;
			this.rb17thFrame.TabStop = true;
			this.rb17thFrame.Text = "17th frame only";
			this.rb17thFrame.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.rbAllTheFrames);
			this.groupBox1.Controls.Add(this.tbTrimHeadside);
			this.groupBox1.Controls.Add(this.btProcessFmz);
			this.groupBox1.Controls.Add(this.rb17thFrame);
			this.groupBox1.Location = new System.Drawing.Point(19, 79);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(140, 132);
			this.groupBox1.TabIndex = 9;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Biograph64 FMZ";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 108);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(83, 12);
			this.label1.TabIndex = 10;
			this.label1.Text = "Trim head-side";
			// 
			// rbAllTheFrames
			// 
			this.rbAllTheFrames.AutoSize = true;
			this.rbAllTheFrames.Location = new System.Drawing.Point(17, 84);
			this.rbAllTheFrames.Name = "rbAllTheFrames";
			this.rbAllTheFrames.Size = new System.Drawing.Size(96, 16);
			this.rbAllTheFrames.TabIndex = 10;
			this.rbAllTheFrames.TabStop = true;
			this.rbAllTheFrames.Text = "All the frames";
			this.rbAllTheFrames.UseVisualStyleBackColor = true;
			// 
			// tbTrimHeadside
			// 
			this.tbTrimHeadside.Location = new System.Drawing.Point(95, 105);
			this.tbTrimHeadside.Name = "tbTrimHeadside";
			this.tbTrimHeadside.Size = new System.Drawing.Size(36, 19);
			this.tbTrimHeadside.TabIndex = 10;
			this.tbTrimHeadside.Text = "15";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.rbSaveAsAnalyze);
			this.groupBox2.Controls.Add(this.rbSaveAsDrview);
			this.groupBox2.Controls.Add(this.rbSaveAsDefault);
			this.groupBox2.Location = new System.Drawing.Point(19, 217);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(140, 65);
			this.groupBox2.TabIndex = 11;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Save as ...";
			// 
			// rbSaveAsAnalyze
			// 
			this.rbSaveAsAnalyze.AutoSize = true;
			this.rbSaveAsAnalyze.Location = new System.Drawing.Point(71, 18);
			this.rbSaveAsAnalyze.Name = "rbSaveAsAnalyze";
			this.rbSaveAsAnalyze.Size = new System.Drawing.Size(63, 16);
			this.rbSaveAsAnalyze.TabIndex = 12;
			this.rbSaveAsAnalyze.Text = "Analyze";
			this.rbSaveAsAnalyze.UseVisualStyleBackColor = true;
			// 
			// rbSaveAsDrview
			// 
			this.rbSaveAsDrview.AutoSize = true;
			this.rbSaveAsDrview.Location = new System.Drawing.Point(8, 40);
			this.rbSaveAsDrview.Name = "rbSaveAsDrview";
			this.rbSaveAsDrview.Size = new System.Drawing.Size(62, 16);
			this.rbSaveAsDrview.TabIndex = 12;
			this.rbSaveAsDrview.Text = "Dr.View";
			this.rbSaveAsDrview.UseVisualStyleBackColor = true;
			// 
			// rbSaveAsDefault
			// 
			this.rbSaveAsDefault.AutoSize = true;
			this.rbSaveAsDefault.Checked = true;
			this.rbSaveAsDefault.Location = new System.Drawing.Point(8, 18);
			this.rbSaveAsDefault.Name = "rbSaveAsDefault";
			this.rbSaveAsDefault.Size = new System.Drawing.Size(60, 16);
			this.rbSaveAsDefault.TabIndex = 12;
			this.rbSaveAsDefault.TabStop = true;
			this.rbSaveAsDefault.Text = "Default";
			this.rbSaveAsDefault.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(163, 15);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(28, 12);
			this.label2.TabIndex = 12;
			this.label2.Text = "Path";
			// 
			// btOpen
			// 
			this.btOpen.Location = new System.Drawing.Point(19, 12);
			this.btOpen.Name = "btOpen";
			this.btOpen.Size = new System.Drawing.Size(138, 46);
			this.btOpen.TabIndex = 1;
			this.btOpen.Text = "Open";
			this.btOpen.UseVisualStyleBackColor = true;
			this.btOpen.Click += new System.EventHandler(this.btOpen_Click);
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(711, 369);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(92, 25);
			this.btCancel.TabIndex = 1;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// btTestC11F18
			// 
			this.btTestC11F18.Location = new System.Drawing.Point(19, 400);
			this.btTestC11F18.Name = "btTestC11F18";
			this.btTestC11F18.Size = new System.Drawing.Size(140, 28);
			this.btTestC11F18.TabIndex = 1;
			this.btTestC11F18.Text = "Test (C11-F18)";
			this.btTestC11F18.UseVisualStyleBackColor = true;
			this.btTestC11F18.Click += new System.EventHandler(this.btTestC11F18_Click);
			// 
			// btTableToClipboard
			// 
			this.btTableToClipboard.Location = new System.Drawing.Point(352, 369);
			this.btTableToClipboard.Name = "btTableToClipboard";
			this.btTableToClipboard.Size = new System.Drawing.Size(133, 25);
			this.btTableToClipboard.TabIndex = 13;
			this.btTableToClipboard.Text = "Table to Clipboard";
			this.btTableToClipboard.UseVisualStyleBackColor = true;
			this.btTableToClipboard.Click += new System.EventHandler(this.btTableToClipboard_Click);
			// 
			// btForNavi2
			// 
			this.btForNavi2.Location = new System.Drawing.Point(165, 366);
			this.btForNavi2.Name = "btForNavi2";
			this.btForNavi2.Size = new System.Drawing.Size(120, 54);
			this.btForNavi2.TabIndex = 7;
			this.btForNavi2.Text = "Ver 2 For ope-navi Biograph64-DICOM to ECAT-style";
			this.btForNavi2.UseVisualStyleBackColor = true;
			this.btForNavi2.Click += new System.EventHandler(this.btForNavi2_Click);
			// 
			// DicomConverterForm
			// 
			this.AcceptButton = this.btOpen;
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(815, 430);
			this.Controls.Add(this.btTableToClipboard);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btForNavi2);
			this.Controls.Add(this.btForNavi);
			this.Controls.Add(this.tbMes);
			this.Controls.Add(this.btClear);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOpen);
			this.Controls.Add(this.btTestC11F18);
			this.Controls.Add(this.btProcess);
			this.Controls.Add(this.btRead);
			this.Controls.Add(this.tbPath);
			this.Name = "DicomConverterForm";
			this.Text = "Dicom Convertor";
			this.Load += new System.EventHandler(this.DicomConverterForm_Load);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.DicomConverterForm_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.DicomConverterForm_DragEnter);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private System.Windows.Forms.TextBox tbPath;
		private System.Windows.Forms.Button btRead;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Button btClear;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.TextBox tbMes;
		private System.Windows.Forms.Button btProcess;
		private System.Windows.Forms.Button btProcessFmz;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.Button btForNavi;
		private System.Windows.Forms.RadioButton rb17thFrame;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbAllTheFrames;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbTrimHeadside;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton rbSaveAsAnalyze;
		private System.Windows.Forms.RadioButton rbSaveAsDrview;
		private System.Windows.Forms.RadioButton rbSaveAsDefault;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btOpen;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btTestC11F18;
		private System.Windows.Forms.Button btTableToClipboard;
		private System.Windows.Forms.Button btForNavi2;
	}
}
