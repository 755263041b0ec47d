/*
 * Turns a twelve-line text description of a steady-state study into four parametric volumes. The
 * text box holds, by position, a directory, the CO, O2 and CO2 volume file names and eight
 * numbers. Calc parses it, reads the three volumes from that directory and computes CBV, CBF, OEF
 * and CMRO2 voxel by voxel. It saves them as CBV.vol, CBF.vol, OEF.vol and CMRO2.vol in the same
 * directory, with the input text beside them. Dropping a directory fills the first four lines,
 * dropping a file loads its text, and the sample buttons fill in example input.
 */
using System;
using System.Windows.Forms;

namespace VELLENEX {
	public class CbfSteadyState : System.Windows.Forms.Form
    {
		private System.ComponentModel.IContainer components;
		private TextBox tbData;
		private Label label1;
		private Button btCalcKato;
		private Button btCalc;
		private Button btSample;
		private Button btSample2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		private void InitializeComponent() {
			this.tbData = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btCalcKato = new System.Windows.Forms.Button();
			this.btCalc = new System.Windows.Forms.Button();
			this.btSample = new System.Windows.Forms.Button();
			this.btSample2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// tbData
			// 
			this.tbData.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tbData.Location = new System.Drawing.Point(103, 12);
			this.tbData.Multiline = true;
			this.tbData.Name = "tbData";
			this.tbData.Size = new System.Drawing.Size(343, 229);
			this.tbData.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label1.Location = new System.Drawing.Point(8, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(89, 192);
			this.label1.TabIndex = 1;
			this.label1.Text = "Directory\r\nCO file\r\nO2 file\r\nCO2 file\r\nblood CO\r\nblood O2\r\nplasma O2\r\nblood CO2" +
				"\r\nplasma CO2\r\nHb\r\nSaO2\r\nCalibration";
			// 
			// btCalcKato
			// 
			this.btCalcKato.Location = new System.Drawing.Point(302, 283);
			this.btCalcKato.Name = "btCalcKato";
			this.btCalcKato.Size = new System.Drawing.Size(144, 46);
			this.btCalcKato.TabIndex = 2;
			this.btCalcKato.Text = "(Retired)\r\ncalc with Kato median";
			this.btCalcKato.UseVisualStyleBackColor = true;
			this.btCalcKato.Click += new System.EventHandler(this.btCalcKato_Click);
			// 
			// btCalc
			// 
			this.btCalc.Location = new System.Drawing.Point(12, 253);
			this.btCalc.Name = "btCalc";
			this.btCalc.Size = new System.Drawing.Size(127, 46);
			this.btCalc.TabIndex = 2;
			this.btCalc.Text = "Calc";
			this.btCalc.UseVisualStyleBackColor = true;
			this.btCalc.Click += new System.EventHandler(this.btCalc_Click);
			// 
			// btSample
			// 
			this.btSample.Location = new System.Drawing.Point(302, 254);
			this.btSample.Name = "btSample";
			this.btSample.Size = new System.Drawing.Size(144, 23);
			this.btSample.TabIndex = 3;
			this.btSample.Text = "Sample";
			this.btSample.UseVisualStyleBackColor = true;
			this.btSample.Click += new System.EventHandler(this.btSample_Click);
			// 
			// btSample2
			// 
			this.btSample2.Location = new System.Drawing.Point(12, 306);
			this.btSample2.Name = "btSample2";
			this.btSample2.Size = new System.Drawing.Size(127, 23);
			this.btSample2.TabIndex = 3;
			this.btSample2.Text = "Sample2";
			this.btSample2.UseVisualStyleBackColor = true;
			this.btSample2.Click += new System.EventHandler(this.btSample2_Click);
			// 
			// CbfSteadyState
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(466, 352);
			this.Controls.Add(this.btSample2);
			this.Controls.Add(this.btSample);
			this.Controls.Add(this.btCalc);
			this.Controls.Add(this.btCalcKato);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tbData);
			this.Name = "CbfSteadyState";
			this.Text = "CBF Steady-State";
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.CbfSteadyState_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.CbfSteadyState_DragEnter);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		public CbfSteadyState()
        {
			InitializeComponent();
		}

