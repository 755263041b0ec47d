/*
 * Dialog that builds coronal or sagittal reformatted images from a stack of slices, limited to the
 * nx by ny rectangle that starts at xStart, yStart. The constructor fills the range boxes with the
 * whole series of the image at presentNo. buttonGo_Click calls makeMpr once for each checked
 * direction and stores the results in CoronalDicoms and SagittalDicoms. makeMpr interpolates
 * between neighbouring slices at in-plane pixel spacing, averages numThickness pixels per output
 * plane, and copies header fields through getTemplateDicom. Dispose clears both result arrays, so
 * callers must read them first.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using VELLENEXDicom;

namespace Vallerix
{
	/// <summary>
	/// MPR（冠状断・矢状断）作成ダイアログ
	/// </summary>
	public class MprGenerator : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonGo;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label labelThickness;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numThickness;
		private System.Windows.Forms.NumericUpDown numStartIm;
		private System.Windows.Forms.NumericUpDown numEndIm;
		private System.Windows.Forms.CheckBox checkBoxCoronal;
		private System.Windows.Forms.CheckBox checkBoxSagittal;
		private System.Windows.Forms.GroupBox groupBoxDirection;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.NumericUpDown numStartSe;
		private System.Windows.Forms.NumericUpDown numEndSe;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.GroupBox groupBox2;

		private Dicom[] dicoms;
		private int nx;
		private int ny;
		private int xStart;
		private int yStart;
		private int presentNo;
		public Dicom[] CoronalDicoms; // 作成された冠状断DICOMイメージ
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button buttonSelectAllImagesInTheSeries;
		public Dicom[] SagittalDicoms; // 作成された矢状断DICOMイメージ

		public MprGenerator(int _xStart, int _yStart, int _nx, int _ny, Dicom[] _dicoms, int _presentNo)
		{
			InitializeComponent();

			// データ
			dicoms = _dicoms;
			nx = _nx;
			ny = _ny;
			xStart = _xStart;
			yStart = _yStart;
			presentNo = _presentNo;

			selectAllImagesInTheSeries();

			// default
			numThickness.Value = 3;
		}

		protected override void Dispose(bool disposing)
		{
			// データ
			dicoms = null;

			// 作成されたMPR
			CoronalDicoms = null;
			SagittalDicoms = null;

			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MprGenerator));
			this.numStartIm = new System.Windows.Forms.NumericUpDown();
			this.numEndIm = new System.Windows.Forms.NumericUpDown();
			this.buttonGo = new System.Windows.Forms.Button();
			this.numThickness = new System.Windows.Forms.NumericUpDown();
			this.labelThickness = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.checkBoxCoronal = new System.Windows.Forms.CheckBox();
			this.checkBoxSagittal = new System.Windows.Forms.CheckBox();
			this.groupBoxDirection = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.numStartSe = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.numEndSe = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.buttonSelectAllImagesInTheSeries = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			((System.ComponentModel.ISupportInitialize)(this.numStartIm)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numEndIm)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numThickness)).BeginInit();
			this.groupBoxDirection.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numStartSe)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numEndSe)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// numStartIm
			// 
			this.numStartIm.Location = new System.Drawing.Point(216, 64);
			this.numStartIm.Maximum = new System.Decimal(new int[] {
																	   99999999,
																	   0,
																	   0,
																	   0});
			this.numStartIm.Name = "numStartIm";
			this.numStartIm.Size = new System.Drawing.Size(56, 19);
			this.numStartIm.TabIndex = 2;
			// 
			// numEndIm
			// 
			this.numEndIm.Location = new System.Drawing.Point(216, 96);
			this.numEndIm.Maximum = new System.Decimal(new int[] {
																	 99999999,
																	 0,
																	 0,
																	 0});
			this.numEndIm.Name = "numEndIm";
			this.numEndIm.Size = new System.Drawing.Size(56, 19);
			this.numEndIm.TabIndex = 4;
			// 
			// buttonGo
			// 
			this.buttonGo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonGo.Location = new System.Drawing.Point(16, 244);
			this.buttonGo.Name = "buttonGo";
			this.buttonGo.Size = new System.Drawing.Size(140, 56);
			this.buttonGo.TabIndex = 0;
			this.buttonGo.Text = "作成開始";
			this.buttonGo.Click += new System.EventHandler(this.buttonGo_Click);
			// 
			// numThickness
			// 
			this.numThickness.Location = new System.Drawing.Point(24, 24);
			this.numThickness.Maximum = new System.Decimal(new int[] {
																		 5,
																		 0,
																		 0,
																		 0});
			this.numThickness.Minimum = new System.Decimal(new int[] {
																		 1,
																		 0,
																		 0,
																		 0});
			this.numThickness.Name = "numThickness";
			this.numThickness.Size = new System.Drawing.Size(36, 19);
			this.numThickness.TabIndex = 0;
			this.numThickness.Value = new System.Decimal(new int[] {
																	   1,
																	   0,
																	   0,
																	   0});
			this.numThickness.ValueChanged += new System.EventHandler(this.numThickness_ValueChanged);
			// 
			// labelThickness
			// 
			this.labelThickness.Location = new System.Drawing.Point(28, 48);
			this.labelThickness.Name = "labelThickness";
			this.labelThickness.Size = new System.Drawing.Size(100, 16);
			this.labelThickness.TabIndex = 5;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(172, 244);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(140, 56);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "キャンセル";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(64, 28);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(44, 16);
			this.label2.TabIndex = 10;
			this.label2.Text = "ピクセル";
			// 
			// checkBoxCoronal
			// 
			this.checkBoxCoronal.Checked = true;
			this.checkBoxCoronal.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxCoronal.Location = new System.Drawing.Point(12, 20);
			this.checkBoxCoronal.Name = "checkBoxCoronal";
			this.checkBoxCoronal.Size = new System.Drawing.Size(112, 24);
			this.checkBoxCoronal.TabIndex = 0;
			this.checkBoxCoronal.Text = "冠状断(coronal)";
			// 
			// checkBoxSagittal
			// 
			this.checkBoxSagittal.Location = new System.Drawing.Point(12, 44);
			this.checkBoxSagittal.Name = "checkBoxSagittal";
			this.checkBoxSagittal.Size = new System.Drawing.Size(112, 20);
			this.checkBoxSagittal.TabIndex = 1;
			this.checkBoxSagittal.Text = "矢状断(sagittal)";
			// 
			// groupBoxDirection
			// 
			this.groupBoxDirection.Controls.AddRange(new System.Windows.Forms.Control[] {
																							this.checkBoxCoronal,
																							this.checkBoxSagittal});
			this.groupBoxDirection.Location = new System.Drawing.Point(16, 12);
			this.groupBoxDirection.Name = "groupBoxDirection";
			this.groupBoxDirection.Size = new System.Drawing.Size(136, 76);
			this.groupBoxDirection.TabIndex = 2;
			this.groupBoxDirection.TabStop = false;
			this.groupBoxDirection.Text = "断面方向";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label3,
																					this.numStartSe,
																					this.label4,
																					this.label5,
																					this.numStartIm,
																					this.numEndIm,
																					this.numEndSe,
																					this.label6,
																					this.label7,
																					this.label8,
																					this.buttonSelectAllImagesInTheSeries});
			this.groupBox1.Location = new System.Drawing.Point(16, 104);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(296, 128);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "範囲";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(56, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "Series:";
			// 
			// numStartSe
			// 
			this.numStartSe.Location = new System.Drawing.Point(100, 64);
			this.numStartSe.Maximum = new System.Decimal(new int[] {
																	   99999999,
																	   0,
																	   0,
																	   0});
			this.numStartSe.Name = "numStartSe";
			this.numStartSe.Size = new System.Drawing.Size(56, 19);
			this.numStartSe.TabIndex = 1;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 68);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 20);
			this.label4.TabIndex = 0;
			this.label4.Text = "From";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 100);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(40, 16);
			this.label5.TabIndex = 0;
			this.label5.Text = "To";
			// 
			// numEndSe
			// 
			this.numEndSe.Location = new System.Drawing.Point(100, 96);
			this.numEndSe.Maximum = new System.Decimal(new int[] {
																	 99999999,
																	 0,
																	 0,
																	 0});
			this.numEndSe.Name = "numEndSe";
			this.numEndSe.Size = new System.Drawing.Size(56, 19);
			this.numEndSe.TabIndex = 3;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(56, 100);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(40, 16);
			this.label6.TabIndex = 2;
			this.label6.Text = "Series:";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(172, 68);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(40, 16);
			this.label7.TabIndex = 2;
			this.label7.Text = "Image:";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(172, 100);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(40, 16);
			this.label8.TabIndex = 2;
			this.label8.Text = "Image:";
			// 
			// buttonSelectAllImagesInTheSeries
			// 
			this.buttonSelectAllImagesInTheSeries.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonSelectAllImagesInTheSeries.Location = new System.Drawing.Point(20, 24);
			this.buttonSelectAllImagesInTheSeries.Name = "buttonSelectAllImagesInTheSeries";
			this.buttonSelectAllImagesInTheSeries.Size = new System.Drawing.Size(244, 28);
			this.buttonSelectAllImagesInTheSeries.TabIndex = 0;
			this.buttonSelectAllImagesInTheSeries.Text = "現在のSeriesに属するすべてのImageを選択";
			this.buttonSelectAllImagesInTheSeries.Click += new System.EventHandler(this.buttonSelectAllImagesInTheSeries_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label2,
																					this.numThickness,
																					this.labelThickness});
			this.groupBox2.Location = new System.Drawing.Point(164, 12);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(148, 76);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "再構成後のスライス厚";
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(16, 312);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(296, 20);
			this.progressBar1.TabIndex = 5;
			// 
			// MprGenerator
			// 
			this.AcceptButton = this.buttonGo;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(328, 340);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.progressBar1,
																		  this.groupBox2,
																		  this.groupBox1,
																		  this.groupBoxDirection,
																		  this.buttonCancel,
																		  this.buttonGo});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MprGenerator";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MPR作成";
			((System.ComponentModel.ISupportInitialize)(this.numStartIm)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numEndIm)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numThickness)).EndInit();
			this.groupBoxDirection.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numStartSe)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numEndSe)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Close();	
		}

		private void buttonGo_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			if (this.checkBoxCoronal.Checked)	CoronalDicoms = makeMpr(0);
			if (this.checkBoxSagittal.Checked)	SagittalDicoms = makeMpr(1);
			this.Cursor = Cursors.Default;
			// The dialog stays open when neither direction produced images, for example after a
			// range error.
			if (CoronalDicoms == null && SagittalDicoms == null) return;

			Close();
		}


		// MPRの作成
		// direction 0:cor, 1:sag
		private Dicom[] makeMpr(int direction)
		{
			// 範囲の取得
			int startImage = getIndexFromSeriesAndImage((int)numStartSe.Value, (int)numStartIm.Value);
			int endImage= getIndexFromSeriesAndImage((int)numEndSe.Value, (int)numEndIm.Value);
			// The range must name existing images, with the end after the start.
			if (startImage == -1 || endImage <= startImage)
			{
				MessageBox.Show("範囲の指定が不正です。修正してください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}


			// 再構成するスライスの書き出し場所と枚数（ピクセル単位）
			Dicom dcm0 = dicoms[startImage];
			// Slice spacing is taken from the first two slices only; ImagePosition.Z is used when
			// SliceLocation gives zero.
			double s12 = Math.Abs(dicoms[startImage].SliceLocation - dicoms[startImage+1].SliceLocation); // 可変スライスに対応
			if (s12 == 0) s12 = Math.Abs(dicoms[startImage].ImagePosition.Z - dicoms[startImage+1].ImagePosition.Z); // 障害回避 // 14/11/25

			double pixel_s = dcm0.PixelSpacing.X; // x,y同じはず

			// ns is the number of output rows per slice gap; for example, 2.5 mm slices with 1.0
			// mm pixels give ns = 2.5, so images 0 to 10 yield 25 rows.
			double ns = s12 / pixel_s;
			int sStart = (int)(startImage * ns);
			int sEnd = (int)(endImage * ns);
			int sn = sEnd-sStart;

			// MPRの作成
			List<Dicom> list = new List<Dicom>();
			int v = (int)this.numThickness.Value; // 厚み
			if (direction == 0)
			{
				// 冠状断
				progressBar1.Value = 0;
				progressBar1.Maximum = ny-v+1;
				
				// Steps by the thickness v, so each output image averages v adjacent image rows
				// and the planes do not overlap.
				for (int yy=0; yy<ny-v+1; yy+=v) // y
				{
					this.progressBar1.Value = yy;
					this.progressBar1.Refresh();

					Dicom dicom = getTemplateDicom(dcm0);
					dicom.Columns = nx;
					dicom.Rows = sn;
					dicom.SeriesID = 1001; 
					dicom.ImageID = list.Count+1;
					dicom.FileName = "Recon" + dicom.ImageID.ToString("0000"); // dicomのときはそのまま利用される
					dicom.SliceLocation = dcm0.PixelSpacing.X*yy;
					dicom.SliceThickness = dcm0.PixelSpacing.X*v;

					// ピクセル
					short[] pd = new short[nx*sn];
					int pdIndex=0;
					for (int ss=0; ss<sn; ss++)
					{
						// 補間するスライス位置
						double d = ss/ns;
						// For example, with ns = 2.5 and ss = 3, d = 1.2, so the row lies between
						// slices 1 and 2; n1 = (int)(0.8*16+0.5) = 13 and n2 = 3.
						int dd = (int)d;
						short[] pd1 = dicoms[dd+startImage].PdShort;
						short[] pd2 = dicoms[dd+startImage+1].PdShort;

						// 平均の重み
						int n1 = (int)((dd+1-d)*16+0.5);
						int n2 = 16-n1;
						for (int xx=0; xx<nx; xx++)
						{
							// 平均
							int start = xStart+xx + (yStart+yy)*dcm0.Columns;
							// Coronal averaging walks down v rows, stepping by the image width.
							int inc = dcm0.Columns;
							int ave1=0, ave2=0;
							for (int i=0; i<v; i++)
							{
								ave1 += pd1[start];
								ave2 += pd2[start];
								start += inc;
							}

							// Sums of v pixels are weighted in sixteenths, so dividing by v*16
							// restores the pixel scale.
							pd[pdIndex++] = (short)((ave1*n1+ave2*n2)/(v*16));
						}
					}
					dicom.PdShort = pd;

					// 完了
					list.Add(dicom);
				}
			}
			else
			{
				// 矢状断
				progressBar1.Value = 0;
				progressBar1.Maximum = nx-v+1;
				for (int xx=0; xx<nx-v+1; xx+=v)
				{
					this.progressBar1.Value = xx;
					this.progressBar1.Refresh();

					Dicom dicom = getTemplateDicom(dcm0);
					dicom.Columns = ny;
					dicom.Rows = sn;
					dicom.SeriesID = 1002;
					dicom.ImageID = list.Count+1;
					dicom.FileName = "Recon" + dicom.ImageID.ToString("0000"); // dicomのときはそのまま利用される
					dicom.SliceLocation = dcm0.PixelSpacing.X*xx;
					dicom.SliceThickness = dcm0.PixelSpacing.X*v;

					// ピクセル
					short[] pd = new short[ny*sn];
					int pdIndex=0;
					for (int ss=0; ss<sn; ss++)
					{
						// 補間するスライス位置
						double d = ss/ns;
						int dd = (int)d;
						short[] pd1 = dicoms[dd+startImage].PdShort;
						short[] pd2 = dicoms[dd+startImage+1].PdShort;

						// 平均の重み
						int n1 = (int)((dd+1-d)*16+0.5);
						int n2 = 16-n1;
						for (int yy=0; yy<ny; yy++)
						{
							// 平均
							int start = xStart+xx + (yStart+yy)*dcm0.Columns;
							// Sagittal averaging walks across v adjacent columns of the same row.
							int inc = 1;
							int ave1=0, ave2=0;
							for (int i=0; i<v; i++)
							{
								ave1 += pd1[start];
								ave2 += pd2[start];
								start += inc;
							}

							pd[pdIndex++] = (short)((ave1*n1+ave2*n2)/(v*16));
						}
					}
					dicom.PdShort = pd;

					// 完了
					list.Add(dicom);
				}
			}

			// 配列にして返す
			return list.ToArray();
		}

		private Dicom getTemplateDicom(Dicom original)
		{
			Dicom dcm = new Dicom();
			dcm.PhotometricInterpretation = original.PhotometricInterpretation;
			dcm.RescaleIntercept = original.RescaleIntercept;
			dcm.PatientName = original.PatientName;
			dcm.PatientID = original.PatientID;
			dcm.Age = original.Age;
			dcm.Gender = original.Gender;
			dcm.WC = original.WC;
			dcm.WW = original.WW;
			// Both spacing axes use X, because output rows are resampled to that pixel size.
			dcm.PixelSpacing = new VELLENEX.PointD3D(original.PixelSpacing.X, original.PixelSpacing.X, 0);
			dcm.Modality = original.Modality;
			dcm.ModelName = original.ModelName;
			dcm.Institute = original.Institute;
			dcm.StudyDate = original.StudyDate;
			dcm.AcquisitionTime = original.AcquisitionTime;
			dcm.CE = original.CE;
			dcm.StudyDescription = "Reconstructed";
			dcm.SeriesDescription = original.SeriesDescription; // 14/11/13
			dcm.Manufacturer = original.Manufacturer;
			return dcm;
		}

		// Series, Imageからindexを求める
		private int getIndexFromSeriesAndImage(int se, int im)
		{
			// Linear search that returns the first match, or -1.
			for (int i=0; i<dicoms.Length; i++)
			{
				if (dicoms[i].SeriesID == se && dicoms[i].ImageID == im)
				{
					return i;
				}
			}
			return -1;
		}

		private void numThickness_ValueChanged(object sender, System.EventArgs e)
		{
			// Shows thickness in millimetres using the first image's spacing; for example, 3
			// pixels at 0.7 mm give "(2.10mm)".
			this.labelThickness.Text = string.Format("({0:0.00}mm)", (int)this.numThickness.Value*dicoms[0].PixelSpacing.X);
		}

		private void buttonSelectAllImagesInTheSeries_Click(object sender, System.EventArgs e)
		{
			selectAllImagesInTheSeries();
		}

		// 現在のシリーズのすべてを選択する（指定された厚みはそのまま）
		// 2008.05.01
		private void selectAllImagesInTheSeries()
		{
			int seriesID = dicoms[presentNo].SeriesID;
			int startIndex = -1;
			int endIndex = -1;
			for (int i=0; i<dicoms.Length; i++)
			{
				if (dicoms[i].SeriesID == seriesID)
				{
					startIndex = i;
					break;
				}
			}
			// Assumes the series is contiguous; the range ends just before the first later image
			// of another series, or at the last image.
			for (int i=startIndex+1; i<dicoms.Length; i++)
			{
				if (dicoms[i].SeriesID != seriesID)
				{
					endIndex = i-1;
					break;
				}
			}
			if (endIndex == -1) endIndex = dicoms.Length-1;

			this.numStartSe.Value = dicoms[startIndex].SeriesID;
			this.numStartIm.Value = dicoms[startIndex].ImageID;
			this.numEndSe.Value = dicoms[endIndex].SeriesID;
			this.numEndIm.Value = dicoms[endIndex].ImageID;
		}
	}
}
