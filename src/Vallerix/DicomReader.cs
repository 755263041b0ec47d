/*
 * Dialog that reads candidate files as DICOM and groups them into series. The constructors collect
 * FileInfo objects, expanding directories recursively. GetStudies shows a progress window, parses
 * each file that Dicom.IsDicomFile accepts, and returns one list per series (grouped first by
 * study date, modality and patient ID) or one image per list. Cancelling, having no files or
 * reading no images ends in QuitRegisteringFilesException, which the parameterless GetStudies
 * turns into null. The Closing handler clears the list selection unless an open button set
 * openButtonPressed.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.IO;


using VELLENEX;
using VELLENEXDicom;
namespace Vallerix
{
	/// <summary>
	/// DicomReader の概要の説明です。
	/// </summary>
	public class DicomReader : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button buttonOpen;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderModality;
		private System.Windows.Forms.ColumnHeader columnHeaderID;
		private System.Windows.Forms.ColumnHeader columnHeaderDate;
		private System.Windows.Forms.Button buttonOpenAll;
		private System.Windows.Forms.ColumnHeader columnHeaderImages;
		private System.Windows.Forms.RadioButton rbPerStudy;
		private System.Windows.Forms.RadioButton rbPerSeries;
		private System.Windows.Forms.ColumnHeader columnHeaderSerieses;
		/// <summary>
		/// Set by the open buttons and by double-click; if it is false at closing, the selection is
		/// cleared.
		/// </summary>
		bool		openButtonPressed;
		List<FileInfo>	fis;
		
		public DicomReader(List<FileInfo> fileInfos, Form owner)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			fis = fileInfos;
			Owner = owner;
		}

		/// <summary>
		/// TallaVo の MainForm から: ファイルはそのまま、フォルダはサブフォルダまでのファイルを読む。
		/// </summary>
		public DicomReader(string[] paths, Form owner) : this(new List<FileInfo>(), owner)
		{
			foreach (string path in paths)
			{
				// A directory contributes every file in all its subfolders; any other path is
				// added as a file without checking that it exists.
				if (Directory.Exists(path))
					fis.AddRange(new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories));
				else
					fis.Add(new FileInfo(path));
			}
		}

		/// <summary>
		/// シリーズごとの配列で返します。読み込みが中止されたときは null（表示するものなし）。
		/// </summary>
		public Dicom[][] GetStudies()
		{
			try
			{
				// Always uses per-series grouping, and turns the inner lists into arrays.
				return GetStudies(false).Select(l => l.ToArray()).ToArray();
			}
			catch (QuitRegisteringFilesException)
			{
				return null;
			}
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.buttonOpen = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeaderDate = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderModality = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderID = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSerieses = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderImages = new System.Windows.Forms.ColumnHeader();
			this.buttonOpenAll = new System.Windows.Forms.Button();
			this.rbPerStudy = new System.Windows.Forms.RadioButton();
			this.rbPerSeries = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// buttonOpen
			// 
			this.buttonOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOpen.Location = new System.Drawing.Point(18, 228);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.Size = new System.Drawing.Size(100, 32);
			this.buttonOpen.TabIndex = 1;
			this.buttonOpen.Text = "開く";
			this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(414, 228);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(104, 32);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "キャンセル";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderDate,
            this.columnHeaderModality,
            this.columnHeaderID,
            this.columnHeaderName,
            this.columnHeaderSerieses,
            this.columnHeaderImages});
			this.listView1.FullRowSelect = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(16, 12);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(502, 208);
			this.listView1.TabIndex = 0;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
			// 
			// columnHeaderDate
			// 
			this.columnHeaderDate.Text = "検査日";
			this.columnHeaderDate.Width = 100;
			// 
			// columnHeaderModality
			// 
			this.columnHeaderModality.Text = "種類";
			this.columnHeaderModality.Width = 44;
			// 
			// columnHeaderID
			// 
			this.columnHeaderID.Text = "患者ID";
			this.columnHeaderID.Width = 86;
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "患者名";
			this.columnHeaderName.Width = 115;
			// 
			// columnHeaderSerieses
			// 
			this.columnHeaderSerieses.DisplayIndex = 5;
			this.columnHeaderSerieses.Text = "シリーズ数";
			this.columnHeaderSerieses.Width = 73;
			// 
			// columnHeaderImages
			// 
			this.columnHeaderImages.DisplayIndex = 4;
			this.columnHeaderImages.Text = "画像数";
			this.columnHeaderImages.Width = 66;
			// 
			// buttonOpenAll
			// 
			this.buttonOpenAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOpenAll.Location = new System.Drawing.Point(124, 228);
			this.buttonOpenAll.Name = "buttonOpenAll";
			this.buttonOpenAll.Size = new System.Drawing.Size(284, 32);
			this.buttonOpenAll.TabIndex = 2;
			this.buttonOpenAll.Text = "すべて開く";
			this.buttonOpenAll.Click += new System.EventHandler(this.buttonOpenAll_Click);
			// 
			// rbPerStudy
			// 
			this.rbPerStudy.AutoSize = true;
			this.rbPerStudy.Location = new System.Drawing.Point(24, 301);
			this.rbPerStudy.Name = "rbPerStudy";
			this.rbPerStudy.Size = new System.Drawing.Size(99, 16);
			this.rbPerStudy.TabIndex = 5;
			this.rbPerStudy.Text = "検査単位で開く";
			this.rbPerStudy.UseVisualStyleBackColor = true;
			// 
			// rbPerSeries
			// 
			this.rbPerSeries.AutoSize = true;
			this.rbPerSeries.Checked = true;
			this.rbPerSeries.Location = new System.Drawing.Point(24, 279);
			this.rbPerSeries.Name = "rbPerSeries";
			this.rbPerSeries.Size = new System.Drawing.Size(112, 16);
			this.rbPerSeries.TabIndex = 5;
			this.rbPerSeries.TabStop = true;
			this.rbPerSeries.Text = "シリーズ単位で開く";
			this.rbPerSeries.UseVisualStyleBackColor = true;
			// 
			// DicomReader
			// 
			this.AcceptButton = this.buttonOpenAll;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(539, 335);
			this.Controls.Add(this.rbPerSeries);
			this.Controls.Add(this.rbPerStudy);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOpen);
			this.Controls.Add(this.buttonOpenAll);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "DicomReader";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ファイルの読み込み";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DicomReader_Closing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public List<List<Dicom>> GetStudies(bool oneImagePerOneWindow)
		{
			FormProgressBar	fpb = new FormProgressBar("ファイル一覧取得中");
			fpb.Owner = Owner;
			fpb.Show();
			// Processes pending messages so the progress window is drawn before the long loop
			// starts.
			Application.DoEvents();

			if (fis.Count == 0)
			{
				fpb.Dispose();
				MessageBox.Show("フォルダ内にファイルが存在しません。",
				"エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
				throw new QuitRegisteringFilesException();
			}

			List<Dicom>	dics = new List<Dicom>();
			fpb.Text = "読み込み中";
			fpb.PB.Maximum = fis.Count;
			//画像読み込みループ
			try
			{
				foreach (FileInfo fi in fis)
				{
					// An empty progress window title is treated as a request to stop reading.
					if (fpb.Text == "")
					{
						throw new QuitRegisteringFilesException();
					}
					if (Dicom.IsDicomFile(fi.FullName))
					{
						try
						{
							// A file that passes IsDicomFile but fails to parse is skipped without
							// notice.
							dics.Add(new Dicom(fi.FullName));
						}
						catch (Exception)
						{
							;
						}
					}
					//表示
					fpb.PB.Value += 1;
					fpb.lab1 = String.Format("{0}/{1}", fpb.PB.Value, fis.Count);
					fpb.lab2 = fi.Name;
					Application.DoEvents();
				}
				// Reports the count whenever any file was skipped; if none loaded, throwing here
				// stops the read.
				if (fis.Count != dics.Count)
				{
					MessageBox.Show("" + fis.Count + "個のファイル中、\r\n" + 
					                "DICOMファイルとして読み込めたのは" +
					                dics.Count + "個でした。\r\n", 
									"確認", MessageBoxButtons.OK, MessageBoxIcon.Information);
					if (dics.Count == 0)
					{
						fpb.Dispose();
						throw new QuitRegisteringFilesException();
					}
				}
			}
			catch (QuitRegisteringFilesException)
			{
				// Stopping with nothing loaded rethrows; otherwise the user may keep the images
				// read so far.
				if (dics.Count == 0)
				{
					throw new QuitRegisteringFilesException();
				}
				DialogResult	ret = MessageBox.Show("読み込み済みの画像だけを表示しますか？",
					"確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (ret == DialogResult.No)
				{
					throw new QuitRegisteringFilesException();
				}
			}
			finally
			{
				// Runs on every path out of the loop, including the rethrows.
				fpb.Dispose();
			}

			// Ascending by SeriesID, so the one-image-per-list mode returns images in series
			// order.
			dics.Sort(delegate(Dicom d1, Dicom d2){return d1.SeriesID - d2.SeriesID;});

			if (oneImagePerOneWindow)
			{
				var list = new List<List<Dicom>>();
				for (int i  = 0; i < dics.Count; i++)
				{
					list.Add(new List<Dicom>{dics[i]});
	
				}
				return list;
			}

			// The study key concatenates the date, modality and patient ID strings. Each study is
			// then split by SeriesID, and the result is a flat list of lists, one per series.
			var studies = dics.GroupBy(d => d.StudyDate + d.Modality + d.PatientID);
			
			var retVal = new List<List<Dicom>>();
			foreach (var study in studies)
			{
				var seriesGroups = study.GroupBy(x => x.SeriesID);
				
				foreach (var list in seriesGroups)
				{
					retVal.Add(list.ToList());
				}
				
			}

			return retVal;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void buttonOpen_Click(object sender, System.EventArgs e)
		{	
			openButtonPressed = true;
			this.Close();
		}

		private void listView1_DoubleClick(object sender, System.EventArgs e)
		{
			//ファイル選択
			openButtonPressed = true;
			Close();

			return;
		}

		private void buttonOpenAll_Click(object sender, System.EventArgs e)
		{	
			foreach (ListViewItem lvi in listView1.Items)
			{
				// Selects every row before closing, so all rows count as chosen.
				lvi.Selected=true;
			}
			openButtonPressed = true;
			this.Close();
		}

		private void DicomReader_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//lsit view のクリア        
			if (!openButtonPressed)
				listView1.SelectedItems.Clear();
		}

	}
}