		/// <summary>
		/// Runs behind a Yes/No prompt: trims and median-filters each input, then fills a fixed
		/// 55x55x31 grid instead of following the input's shape. Its .vol names match Calc's, so
		/// running both in one directory overwrites the earlier files.
		/// </summary>
		private void btCalcKato_Click(object sender, EventArgs e) {
			if (MessageBox.Show("Input volume files require 128*128*63, so called BON CONV file.",
                         "Confirmation",
                         MessageBoxButtons.YesNo,
                         MessageBoxIcon.Question)
          == DialogResult.No)
	      { return;
	      }
			// Lines are joined on '$' before splitting, so a '$' inside a path splits that line
			// and shifts every later field. Fewer than twelve lines throws
			// IndexOutOfRangeException, and a non-number throws from double.Parse; neither is
			// caught here.
			string[] item = tbData.Text.Replace("\r\n", "$").Replace('\n', '$').Split('$'); // 手で打った行は Mono では "\n" で区切られる
			int ix = 0;
			string dir = item[ix++];
			string fnameC   = item[ix++];
			string fnameOO2 = item[ix++];
			string fnameOC2 = item[ix++];
			double bloodCO = double.Parse(item[ix++]), bloodO2 = double.Parse(item[ix++]), plasmaO2 = double.Parse(item[ix++]);
				double bloodCO2 = double.Parse(item[ix++]), plasmaCO2 = double.Parse(item[ix++]);
				double Hb = double.Parse(item[ix++]), SaO2 = double.Parse(item[ix++]), calib= double.Parse(item[ix++]);

			// read in data
			Volume C = new Volume(dir + @"\" + fnameC);
			Volume OC2V = new Volume(dir + @"\" + fnameOC2);
			Volume OO2V = new Volume(dir + @"\" + fnameOO2);
			C  = C.TrimZ2(62).MedianXYZ();
			OC2V = OC2V.TrimZ2(62).MedianXYZ();
			OO2V = OO2V.TrimZ2(62).MedianXYZ();

			// calculate CBV, CBF, OEF, CMRO2
			Volume CBV  = new Volume(55, 55, 31, 1, 1.0f, 1.0f, 1.0f); CBV.Px= CBV.Py = 3.432f; CBV.Pz = 4.85f;  CBV.Unit = "ml/100g";
			Volume CBF  = new Volume(CBV.Nx, CBV.Ny, CBV.Nz, 1, 1.0f, 1.0f, 1.0f); CBF.Px = CBF.Py = 3.432f; CBF.Pz = 4.85f;  CBF.Unit = "ml/100g/min";
			Volume OEF  = new Volume(CBV.Nx, CBV.Ny, CBV.Nz, 1, 1.0f, 1.0f, 1.0f); OEF.Px = OEF.Py = 3.432f; OEF.Pz = 4.85f; OEF.Unit = "unitless";
			Volume CMRO2= new Volume(CBV.Nx, CBV.Ny, CBV.Nz, 1, 1.0f, 1.0f, 1.0f); CMRO2.Unit = "ml/100g/min"; CMRO2.Px = CMRO2.Py = 3.432f; CMRO2.Pz = 4.85f;

			C.GetVAddress(128, 128, 30, 0);
			// Only x 3..57 and y 5..59 are read, 55 values each. The shift by ax=-3, ay=-5 maps
			// them onto 0..54, e.g. x=3,y=5 lands at 0,0 and x=57,y=59 at 54,54.
			for (int z=0; z < C.Nz; z++) { for (int y=5; y <= 59; y++) { for (int x=3; x <= 57; x++) {
				double CCi	 = C.GetFloatValue(x, y, z, 0);
				double OC2Ci = OC2V.GetFloatValue(x, y, z, 0);
				double OO2Ci = OO2V.GetFloatValue(x, y, z, 0);
				double p  = 0.247;
				double Bcd=bloodCO/p, Bod=bloodO2/p, Bpd=plasmaO2/p, Bcg=bloodCO2/p, Bpg=plasmaCO2/p;
				double PVc	= CCi*calib;
				double POo = OO2Ci*calib/2.081;
				double POc = OC2Ci*calib/2.081;
				double cCyO = 1.39;

				double Kco = 0.340278;
				double cbf = 0, cbv = 0, oef0 = 0, oef = 0;
				if (Bcg/POc - 1 > 1.0e-6) cbf = Kco/(Bcg/POc - 1);
				if (Bcd*0.85 > 1.0e-6) cbv = PVc/(Bcd*0.85);
				if ((Bod/Bpd  -  Bcg/Bpg)>1.0e-6)
					oef0 = (POo/POc * (Bcg/Bpd)  -  Bcg/Bpg) / (Bod/Bpd  -  Bcg/Bpg);
				if ((cbf/cbv+Kco)>1.0e-6){ double R = (cbf+Kco)/(cbf/cbv+Kco); oef = (oef0-R)/(1-R); }
				if (cbf<0) cbf=0;
				if (cbv<0) cbv=0;
				if (oef<0) oef=0;
				if (cbf*100<10) oef=0;
				double cmro2 = cbf*oef*cCyO*Hb*SaO2*0.01;
				int ax=-3, ay=-5;
				CBV.SetFloatValue(0, x+ax, y+ay, z,  (float)(cbv*100));
				CBF.SetFloatValue(0, x+ax, y+ay, z,  (float)(cbf*100));
				OEF.SetFloatValue(0, x+ax, y+ay, z,  (float) oef);
				CMRO2.SetFloatValue(0, x+ax, y+ay, z,  (float)cmro2);
			}}}
			CBV.SaveAsPRAformat(dir + @"\CBV.vol");
			CBF.SaveAsPRAformat(dir + @"\CBF.vol");
			OEF.SaveAsPRAformat(dir + @"\OEF.vol");
			CMRO2.SaveAsPRAformat(dir + @"\CMRO2.vol");
			using (System.IO.StreamWriter sw = new System.IO.StreamWriter(dir + @"\info_katomedian.txt") ) {
			    sw.Write(tbData.Text);
			}
		}

		/// <summary>
		/// The outputs take C's Nx, Ny, Nz, Px, Py and Pz, and one flat index i, up to C.Length,
		/// reads and writes all seven volumes.
		/// </summary>
		private void btCalc_Click(object sender, EventArgs e) {
			string[] item = tbData.Text.Replace("\r\n", "$").Replace('\n', '$').Split('$'); // 手で打った行は Mono では "\n" で区切られる
			int ix = 0;
			string dir = item[ix++];
			string fnameC   = item[ix++];
			string fnameOO2 = item[ix++];
			string fnameOC2 = item[ix++];
			double bloodCO = double.Parse(item[ix++]), bloodO2 = double.Parse(item[ix++]), plasmaO2 = double.Parse(item[ix++]);
				double bloodCO2 = double.Parse(item[ix++]), plasmaCO2 = double.Parse(item[ix++]);
				double Hb = double.Parse(item[ix++]), SaO2 = double.Parse(item[ix++]), calib= double.Parse(item[ix++]);

			// read in data
			Volume C = new Volume(dir + @"\" + fnameC);
			Volume OC2V = new Volume(dir + @"\" + fnameOC2);
			Volume OO2V = new Volume(dir + @"\" + fnameOO2);

			// calculate CBV, CBF, OEF, CMRO2
			Volume CBV  = new Volume(C.Nx, C.Ny, C.Nz, 1, C.Px, C.Py, C.Pz);
			Volume CBF  = new Volume(CBV.Nx, CBV.Ny, CBV.Nz, 1, C.Px, C.Py, C.Pz);
			Volume OEF  = new Volume(CBV.Nx, CBV.Ny, CBV.Nz, 1, C.Px, C.Py, C.Pz);
			Volume CMRO2= new Volume(CBV.Nx, CBV.Ny, CBV.Nz, 1, C.Px, C.Py, C.Pz);
			CBV.Unit = "ml/100g"; CBF.Unit = "ml/100g/min"; OEF.Unit = "unitless"; CMRO2.Unit = "ml/100g/min";

			for (int i=0; i < C.Length; i++) {
				double CCi	 = C.GetFloatValue(i);
				double OC2Ci = OC2V.GetFloatValue(i);
				double OO2Ci = OO2V.GetFloatValue(i);
				double p  = 0.247;
				// Every blood and plasma input is divided by p; with the sample bloodCO2 of
				// 6112.11896 this gives Bcg ≈ 24745.42.
				double Bcd=bloodCO/p, Bod=bloodO2/p, Bpd=plasmaO2/p, Bcg=bloodCO2/p, Bpg=plasmaCO2/p;
				double PVc	= CCi*calib;
				// O2 and CO2 voxels get the same calib/2.081 factor, so the ratio POo/POc used for
				// oef0 does not depend on calib.
				double POo = OO2Ci*calib/2.081;
				double POc = OC2Ci*calib/2.081;
				double cCyO = 1.39;

				double Kco = 0.340278;
				double cbf = 0, cbv = 0, oef0 = 0, oef = 0;
				// cbf is set only when Bcg/POc exceeds 1. For POc = Bcg/2 the ratio is 2, and cbf
				// = Kco = 0.340278, stored as 34.03. A zero POc with positive Bcg makes the ratio
				// infinite, so cbf comes out 0.
				if (Bcg/POc - 1 > 1.0e-6) cbf = Kco/(Bcg/POc - 1);
				if (Bcd*0.85 > 1.0e-6) cbv = PVc/(Bcd*0.85);
				if ((Bod/Bpd  -  Bcg/Bpg)>1.0e-6)
					oef0 = (POo/POc * (Bcg/Bpd)  -  Bcg/Bpg) / (Bod/Bpd  -  Bcg/Bpg);
				// With cbv and cbf both 0, cbf/cbv is NaN, the test fails and oef stays 0. With
				// cbv 0 and cbf positive, R is 0 and oef equals oef0.
				if ((cbf/cbv+Kco)>1.0e-6){ double R = (cbf+Kco)/(cbf/cbv+Kco); oef = (oef0-R)/(1-R); }

				// Clamping comes after oef is derived, so a negative cbv still feeds R. OEF is
				// zeroed when stored CBF is below 10, e.g. cbf 0.09 gives 9.
				if (cbf<0) cbf=0;
				if (cbv<0) cbv=0;
				if (oef<0) oef=0;
				if (cbf*100<10) oef=0;
				double cmro2 = cbf*oef*cCyO*Hb*SaO2*0.01;

				CBV.SetFloatValue(i,  (float)(cbv*100));
				CBF.SetFloatValue(i,  (float)(cbf*100));
				OEF.SetFloatValue(i,  (float) oef);
				CMRO2.SetFloatValue(i,  (float)cmro2);
			}
			CBV.SaveAsPRAformat(dir + @"\CBV.vol");
			CBF.SaveAsPRAformat(dir + @"\CBF.vol");
			OEF.SaveAsPRAformat(dir + @"\OEF.vol");
			CMRO2.SaveAsPRAformat(dir + @"\CMRO2.vol");
			// A saved info.txt can be dropped back onto the form to reload these inputs.
			using (System.IO.StreamWriter sw = new System.IO.StreamWriter(dir + @"\info.txt") ) {
			    sw.Write(tbData.Text);
			}
		}

		/// <summary>
		/// The blank line and three extra names sit past the twelfth line, so Calc ignores them.
		/// </summary>
		private void btSample_Click(object sender, EventArgs e) {
			tbData.Text =
				"T:\\UserA\\VELLENEX_steadystate_comparison\r\n" +
				"subj0723co\r\n" +
				"subj0723o2\r\n" +
				"subj0723co2\r\n" +
				"5244.37\r\n" +
				"4038.67999\r\n" +
				"768.31661\r\n" +
				"6112.11896\r\n" +
				"6599.33839\r\n" +
				"13.6\r\n" +
				"97.9\r\n" +
				"1.15\r\n" +
				"\r\n" +
				"subjS_1da_9f0_13.v\r\n" +
				"subjS_1da_a5d_12.v\r\n" +
				"subjS_1da_1ea_11.v"
;
		}

		private void btSample2_Click(object sender, EventArgs e) {
			tbData.Text =
				"T:\\UserA\\VELLENEX_steadystate_comparison\r\n" +
				"subjS_1da_9f0_13.v\r\n" +
				"subjS_1da_a5d_12.v\r\n" +
				"subjS_1da_1ea_11.v\r\n" +
				"5244.37\r\n" +
				"4038.67999\r\n" +
				"768.31661\r\n" +
				"6112.11896\r\n" +
				"6599.33839\r\n" +
				"13.6\r\n" +
				"97.9\r\n" +
				"1.15"
;
		}

		private void CbfSteadyState_DragEnter(object sender, DragEventArgs e) {
			e.Effect = DragDropEffects.All;
		}

		private void CbfSteadyState_DragDrop(object sender, DragEventArgs e) {
			Activate();
			string[] fileNames = (string[]) e.Data.GetData(DataFormats.FileDrop);
			if (fileNames == null) return;
			string fileToOpen = fileNames[0];    // don't deal with multiple files
			System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(fileToOpen);
			if (di.Exists) {
				string fnameC = ""; string fnameO2 = ""; string fnameC2 = "";
				foreach (System.IO.FileInfo fi in di.GetFiles()) {
					// Only files of at least 8,000,000 bytes are opened, and files that fail to
					// load are skipped. When several report one tracer, the last one enumerated
					// wins; a tracer with no match leaves its line empty.
					if (fi.Length >= 8000000) {
						try { Volume v = new Volume(fi.FullName);
							if (v.Tracer == "O-15 CO")  fnameC  = fi.Name;
							if (v.Tracer == "O-15 O2")  fnameO2 = fi.Name;
							if (v.Tracer == "O-15 CO2") fnameC2 = fi.Name;
						} catch (Exception) { }
					}
				}
				// Replaces the whole box with the directory and three names. The final line break
				// leaves room to type the eight numbers.
				tbData.Text = fileToOpen + "\r\n" + fnameC + "\r\n" + fnameO2 + "\r\n" + fnameC2 + "\r\n";
				return;
			}
			// On any read failure the message is shown and the box keeps its old text.
			try {
				using (System.IO.StreamReader sr = new System.IO.StreamReader(fileToOpen)) {
					tbData.Text = sr.ReadToEnd();
				}
			} catch (Exception) {
				MessageBox.Show("Cannot interpret");
				return;
			}
		}

	}

}
