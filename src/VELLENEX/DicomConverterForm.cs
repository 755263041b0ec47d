/*
 * Reads a folder of DICOM files, keeps one series, sorts it by image number and lists each file
 * with its image number and position, then builds a Volume from the listed files for viewing or
 * saving in one of several formats. The list view is the shared state between handlers:
 * brRead_Click fills it, and every later handler rereads the files from the paths in its first
 * column in list order, so a read must come first. test1 checks the stack and estimates slice
 * direction, and BuildVolume stacks slope-scaled pixel data into a Volume. Other handlers run
 * fixed pipelines for a 148-slice by 27-frame FMZ study, ECAT-style output and a 21-frame test
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using VELLENEXDicom;

namespace VELLENEX{
	public partial class DicomConverterForm : Form{
		public DicomConverterForm(){
			InitializeComponent();
		}
		/// <summary>
		/// Only sets the path here; the Load handler then clicks the read button, so the folder is
		/// read as soon as the form appears.
		/// </summary>
		public DicomConverterForm(string path){
			InitializeComponent();
			
			tbPath.Text = path;
		}
		/// <summary>
		/// Every file in the folder is tried as DICOM; a file that fails to parse is reported and
		/// skipped, so the list may hold fewer entries than the folder.
		/// </summary>
		private void brRead_Click(object sender, EventArgs e){
			if (tbPath.Text == "") return;
			
			List<Dicom> dcms = new List<Dicom>();
			Dictionary<int, string> seriesIdPairs = new Dictionary<int, string>();
			DirectoryInfo di = new DirectoryInfo(tbPath.Text);
			// The save dialog starts in the folder's parent, or in the folder itself when it has
			// no parent.
			saveFileDialog1.InitialDirectory = (di.Parent ?? di).FullName;
			
			int i = 0;
			foreach(FileInfo fi in di.GetFiles()){
				try{
					
					Dicom dcm = new Dicom(fi.FullName);					dcms.Add(dcm);
					// Each series ID keeps the description of the first file seen with it.
					if (!seriesIdPairs.Keys.Contains(dcm.SeriesID)){
						seriesIdPairs.Add(dcm.SeriesID, dcm.SeriesDescription);
					}
				} catch (Exception ex){
					MainForm.Report("Error in " + fi.FullName + "\r\n" + ex.Message);
				}
				if (++i % 100 == 0) MainForm.Report(String.Format("Reading DICOM files {0}/{1}", i, di.GetFiles().Count()));
			}
			
			// The user picks a series only when more than one was found; cancelling leaves the
			// list unchanged, and an ID that is not among the found ones filters nothing, keeping
			// every series.
			if (seriesIdPairs.Keys.Count > 1){
				String stringOfSeriesId = "";
				foreach(KeyValuePair<int, string> kv in seriesIdPairs){
					stringOfSeriesId += kv.Key + ":" + kv.Value + "\r\n";
				}
				stringOfSeriesId = stringOfSeriesId.Trim(',');
				
				int? seriesIdInput = InputBox.InputInt("Select a series:\r\n" + stringOfSeriesId, 0, 0, 100000);
				if (seriesIdInput == null) return;
				
				if (seriesIdPairs.Keys.Contains(seriesIdInput.Value)){
					dcms.RemoveAll(dcm => dcm.SeriesID != seriesIdInput.Value);
				}
			}
			
			MainForm.Report("Read all DICOM files. Now sorting.");
			// Ascending image number; this becomes the slice order, because openSub and the other
			// handlers read files in list order.
			dcms.Sort((d1, d2) => d1.ImageID - d2.ImageID);
			MainForm.Report("Finished sorting.");
			
			showDicomList(dcms);
		}
		/// <summary>
		/// Enter triggers this button because it is the form's AcceptButton; the form closes once
		/// the viewer is shown.
		/// </summary>
		private void btOpen_Click(object sender, EventArgs e){
			if (listView1.Items.Count == 0) return;
			Volume v = openSub();
			
			ViewForm f = new ViewForm(new Volume[]{v});
			f.Show();
			this.Close();
		}
		
		private void btProcess_Click(object sender, EventArgs e){
			if (listView1.Items.Count == 0) return;
			saveFileDialog1.FileName = "notitle";
			if (saveFileDialog1.ShowDialog() == DialogResult.Cancel) return;
			
			Volume v = openSub();
			if (rbSaveAsDefault.Checked){
				v.SaveAsPRAformat(saveFileDialog1.FileName);
			} else if (rbSaveAsDrview.Checked){
				v.SaveAsDrView(saveFileDialog1.FileName);
			} else {
				v.SaveAsAnalyze(saveFileDialog1.FileName);
			}
		}
		/// <summary>
		/// If test1 gives anything but 1 or 2 (sagittal, or -1 for a failed check), the user is
		/// asked; cancelling that prompt falls back to coronal.
		/// </summary>
		private Volume openSub(){
			List<Dicom> dcms = new List<Dicom>();
			foreach(ListViewItem item in listView1.Items){
				string filepath = item.SubItems[0].Text;
				Dicom d = new Dicom(filepath);
				dcms.Add(d);
			}
			tbMes.Clear();
			int dir = test1(dcms);
			
			if (dir!=1 && dir!=2){
				int? input = InputBox.InputInt("Unknown direction. 1:coronal  2:axial", 2, 1, 2);
				if (input == null){
					dir = 1;
				}else{
					dir = input.Value;
				}
			}
			
			Volume v = BuildVolume(dcms, dir);
			v.Fullpath = dcms[0].FileName + "volume";
			
			return v;
		}

		/// <summary>
		/// Parses the text after the last dot of the file name as an integer, so "img.0042" gives
		/// 42; a non-numeric ending throws FormatException.
		/// </summary>
		int filenum(Dicom d){
			string[] ss = d.FileName.Split('.');
			string fn = ss[ss.Length-1];
			
			return int.Parse(fn);
		}

		private void btClear_Click(object sender, EventArgs e){
			listView1.Items.Clear();
		}

		void showDicomList(List<Dicom> dcms){
			listView1.Items.Clear();
			foreach(Dicom d in dcms){
				ListViewItem lvi = new ListViewItem(new String[]{d.FileName, d.ImageID.ToString(), d.ImagePosition.X.ToString(),
				                                 d.ImagePosition.Y.ToString(), d.ImagePosition.Z.ToString()});
				listView1.Items.Add(lvi);
			}
		}
		
		int test1(List<Dicom> dcms){
			// Every slice must share the study UID and series ID of the first; one stray file
			// makes the whole stack fail with -1. A single file has no interslice vector, so it
			// gives -1 too, and openSub then asks for the direction.
			if(dcms.Any(d => d.StudyInstanceUID !=  dcms[0].StudyInstanceUID || d.SeriesID != dcms[0].SeriesID)){
				writeLine("Various studies or serieses are contained. Not suitable for volume construction.");
				return -1;
			} else {
				writeLine("'Unique study unique series' test: OK");
			}
			
			
			if (dcms.Count < 2) return -1;
			//test inter-slice distance
			PointD3D t = dcms[1].ImagePosition - dcms[0].ImagePosition;
			for (int ii=2;ii<dcms.Count;ii++){
				PointD3D tmp2 = dcms[ii].ImagePosition - dcms[ii-1].ImagePosition;
				if ((tmp2 - t).LengthSquare() > 0.1 * 0.1){
					writeLine("dif " + (tmp2 - t));
					writeLine("Different interslice vectors are contained.");
					return -1;
				}
			}
			writeLine("'Unique interslice vector' test: OK");
			
			//test direction vectors
			double cos = Math.Cos(1.5690509975429023);
			// For each slice, the row and column directions are compared with each other and with
			// t; any cosine above the threshold fails the stack.
			for (int jj=0;jj<dcms.Count;jj++){
				Dicom dd = dcms[jj];
				double cosX = PointD3D.Cos(dd.PatientDirectionX, dd.PatientDirectionY);
				double cosX1 = PointD3D.Cos(dd.PatientDirectionX, t);
				double cosY1 = PointD3D.Cos(dd.PatientDirectionY, t);
				
				writeLine(String.Format("{0:0.00000} {1:0.00000} {2:0.00000}", cosX, cosX1, cosY1));
				
				if (cosX > cos || cosX1 > cos || cosY1 > cos){
					writeLine("Non-normal angle vectors are contained.");
					return -1;
				}
			}
			writeLine("'All normal angle' test: OK");
			
			
			//determine the direction of dcms
			writeLine(String.Format("Interslice vector:\r\n{0:0.00000} {1:0.00000} {2:0.00000}", t.X, t.Y, t.Z));
			// The result is mapped 0 sagittal, 1 coronal, 2 axial; openSub only builds directly
			// for 1 or 2.
			int large = t.Largest();
			string dir = "none";
			if (large==0) dir = "sagittal";
			if (large==1) dir = "coronal";
			if (large==2) dir = "axial";
			
			writeLine("Estimated direction of the slices: " + dir);
			
			return large;
		}
		/// <summary>
		/// An empty list yields a 1x1x1 placeholder. Values are raw pixels times the rescale slope;
		/// the intercept is not added, which is why differing intercepts are rejected. Voxels are
		/// written with one running index j, X fastest, then Y, then Z.
		/// </summary>
		public static Volume BuildVolume(List<Dicom> dcms, int dir)
		{
			if(dcms.Count == 0) return new Volume(1,1,1,1,1,1,1);
			Volume ret;
			Dicom dcm0 = dcms[0];
			int j = 0;
			
			float max = float.MinValue; 
			foreach(Dicom dcm in dcms){
				if (max < dcm.RescaleSlope){
					max = (float)dcm.RescaleSlope;
				}
			}
			
			// check rescale intercept (not supported)
			if (dcms.Any(dcm => dcm.RescaleIntercept != dcms[0].RescaleIntercept)){
				throw new DicomFileConvertingException("Not uniform rescale intercept");
			}
			
			switch(dir){
				case 1:	//coronal
					// Coronal layout: X is columns, Y is slice count, Z is image rows, with slices
					// reversed along Y. With 256 columns, 128 rows and 50 files the volume is
					// 256x50x128, and voxel (k1, j1, i1) takes row i1, column k1 of file 49-j1.
					ret = new Volume(dcm0.Columns, dcms.Count, dcm0.Rows , 1,1,1,1);
					for (int i1 = 0; i1 < ret.Nz; i1++){
						for (int j1 = 0; j1 < ret.Ny; j1++){
							for (int k1 = 0; k1 < ret.Nx; k1++){
								Dicom d = dcms[ret.Ny-j1-1];
								//把CT的HU值以數值型保存
								ret.SetFloatValue(j, d.PdShort[i1* ret.Nx + k1]* (float)d.RescaleSlope);
								j++;
							}
						}
					}
					ret.Px = (float)dcm0.PixelSpacing.X;
					if (dcms.Count > 1){
						// Slice spacing is the distance between the first two positions: positions
						// 3 apart in Z give 3.
						ret.Py = (float)Math.Sqrt( (dcms[1].ImagePosition - dcms[0].ImagePosition).LengthSquare() );
					}else{
						ret.Py = 1;
					}
					ret.Pz = (float)dcm0.PixelSpacing.Y;
					break;
				case 2:	//axial
					ret = new Volume(dcm0.Columns , dcm0.Rows, dcms.Count, 1,1,1,1);
					for (int i1 = 0; i1 < ret.Nz; i1++){
						Dicom d = dcms[i1];
						float rescaleslope = (float)d.RescaleSlope;
						// A zero slope is taken as 1 in the axial layout.
						if (rescaleslope == 0) rescaleslope = 1;
						
						for (int j1 = 0; j1 < ret.Ny; j1++){
							for (int k1 = 0; k1 < ret.Nx; k1++){
								//把CT的HU值以數值型保存
								ret.SetFloatValue(j, (d.PdShort[j1* ret.Nx + k1]* rescaleslope));
								j++;
							}
						}
					}
					ret.Px = (float)dcm0.PixelSpacing.X;
					ret.Py = (float)dcm0.PixelSpacing.Y;
					if (dcms.Count > 1){
						ret.Pz = (float)Math.Sqrt( (dcms[1].ImagePosition - dcms[0].ImagePosition).LengthSquare() );
					}else{
						ret.Pz = 1;
					}
					break;
				default:
					throw new DicomFileConvertingException("Unknown Axis");
			}
			
			ret.Tracer = dcm0.Radiopharmaceutical;
			ret.Scanner = dcm0.ModelName + " (" + dcm0.Manufacturer + ")";
			ret.PatientName = dcm0.PatientName;
			ret.PatientID = dcm0.PatientID;
			ret.BodyWeight = dcm0.BodyWeight;
			ret.IsotopeHalflife = dcm0.IsotopeHalflife;
			ret.DecayCorrection = dcm0.DecayCorrection;
			ret.Dosage = dcm0.Dosage;
			ret.StudyDescription = dcm0.StudyDescription;
			// If the study description is empty, the series description is used instead, and ""
			// when the file has neither, so the "MET" check below also sees the series description.
			if (dcm0.StudyDescription == null || dcm0.StudyDescription == ""){
				ret.StudyDescription = dcm0.SeriesDescription ?? "";
			}
			// Dose and scan start times are set only when both injection and acquisition times are
			// present.
			if(dcm0.InjectionTime != null && dcm0.AcquisitionTime != null){
				ret.DoseStartTime = ValvivioLib.GetOldStyleDatetime(dcm0.StudyDate, dcm0.InjectionTime);
				ret.ScanStartTime = ValvivioLib.GetOldStyleDatetime(dcm0.StudyDate, dcm0.AcquisitionTime);
			}
			
			// Case-sensitive match; it overrides the tracer taken from the file.
			if(ret.StudyDescription.Contains("MET")){
				ret.Tracer = "C-11 Methionine";
			}
			
			ret.Unit = dcm0.Unit;
			
			return ret;
		}
		
		static Comparison<Dicom> fs;
		/// <summary>
		/// Orders by position X, then Y, then Z; equal positions compare as 0.
		/// </summary>
		private int dicomSorter1(Dicom d1, Dicom d2){
			if (d1.ImagePosition.X > d2.ImagePosition.X) return 1;
			if (d1.ImagePosition.X < d2.ImagePosition.X) return -1;
			
			if (d1.ImagePosition.Y > d2.ImagePosition.Y) return 1;
			if (d1.ImagePosition.Y < d2.ImagePosition.Y) return -1;
			
			if (d1.ImagePosition.Z > d2.ImagePosition.Z) return 1;
			if (d1.ImagePosition.Z < d2.ImagePosition.Z) return -1;
			
			return 0;
		}

		private void writeLine(string s){
			tbMes.AppendText(s + "\r\n");
		}
		
		/// <summary>
		/// Only the first dropped path is used, and reading starts at once.
		/// </summary>
		private void DicomConverterForm_DragDrop(object sender, DragEventArgs e){
			Activate();
			string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
			this.tbPath.Text = paths[0];
			this.btRead.PerformClick();
		}
		
		private void DicomConverterForm_DragEnter(object sender, DragEventArgs e){
			e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.All : DragDropEffects.None;
		}
		
		/// <summary>
		/// Type 1 writes Dr.View, 2 Analyze, anything else the default format.
		/// </summary>
		void save(Volume v, string filename, int type){
			if (type == 1){
				v.SaveAsDrView(filename);
			}else if(type == 2){
				v.SaveAsAnalyze(filename);
			}else{
				v.SaveAsPRAformat(filename);
			}
		}
		
		void btProcessFmz_Click(object sender, EventArgs e){
			MainForm.Report("Started 'DICOM to Dr.View for FMZ' process.");
			
			//入力
			saveFileDialog1.FileName = "fmz_dyn";
			DialogResult dr = saveFileDialog1.ShowDialog();
			if (dr == DialogResult.Cancel) return;

			// Needs exactly 3996 listed files, taken as 27 frames of 148 consecutive slices in
			// list order.
			if (listView1.Items.Count != 148*27){
				System.Windows.Forms.MessageBox.Show("The Number of dicom files are not 148*27. Process aborted.");
				return;
			}
			int frames;
			int offset;
			Volume volume;
			if (this.rbAllTheFrames.Checked){
				frames = 27;
				offset = 0;
				volume = new Volume(128, 128, 63, frames, 1, 1, 1);
			} else {
				frames = 1;
				// Single-frame mode reads the block at zero-based frame index 17, files 2516 to
				// 2663.
				offset = 17;
				volume = new Volume(128, 128, 63, frames, 1, 1, 1);
			}
			Dicom dicom = new Dicom();
			Volume volume1 = new Volume(1, 1, 1, 1, 1, 1, 1);
			for (int frm=0;frm<volume.Nf;frm++){
				MainForm.Report(String.Format("Processing Frame#{0}/{1}...", frm, volume.Nf));
				// Reporting is switched off while a frame is built and switched back on
				// afterwards.
				MainForm.WriteLineEnabled = false;
				volume1 = new Volume(256, 256, 148, 1, 1, 1, 1);
				
				int jj = 0;
				for (int k=0;k<volume1.Nz;k++){
					dicom = new Dicom(listView1.Items[(frm+offset)*148 + k].SubItems[0].Text);
					int ii=0;
					for (int j=0;j<volume1.Ny;j++){
						for (int i=0;i<volume1.Nx;i++){
							volume1.SetFloatValue(jj++, (float)dicom.RescaleSlope * dicom.PdShort[ii++]);
						}
					}
				}
				// Pixel spacing comes from the last file of the frame; slice spacing is fixed at
				// 1.5.
				volume1.Px = (float)(dicom.PixelSpacing.X);
				volume1.Py = (float)(dicom.PixelSpacing.Y);
				volume1.Pz = (float)1.5;
				
				volume1 = volume1.Reslice2(0, 1.716).Reslice2(1, 1.716).Reslice2(2, 2.425);
				// Int32.Parse throws if the head-side trim box does not hold an integer.
				volume1 = volume1.Trim(128).TrimZ2(volume1.Nz-Int32.Parse(tbTrimHeadside.Text)).TrimZ(64);
				for (int k=0;k<volume1.Nz;k++){
					for (int j=0;j<volume1.Ny;j++){
						for (int i=0;i<volume1.Nx;i++){
							volume.SetFloatValue(frm, i, j, k, volume1.GetFloatValue(i, j, k, 0));	
						}
					}
				}
				
				MainForm.WriteLineEnabled = true;
			}
			MainForm.Report("Final process...");
			MainForm.WriteLineEnabled = false;
			// Output spacing is taken from the last frame's resampled volume.
			volume.Px = volume1.Px;
			volume.Py = volume1.Py;
			volume.Pz = volume1.Pz;
			this.save(volume, saveFileDialog1.FileName, 1);
			MainForm.WriteLineEnabled = true;
			
			MainForm.Report("Finished 'DICOM to Dr.View for FMZ' process.");
		}
		
		/// <summary>
		/// The test1 result is only shown in the message box; the volume is always built as axial,
		/// given a slice spacing of 3, reversed in Z and clamped so negative values become 0.
		/// </summary>
		void btForNavi_Click(object sender, EventArgs e){
			short max = 0;
			List<Dicom> dcms = new List<Dicom>();
			foreach(ListViewItem item in listView1.Items){
				string filepath = item.SubItems[0].Text;
				Dicom d = new Dicom(filepath);
				dcms.Add(d);
				if (max < d.PdShort.Max()) max = d.PdShort.Max();
			}
			tbMes.Clear();
			this.test1(dcms);
			Volume v = BuildVolume(dcms, 2);
			v.Pz = 3;
			v = v.ReverseZ();
			for (int i=0;i<v.Length;i++){
				float tmp = v.GetFloatValue(i);
				if (tmp < 0) tmp = 0;
				v.SetFloatValue(i, tmp);
			}
			saveFileDialog1.FileName = "ecat-style_voldata";
			if (saveFileDialog1.ShowDialog() == DialogResult.OK){
				// Yes writes with SaveAsEcat7, No with SaveAsEcat7old.
				if(MessageBox.Show("2010/7/31 SaveAsEcat7 method renewed. If you'd like to use the old version, click NO.",
				                   "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes){
					v.SaveAsEcat7(saveFileDialog1.FileName);
				} else {
					v.SaveAsEcat7old(saveFileDialog1.FileName);
				}
			}
		}
		
		/// <summary>
		/// Same pipeline as btForNavi_Click, but X and Y are passed through Reslice with 0.65625
		/// before the Z reversal, and only SaveAsEcat7 is used.
		/// </summary>
		void btForNavi2_Click(object sender, EventArgs e){
			short max = 0, min = 32767;
			List<Dicom> dcms = new List<Dicom>();
			foreach(ListViewItem item in listView1.Items){
				string filepath = item.SubItems[0].Text;
				Dicom d = new Dicom(filepath);
				dcms.Add(d);
				if (max < d.PdShort.Max()) max = d.PdShort.Max();
				if (min > d.PdShort.Min()) min = d.PdShort.Min();
			}
			tbMes.Clear();
			this.test1(dcms);
			Volume v = BuildVolume(dcms, 2);
			v.Pz = 3;
			v = v.Reslice(0, 0.65625).Reslice(1, 0.65625);
			v = v.ReverseZ();
			for (int i=0;i<v.Length;i++){
				float tmp = v.GetFloatValue(i);
				if (tmp < 0) tmp = 0;
				v.SetFloatValue(i, tmp);
			}
			saveFileDialog1.FileName = "ecat-style_voldata";
			if (saveFileDialog1.ShowDialog() == DialogResult.OK){
				v.SaveAsEcat7(saveFileDialog1.FileName);
			}
		}
		
		void btCancel_Click(object sender, EventArgs e){
			Close();
		}

		/// <summary>
		/// With an empty path the read handler returns at once, so the form opens with an empty
		/// list.
		/// </summary>
		void DicomConverterForm_Load(object sender, EventArgs e){
			btRead.PerformClick();
		}

		void btTestC11F18_Click(object sender, EventArgs e){
			if (listView1.Items.Count == 0) return;
			saveFileDialog1.FileName = "notitle";
			if (saveFileDialog1.ShowDialog() == DialogResult.Cancel) return;

			Volume v = openSub();
			// The built volume's dimensions are overwritten with 21 frames of 256x256x1, matching
			// the 21 entries in each timing array.
			v.Nf = 21;
			v.Nz = 1;
			v.Nx = v.Ny = 256;
			// Each start is the previous start plus the previous duration: 0+40000=40000,
			// 220000+20000=240000, 1200000+300000=1500000.
			double[] starttimes = new double[]{0, 40000, 60000, 80000, 100000, 120000, 140000, 160000, 180000, 200000, 220000, 
				240000, 300000, 360000, 420000, 480000, 660000, 840000, 1020000, 1200000, 1500000};
			double[] durations = new double[]{40000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 
				20000, 20000, 20000, 60000, 60000, 60000, 60000, 180000, 180000, 180000, 180000, 300000, 300000};
			v.FrameStartTime = starttimes;
			v.FrameDuration = durations;
			if (rbSaveAsDefault.Checked){
				v.SaveAsPRAformat(saveFileDialog1.FileName);
			} else if (rbSaveAsDrview.Checked){
				v.SaveAsDrView(saveFileDialog1.FileName);
			} else {
				v.SaveAsAnalyze(saveFileDialog1.FileName);
			}
		}

		void btTableToClipboard_Click(object sender, EventArgs e){
			// Copies the listed table, with file name, image number and position, to the
			// clipboard.
			ValvivioLib.ListviewToClipboard(this.listView1);
		}
	}
}
