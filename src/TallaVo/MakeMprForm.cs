/*
 * A dialog that builds coronal and/or sagittal reconstructions from a stack of axial Dicom slices
 * inside a crop rectangle. The constructor stores the slices, the rectangle and the current slice
 * index, then fills the range boxes with the current series. The Go button runs makeMpr for each
 * checked direction and stores the results in CoronalDicoms and SagittalDicoms, which the caller
 * reads after the form closes. makeMpr blends two neighbouring slices per output row and averages
 * a band of thickness pixels per output image.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace TallaVo
{
	public partial class MakeMprForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonGo;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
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

		/// <summary>
		/// Results read by the caller; they stay null for a direction that was not built or whose
		/// range was rejected.
		/// </summary>
		public Dicom[] CoronalDicoms = null;
		public Dicom[] SagittalDicoms = null;

		private Dicom[] dicoms;
		/// <summary>
		/// Crop rectangle in source pixels: xStart/yStart is its corner and nx/ny its size.
		/// </summary>
		private int nx, ny, xStart, yStart;
		private int presentNo;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button buttonSelectAllImagesInTheSeries;

		public MakeMprForm(int _xStart, int _yStart, int _nx, int _ny, Dicom[] _dicoms, int _presentNo)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			dicoms = _dicoms;
			nx = _nx;
			ny = _ny;
			xStart = _xStart;
			yStart = _yStart;
			presentNo = _presentNo;
			// dicoms and presentNo must be set before this call and before the next line, because
			// both the range fill and the thickness label read dicoms.
			selectAllImagesInTheSeries();

			numThickness.Value = 3;
		}


		protected override void Dispose( bool disposing )
		{
			// Drops the references to the image arrays so their pixel data can be collected even
			// if the form object lives on.
			dicoms = null;
			CoronalDicoms = null;
			SagittalDicoms = null;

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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MakeMprForm));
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
			this.buttonGo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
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
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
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
			this.groupBoxDirection.Controls.Add(this.checkBoxCoronal);
			this.groupBoxDirection.Controls.Add(this.checkBoxSagittal);
			this.groupBoxDirection.Location = new System.Drawing.Point(16, 12);
			this.groupBoxDirection.Name = "groupBoxDirection";
			this.groupBoxDirection.Size = new System.Drawing.Size(136, 76);
			this.groupBoxDirection.TabIndex = 2;
			this.groupBoxDirection.TabStop = false;
			this.groupBoxDirection.Text = "断面方向";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.numStartSe);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.numStartIm);
			this.groupBox1.Controls.Add(this.numEndIm);
			this.groupBox1.Controls.Add(this.numEndSe);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.buttonSelectAllImagesInTheSeries);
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
			this.buttonSelectAllImagesInTheSeries.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonSelectAllImagesInTheSeries.Location = new System.Drawing.Point(20, 24);
			this.buttonSelectAllImagesInTheSeries.Name = "buttonSelectAllImagesInTheSeries";
			this.buttonSelectAllImagesInTheSeries.Size = new System.Drawing.Size(244, 28);
			this.buttonSelectAllImagesInTheSeries.TabIndex = 0;
			this.buttonSelectAllImagesInTheSeries.Text = "現在のSeriesに属するすべてのImageを選択";
			this.buttonSelectAllImagesInTheSeries.Click += new System.EventHandler(this.buttonSelectAllImagesInTheSeries_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.numThickness);
			this.groupBox2.Controls.Add(this.labelThickness);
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
			// MakeMprForm
			// 
			this.AcceptButton = this.buttonGo;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(328, 340);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBoxDirection);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonGo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MakeMprForm";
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
			Cursor = Cursors.WaitCursor;

			if (checkBoxCoronal.Checked)
			{
				CoronalDicoms = makeMpr(0);
			}

			if (checkBoxSagittal.Checked)
			{
				SagittalDicoms = makeMpr(1);
			}

			Cursor = Cursors.Default;

			// Leaves the dialog open when nothing was produced, for example after a range error or
			// with neither box checked, so the user can correct the input.
			if (CoronalDicoms == null && SagittalDicoms == null)
			{
				return;
			}

			Close();
		}

		[DllImport( "kernel32.dll" )]
		private static extern short QueryPerformanceCounter(ref long x);
		[DllImport( "kernel32.dll" )]
		private static extern short QueryPerformanceFrequency(ref long x);

		private Dicom[] makeMpr(int direction)
		{
			int startDicom = getIndexFromSeriesAndImage((int)numStartSe.Value, (int)numStartIm.Value);
			int endDicom = getIndexFromSeriesAndImage((int)numEndSe.Value, (int)numEndIm.Value);

			if (startDicom == -1 || endDicom <= startDicom)
			{
				MessageBox.Show("範囲の指定が不正です。修正してください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}

			Dicom firstDicom = dicoms[startDicom];
			// The spacing between the first two slices of the range is used for the whole range;
			// ImagePosition Z is the fallback when SliceLocation does not differ.
			float rawSliceThickness = Math.Abs(dicoms[startDicom].SliceLocation - dicoms[startDicom+1].SliceLocation);
			if (rawSliceThickness == 0)
			{
				rawSliceThickness = Math.Abs(dicoms[startDicom].ImagePosition.Z - dicoms[startDicom+1].ImagePosition.Z);
			}
			float pixelSpacing = firstDicom.PixelSpacing.X;
			// Output rows per source slice, e.g. 2.5 mm spacing over 0.5 mm pixels gives scale 5,
			// so slices 10 to 30 give ys 50, ye 150 and 100 output rows.
			float scale = rawSliceThickness / pixelSpacing;
			int ys = (int)(startDicom * scale);
			int ye = (int)(endDicom * scale);
			// This local ny is the output row count and hides the field this.ny, the crop height,
			// which the loop bounds and sagittal widths use through this.ny.
			int ny = ye - ys;
			ArrayList fnl = new ArrayList();
			int thic = (int)numThickness.Value;

			if (direction == 0)
			{
				progressBar1.Value = 0;
				progressBar1.Maximum = this.ny - thic + 1;

				// Each pass takes a band of thic crop rows starting at row z and turns it into one
				// image.
				for (int z=0; z<this.ny-thic+1; z+=thic)
				{
					progressBar1.Value = z;
					progressBar1.Refresh();

					Dicom temp = getTemplateDicom(firstDicom);

					temp.Columns = nx;
					temp.Rows = ny;
					temp.SeriesID = 1001;
					temp.ImageID = fnl.Count + 1;
					temp.FileName = string.Format("Recon{0:0000}", temp.ImageID);
					temp.SliceLocation = firstDicom.PixelSpacing.X * z;
					temp.SliceThickness = firstDicom.PixelSpacing.X * thic;
					short[] pd = new short[nx * ny];
					int c=0;

					for(int y=0; y<ny; y++)
					{
						float tmp1 = y / scale;
						int tmp1f = (int)tmp1;
						short[] buf1 = dicoms[tmp1f + startDicom].PdShort;
						short[] buf2 = dicoms[tmp1f + startDicom + 1].PdShort;
						// Fixed-point weights in sixteenths: y = 7 with scale 5 gives tmp1 = 1.4,
						// so tmp1k = (int)(0.6*16+0.5) = 10 for slice start+1 and tmp1j = 6 for
						// slice start+2.
						int tmp1k = (int)((tmp1f + 1 - tmp1) * 0x10 + 0.5);
						int tmp1j = 0x10 - tmp1k;

						for(int x=0; x<nx; x++)
						{
							int x1 = (xStart + x) + (yStart + z)  * firstDicom.Columns;
							// A stride of one image row, so the inner loop walks down through the
							// thic rows of the band.
							int d = firstDicom.Columns;
							int v = 0;
							int v2 = 0;

							for(int w=0; w<thic; w++)
							{
								v += buf1[x1];
								v2 += buf2[x1];
								x1 += d;
							}

							// Sums over the band, weights and divides, e.g. thic 3, v 300, v2 330:
							// (3000+1980)/3/16 = 103 after integer truncation.
							pd[c++] = (short)((v * tmp1k + v2 * tmp1j) / thic / 0x10);
						}
					}

					temp.PdShort = pd;
					fnl.Add(temp);
				}
			}
			else
			{
				progressBar1.Value = 0;
				progressBar1.Maximum = nx - thic + 1;

				// Here each band is thic crop columns starting at column z, and every output row
				// spans the crop height.
				for (int z=0; z<nx-thic+1; z+=thic)
				{
					progressBar1.Value = z;
					progressBar1.Refresh();

					Dicom temp = getTemplateDicom(firstDicom);

					temp.Columns = this.ny;
					temp.Rows = ny;
					temp.SeriesID = 1002;
					temp.ImageID = fnl.Count + 1;
					temp.FileName = string.Format("Recon{0:0000}", temp.ImageID);
					temp.SliceLocation = firstDicom.PixelSpacing.X * z;
					temp.SliceThickness = firstDicom.PixelSpacing.X * thic;
					short[] pd = new short[this.ny * ny];
					int c=0;

					for(int y=0; y<ny; y++)
					{
						float tmp1 = y / scale;
						int tmp1f = (int)tmp1;
						short[] buf1 = dicoms[tmp1f + startDicom].PdShort;
						short[] buf2 = dicoms[tmp1f + startDicom + 1].PdShort;
						int tmp1k = (int)((tmp1f + 1 - tmp1) * 0x10 + 0.5);
						int tmp1j = 0x10 - tmp1k;

						for(int x=0; x<this.ny; x++)
						{
							int x1 = (xStart + z) + (yStart + x) * firstDicom.Columns;

							// A stride of one pixel, so the band is averaged across adjacent
							// columns.
							int d = 1;
							int v = 0;
							int v2 = 0;

							for(int w=0; w<thic; w++)
							{
								v += buf1[x1];
								v2 += buf2[x1];
								x1 += d;
							}

							pd[c++] = (short)((v * tmp1k + v2 * tmp1j) / thic / 0x10);
						}
					}

					temp.PdShort = pd;
					fnl.Add(temp);
				}
			}

			return (Dicom[])fnl.ToArray(typeof(Dicom));
		}

		private int getIndexFromSeriesAndImage(int se, int im)
		{
			// Linear search that returns the first slice matching both IDs, or -1.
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
			// Shows the band thickness in millimetres using the first slice's pixel spacing, e.g.
			// 3 pixels at 0.5 gives "(1.50mm)".
			labelThickness.Text = string.Format("({0:0.00}mm)", (int)numThickness.Value * dicoms[0].PixelSpacing.X);
		}

		private void buttonSelectAllImagesInTheSeries_Click(object sender, System.EventArgs e)
		{
			selectAllImagesInTheSeries();
		}

		private void selectAllImagesInTheSeries()
		{
			// Uses the first run of consecutive slices that share the current series: IDs
			// 1,1,2,2,2,3 with presentNo 3 give start 2 and end 4.
			int presentSerie = dicoms[presentNo].SeriesID;
			int start = -1;
			int end = -1;

			for(int i=0; i<dicoms.Length; i++)
			{
				if (dicoms[i].SeriesID == presentSerie)
				{
					start = i;
					break;
				}
			}
			for(int i=start+1; i<dicoms.Length; i++)
			{
				if (dicoms[i].SeriesID != presentSerie)
				{
					end = i - 1;
					break;
				}
			}
			// No other series follows, so the run extends to the last slice.
			if (end == -1)
			{
				end = dicoms.Length - 1;
			}

			numStartSe.Value	= dicoms[start].SeriesID;
			numStartIm.Value	= dicoms[start].ImageID;
			numEndSe.Value		= dicoms[end].SeriesID;
			numEndIm.Value		= dicoms[end].ImageID;
		}

	}
}
