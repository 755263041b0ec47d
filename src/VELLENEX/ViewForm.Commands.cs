/*
 * Event handlers for the image viewer form's menus, buttons, keys and timers, all acting on the
 * current volume in Matrix and on the ROI list RoiList, the selected index SelectedRoiIndex, the
 * voxel mask BrRoi.V and the scale limits. Most processing commands build a new Volume from Matrix
 * through a filter, reslice, transform or arithmetic chain and hand it to replace with -1. The -1
 * is the index used for single-volume mode, in place of a volume number. Other handlers measure
 * ROIs into text files, the clipboard or MainForm.Report, edit BrRoi.V, or change view settings
 * and then call display(null, null) to redraw. Every InputBox prompt returns null on cancel, and
 * each handler then returns without changing anything.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Linq;

namespace VELLENEX
{
    public partial class ViewForm : Form
    {
        /// <summary>
        /// Builds a percent-change map from the current volume and a second volume loaded from the
        /// path in tbDiamoxCbf. Only voxels above the threshold are computed. The second volume is
        /// indexed with this volume's Nx, Ny and Nz, so it must be at least as large in each axis.
        /// The threshold text must parse as a number.
        /// </summary>
        private void btCvr_Click(object sender, EventArgs e)
        {
            // The clone gets a fresh blank data array, so voxels the loop skips keep whatever
            // CreateBlankVd put there.
            Volume ret = this.Matrix.CloneWithoutVd();
            ret.CreateBlankVd();
            Volume diamoxCBF = new Volume(tbDiamoxCbf.Text);
            double threshold = double.Parse(tbCvrThreshold.Text);
            for (int z = 0; z < this.Matrix.Nz; z++)
            {
                for (int y = 0; y < this.Matrix.Ny; y++)
                {
                    for (int x = 0; x < this.Matrix.Nx; x++)
                    {
                        float orig = this.Matrix.GetFloatValue(x, y, z, 0);
                        float diam = diamoxCBF.GetFloatValue(x, y, z, 0);
                        if (orig > threshold)
                        {
                            // The change is taken relative to the second volume's value: orig 40
                            // and diam 50 give (50-40)/50 = 0.2, which is stored as 20.
                            float ratio = ((diam - orig) / diam);
                            // Nonzero magnitudes under 1% are pushed out to exactly ±1%, and an
                            // exact 0 becomes +1%. For example 0.004 becomes 0.01 and -0.003
                            // becomes -0.01.
                            if (ratio < 0.01 && ratio >= 0)
                            {
                                ratio = 0.01f;
                            }
                            if (ratio > -0.01 && ratio < 0)
                            {
                                ratio = -0.01f;
                            }

                            // SetFloatValue takes the frame first and then x, y, z, unlike
                            // GetFloatValue, which takes the frame last.
                            ret.SetFloatValue(0, x, y, z, ratio * 100);
                        }
                    }
                }
            }
            ret.Unit = "%";

	        // Fixes the display scale to -100..100 percent before the new volume is shown.
	        setMax(100, -1);
	        setMin(-100, -1);

            this.replace(ret, -1);
        }

        private void btMedian_Click(object sender, EventArgs e)
        {
            this.replace(this.Matrix.MedianXYZ(), -1);
        }

        private void miShift_Click(object sender, EventArgs e)
        {
            // Fixed displacement of -10 along y only.
            TMatrix trans = TMatrix.Move(0f, -10f, 0f);
            this.replace(this.Matrix.Transform(trans), -1);
        }

        private void miClearHistory_Click(object sender, EventArgs e)
        {
            MessageBox.Show("underconstruction");
        }

        private void tbDiamoxCbf_DragDrop(object sender, DragEventArgs e)
        {
            this.Activate();
            // Only the first dropped path is used.
            string[] filepaths = (string[])e.Data.GetData(DataFormats.FileDrop);
            tbDiamoxCbf.Text = filepaths[0];
        }

        private void tbDiamoxCbf_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted; any other data shows the no-drop cursor.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.All : DragDropEffects.None;
        }

        private void btCalc_Click(object sender, EventArgs e)
        {
            // The result goes to MainForm.Open rather than to replace, so this view's volume is
            // not swapped out.
            MainForm.Open(this.Matrix.Subtract());
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.replace(this.Matrix.Average(), -1);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.replace(this.Matrix.AverageSag(), -1);
        }

        /// <summary>
        /// Serializes every ROI as its ToString text joined by '&amp;', which is the format
        /// btPasteRoi_Click splits on. With no ROIs the clipboard is left untouched.
        /// </summary>
        private void btCopyAllRoi_Click(object sender, EventArgs e)
        {
            if (RoiList.Count > 0)
            {
                string temp = "";
                for (int i = 0; i < RoiList.Count; i++)
                {
                    temp += RoiList[i].ToString();
                    temp += "&";
                }
                // Strips the separator left after the last ROI.
                temp = temp.Trim('&');
                Clipboard.SetText(temp);
            }
        }

        /// <summary>
        /// Appends the parsed ROIs to the existing list and does not clear it first.
        /// </summary>
        private void btPasteRoi_Click(object sender, EventArgs e)
        {
            try
            {
                string clip = Clipboard.GetText();
                string[] array = clip.Split('&');
                for (int i = 0; i < array.Length; i++)
                {
                    // ROIs parsed before a failing entry stay in the list, because Add already
                    // ran. The catch then returns without redrawing.
                    RoiList.Add(Roi.Parse(array[i]));
                }
                this.display(null, null);
            }
            catch
            {
                MessageBox.Show("Failed to paste.");
                return;
            }
        }

        /// <summary>
        /// Abandons a polygon ROI being drawn by dropping its collected vertices.
        /// </summary>
        private void btEsc_Click(object sender, EventArgs e)
        {
			if (IsDrawingPolygon)
            {
			    PolygonVertexes.Clear();
                IsDrawingPolygon = false;
				display(null,null);
			}
        }

        private void miStatusBar_Click(object sender, EventArgs e)
        {
            statusBar.Visible = miStatusBar.Checked;
        }

        private void miReslice1mm_Click(object sender, EventArgs e)
        {
            // Reslices each axis in turn with 1/P as the factor. All three factors read the
            // original voxel sizes, because Matrix is replaced only after the whole chain has run.
            // For example Px = 2 gives 0.5 for x.
            this.replace(this.Matrix.Reslice(0, 1 / this.Matrix.Px).Reslice(1, 1 / this.Matrix.Py).Reslice(2, 1 / this.Matrix.Pz), -1);
        }

        /// <summary>
        /// Writes a tab-separated table with one row per ROI, numbered from 0 and measured on the
        /// current Frame. Pixs is the number of voxels inside the ROI. The header ends with "\r\n",
        /// and each row ends with a tab and "\n".
        /// </summary>
        private void btStatistics_Click(object sender, EventArgs e)
        {
            int c = 0;
            string str = "No\tMax\tMean\tSD\tPixs\r\n";

            foreach (Roi item in RoiList)
            {
                float[] values = this.Matrix.GetFloatValues(item, Frame);
                float max = ValvivioLib.Max(values);
                float mean = ValvivioLib.Mean(values);
                float sd = ValvivioLib.Stdev(values);
                float pixs = values.Length;
                str += String.Format("{0}\t{1}\t{2}\t{3}\t{4}\t\n", c, max, mean, sd, pixs);
                c++;
            }
            ValvivioLib.MakeTempTextFile(str);
        }

        /// <summary>
        /// Needs exactly nine ROIs in list order. It reports the max of ROI 0, the max of ROI 1,
        /// the mean of ROI 2, and two voxel-count-weighted means over ROIs 3, 5, 7 and over ROIs 4,
        /// 6, 8.
        /// </summary>
        private void btRed_Click(object sender, EventArgs e)
        {
            if (RoiList.Count != 9)
            {
                MessageBox.Show("Not 9 ROIs");
                return;
            }
            string value = "";
            value += this.roimax(0).ToString() + "\t";
            value += this.roimax(1).ToString() + "\t";
            value += this.roimean(2).ToString() + "\t";
            // The weighting is by voxel count. For example, means 10, 20, 30 with counts 100, 50,
            // 50 give (1000+1000+1500)/200 = 17.5.
            float temp = (this.roimean(3) * this.roipixs(3) + this.roimean(5) * this.roipixs(5) + this.roimean(7) * this.roipixs(7)) / (this.roipixs(3) + this.roipixs(5) + this.roipixs(7));
            value += temp.ToString() + "\t";
            temp = (this.roimean(4) * this.roipixs(4) + this.roimean(6) * this.roipixs(6) + this.roimean(8) * this.roipixs(8)) / (this.roipixs(4) + this.roipixs(6) + this.roipixs(8));
            value += temp.ToString();
            // Copies all ROIs to the clipboard first, then reads that text back so the five values
            // follow it after a tab.
            btCopyAllRoi.PerformClick();
            string before = Clipboard.GetText();
            Clipboard.SetText(before + "\t" + value);
        }

        /// <summary>
        /// Each of these helpers fetches the ROI's values again for the current Frame, so
        /// btRed_Click reads the same ROI several times.
        /// </summary>
        private float roimax(int i)
        {
            float[] values = this.Matrix.GetFloatValues(RoiList[i], Frame);
            return ValvivioLib.Max(values);
        }

        private float roimean(int i)
        {
            float[] values = this.Matrix.GetFloatValues(RoiList[i], Frame);
            return ValvivioLib.Mean(values);
        }

        private float roipixs(int i)
        {
            float[] values = this.Matrix.GetFloatValues(RoiList[i], Frame);
            // The voxel count is returned as a float so it can take part in the weighted-mean
            // arithmetic.
            return values.Length;
        }

        private void miNormalize_Click(object sender, EventArgs e)
        {
            this.replace(this.Matrix.Normalize(), -1);
        }

        private void miTransform_Click(object sender, EventArgs e)
        {
            // Runs when the voxel size differs between any two axes.
            if ((this.Matrix.Px != this.Matrix.Pz) || (this.Matrix.Px != this.Matrix.Py))
            {
                this.isotropicQuestion();
            }
            try
            {
                double[] p = new double[6];
                // Expects six comma-separated numbers, which go to Transform in the order typed.
                // Fewer than six parts, or a non-number, reach the catch and show "Invalid
                // value."; extra parts are ignored.
                string[] s = InputBox.InputString("Input 6 params", "0,0,0,0,0,0").Split(',');
                for (int i = 0; i < 6; i++)
                {
                    p[i] = double.Parse(s[i]);
                }
                this.replace(this.Matrix.Transform(p[0], p[1], p[2], p[3], p[4], p[5]), -1);
            }
            catch (Exception)
            {
                MessageBox.Show("Invalid value.");
            }
        }


	    private void miMedianXY_Click(object sender, EventArgs e)
	    {
		    this.replace(this.Matrix.MedianXY(), -1);
	    }

        private void miResliceZ_Click(object sender, EventArgs e)
        {
            // Axis 0 to 2 and thickness 0.1 to 100 mm are bounded by the prompts.
            int? direction = InputBox.InputInt("Reslice direction. 0:x  1:y  2:z", 0, 0, 2);
            if (direction == null)
            {
                return;
            }
            double? thickness = InputBox.InputDouble("Slice thickness (mm) ", 1, 0.1, 100);
            if (thickness == null)
            {
                return;
            }
            double dir;
            // A null direction has already returned above, so default covers only axis 2.
            switch (direction)
            {
                case 0:
                    dir = this.Matrix.Px;
                    break;

                case 1:
                    dir = this.Matrix.Py;
                    break;

                default:
                    dir = this.Matrix.Pz;
                    break;
            }

            // Reslice takes the thickness as a multiple of the voxel size on that axis. For
            // example, 5 mm with Pz = 2.5 gives 2.
            this.replace(this.Matrix.Reslice(direction.Value, (thickness.Value / dir)), -1);
        }

        private void miUndo_Click(object sender, EventArgs e)
        {
            // Redraws only when undo reports that it changed something; redo below does not redraw
            // here.
            if (this.undo())
            {
                this.display(null, null);
            }
        }

        private void miRedo_Click(object sender, EventArgs e)
        {
            this.redo();
        }

        /// <summary>
        /// Returns the only ROI when exactly one exists, whatever the selection. Otherwise it
        /// returns the selected ROI, or null when SelectedRoiIndex is -1.
        /// </summary>
        private Roi getCurrentRoi()
        {
            if (RoiList.Count == 1)
            {
                return RoiList[0];
            }
            else if (SelectedRoiIndex == -1)
            {
                return null;
            }
            else
            {
                return RoiList[SelectedRoiIndex];
            }
        }

        /// <summary>
        /// Runs region growing over a descending series of thresholds inside a box ROI on frame 0.
        /// For each threshold it records voxel count, volume and summed value, reports every row,
        /// and writes the table to a file that is then opened.
        /// </summary>
        private void miAdaptiveRegionGrowingOld_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Enclose the whole tumor");
            Roi roi = this.getCurrentRoi();
            if ((roi == null) || (roi.Sp != Roi.Shape.Box))
            {
                MessageBox.Show("Set a Box ROI.");
            }
            else
            {
                double? start = InputBox.InputDouble("Start value (%)", 100, 0, 100);
                double? limit = InputBox.InputDouble("End value (%)", 60, 0, 100); ;
                double? step = InputBox.InputDouble("Step", 1, 0.001, 1);

                if (start == null || limit == null || step == null)
                {
                    return;
                }
                // Swaps the bounds so the sweep always runs from the higher percentage down.
                if (start < limit)
                {
                    ValvivioLib.Swap(ref start, ref limit);
                }
                double maxValue = ValvivioLib.Max(this.Matrix.GetFloatValues(roi, 0));
                // The seed is the first point in the box whose frame-0 value equals the box
                // maximum.
                Point3D seed_point = Array.Find<Point3D>(roi.GetAllPoint(), p => this.Matrix.GetFloatValue(p, 0) == maxValue);
                string report = (Config.RegionGrowingIsAdaptive ? "Adaptive" : "Simple") + " region-growing method search result\r\n" +
                              this.Matrix.ToShortString() + "\r\n" +
                              "ROI: " + roi.ToString() + "\r\n\r\n" +
                              "Threshold(%)\tnum_of_voxels\tvolume(ml)\ttotalcount";
                MainForm.Report(report);
                report = report + "\r\n";
                // Runs (start - limit) / step passes. With 100, 60 and 1 that is i = 0..39, giving
                // thresholds 1.00 down to 0.61, so the end value itself is never run.
                for (int i = 0; i < ((start - limit) / step); i++)
                {
                    double threshold_ = (start.Value / 100.0) - ((step.Value * i) / 100.0);
                    // The frame index 0 and the iteration limit 1000 are passed unchanged on every
                    // pass.
                    byte[] flags = this.Matrix.RegionGrowingOld(0, seed_point, roi, threshold_, 1000);
                    int num_of_voxels = 0;
                    double totalvalue = 0.0;
                    for (int j = 0; j < flags.Length; j++)
                    {
                        // Flags 2 and 3 count as grown voxels; all other flag values are ignored.
                        if (flags[j] == 3 || flags[j] == 2)
                        {
                            num_of_voxels++;
                            totalvalue += this.Matrix.GetFloatValue(j);
                        }
                    }
                    // Voxel count times voxel volume, divided by 1000, gives ml from mm³. For
                    // example, 500 voxels of 2×2×2 mm give 4000 mm³, which is 4 ml.
                    double volume = (num_of_voxels * this.Matrix.Px * this.Matrix.Py * this.Matrix.Pz) / 1000f;
                    String report2 = String.Format("{0}\t{1}\t{2}\t{3}", threshold_ * 100, num_of_voxels, volume, totalvalue);
                    MainForm.Report(report2);
                    report = report + report2 + "\r\n";
                }

                // The file is named after the patient and the growing mode, and it is overwritten
                // on each run.
                var filepath = Application.StartupPath + "\\output\\RG\\" + this.Matrix.PatientName + "_" + (Config.RegionGrowingIsAdaptive ? "adaptive" : "simple") + ".txt";
				using (StreamWriter w = new StreamWriter(filepath, false))
				{
				    w.Write(report); 
				}
				ValvivioLib.OpenWithShell(filepath);

            }
        }

        /// <summary>
        /// Runs one region growing pass at a typed threshold from the brightest voxel of a box ROI.
        /// It then rewrites BrRoi.V at every flag index: flags 2 or 3 become 1, flag 1 becomes 2,
        /// and everything else becomes 0.
        /// </summary>
        private void miAdaptiveRGInputOld_Click(object sender, EventArgs e)
        {
            Roi roi = this.getCurrentRoi();
            if ((roi == null) || (roi.Sp != Roi.Shape.Box))
            {
                MessageBox.Show("Set a Box ROI.");
            }
            else
            {
                double maxValue = ValvivioLib.Max(this.Matrix.GetFloatValues(roi, 0));
                Point3D seed_point = Array.Find<Point3D>(roi.GetAllPoint(), p => this.Matrix.GetFloatValue(p, 0) == maxValue);
                double? threshold = InputBox.InputDouble("Input threshold (%)", 50, 1, 100);
                if (threshold == null)
                {
                    return;
                }
                byte[] flags = this.Matrix.RegionGrowingOld(0, seed_point, roi, (threshold.Value / 100.0), 1000);
                Volume ret = this.Matrix.CloneWithoutVd();
                ret.CreateBlankVd();
                for (int i = 0; i < flags.Length; i++)
                {
                    if (flags[i] == 3 || flags[i] == 2)
                    {
                        BrRoi.V[i] = 1;
                    }
                    else if (flags[i] == 1)
                    {
                        BrRoi.V[i] = 2;
                    }
                    else
                    {
                        BrRoi.V[i] = 0;
                    }

                }
                this.display(null, null);
            }
        }

        private void btApply_Click(object sender, EventArgs e)
        {
            MessageBox.Show("remains under construction");
        }

        /// <summary>
        /// Rebuilds the tile grid, but only in single-volume mode. Columns are limited to 1 to 10
        /// and rows to 1 to 8.
        /// </summary>
        private void miTileChange_Click(object sender, EventArgs e)
        {
            if (btMul.Checked)
            {
                MessageBox.Show("Sorry, this method works single volume mode only.");
                return;
            }
            int? column = InputBox.InputInt("Columns (horizontal number of tiles)", TileX, 1, 10);
            if (column == null)
            {
                return;
            }
            int? row = InputBox.InputInt("Raws (vertical number of tiles)", TileY, 1, 8);
            if (row == null)
            {
                return;
            }
            this.initCells(column.Value, row.Value, false, 1);
            this.display(null, null);
        }

        private void lblFirstSlice_Click(object sender, EventArgs e)
        {
            // Shifts every cell by the difference from the top-left cell's slice. For example,
            // going from 20 to 35 shifts all cells by 15. The view redraws even when the prompt is
            // cancelled.
            int? value = InputBox.InputInt("Slice#", Cells[0, 0].SlicePosition, 0, 500);
            if (value != null)
            {
                this.ChangeSlicePositions(value.Value - Cells[0, 0].SlicePosition);
            }
            this.display(null, null);
        }

        /// <summary>
        /// Builds a time-activity curve for the current ROI from the max and mean of each frame. It
        /// saves the curve as a table and plots max as series 1 and mean as series 2. It does
        /// nothing for single-frame volumes or when there is no ROI.
        /// </summary>
        private void btTac_Click(object sender, EventArgs e)
        {
            Roi roi = this.getCurrentRoi();
            if (Matrix.Nf == 1)
            {
                return;
            }
            if (roi == null)
            {
                return;
            }

            double[] x = new double[Matrix.Nf];
            double[] y1 = new double[Matrix.Nf];
            double[] y2 = new double[Matrix.Nf];
            Point3D[] points = roi.GetAllPoint();
            string str2 = "msec\tmax\tmean\r\n";
            for (int i = 0; i < this.Matrix.Nf; i++)
            {
                // Each sample is placed at the frame midpoint. For example, start 60000 with
                // duration 30000 gives 75000.
                x[i] = this.Matrix.FrameStartTime[i] + (this.Matrix.FrameDuration[i] / 2d);
                y1[i] = ValvivioLib.Max(this.Matrix.GetFloatValues(roi, i));

                y2[i] = ValvivioLib.Mean(this.Matrix.GetFloatValues(roi, i));
                str2 = str2 + string.Format("{0}\t{1}\t{2}\r\n", x[i], y1[i], y2[i]);
            }
            ValvivioLib.MakeTempTextFile(str2);
            GraphPanelForm form = new GraphPanelForm();
            GraphPanel graphPanel1 = form.graphPanel1;
            graphPanel1.X1 = x;
            graphPanel1.Y1 = y1;
            graphPanel1.X2 = x;
            graphPanel1.Y2 = y2;
            graphPanel1.Draw();
            form.Show();
        }

        private void miLineColor_Click(object sender, EventArgs e)
        {
            // Toggles between black and white; any other color becomes black.
            if (this.LineColor == Color.Black)
            {
                this.LineColor = Color.White;
            }
            else
            {
                this.LineColor = Color.Black;
            }
        }

        /// <summary>
        /// Keyboard shortcuts map to the matching ROI buttons: Delete, L and N.
        /// </summary>
        private void ViewForm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    this.btDelRoi.PerformClick();
                    return;
                case Keys.L:
                    this.btRoiLesion.PerformClick();
                    return;
                case Keys.N:
                    this.btRoiNormal.PerformClick();
                    return;
            }
        }

        private void miEditRoi_Click(object sender, EventArgs e)
        {
            btRoiEdit.PerformClick();
        }

        private void miGrid_Click(object sender, EventArgs e)
        {
            // The check state is toggled here, and drawing reads it on the redraw.
            miGrid.Checked = !miGrid.Checked;
            display(null, null);
        }

        private void miFontClassical_Click(object sender, EventArgs e)
        {
            setDefaultFont();
        }

        private void miFontCool_Click(object sender, EventArgs e)
        {
            setDefaultFont2();
        }

        private void miScreen2_3_Click(object sender, EventArgs e)
        {
            // Logs every screen. Only with exactly three screens is the form moved to the second
            // screen in AllScreens order, with the width set to double that screen's width.
            Screen[] screens = System.Windows.Forms.Screen.AllScreens;
            foreach (Screen x in screens)
            {
                MainForm.Report(x.ToString());
            }
            if (screens.Length == 3)
            {
                this.Location = screens[1].Bounds.Location;
                this.Size = new Size(screens[1].Bounds.Size.Width * 2, screens[1].Bounds.Size.Height);
            }


        }

        private void miProperty_Click(object sender, EventArgs e)
        {
            ValvivioLib.MakeTempTextFile(this.Matrix.ToString());
        }

        private void btReslice_Click(object sender, EventArgs e)
        {
			// Reslices along the axis of the current view, using 2 for axial, 1 for coronal and 0
			// otherwise. Each lambda turns millimetres into a multiple of that axis's voxel size.
			if(btAxi.Checked){
			    btResliceCommonSub(d => Matrix.Reslice(2, d / Matrix.Pz));
			}
            else if(btCor.Checked){
			    btResliceCommonSub(d => Matrix.Reslice(1, d / Matrix.Py));
			}
			else{
			    btResliceCommonSub(d => Matrix.Reslice(0, d / Matrix.Px));
			}

        }

		/// <summary>
		/// Shared thickness prompt, 5 mm by default. A cancel leaves the volume unchanged.
		/// </summary>
		private void btResliceCommonSub(Func<double, Volume> func)
		{
			double? thickness = InputBox.InputDouble("Slice Thickness (mm)", 5, 0.1, 100);
			if (thickness == null)
			{
			    return;
			}

			this.replace(func((double)thickness), -1);

		}


        private void miTimer_Click(object sender, EventArgs e)
        {
            timerAnimationFrame.Enabled = !timerAnimationFrame.Enabled;

        }

        private void timerAnimationFrame_Tick(object sender, EventArgs e)
        {
            // Steps to the next frame and wraps around. With 3 frames, index 2 goes to 0.
            cbFrames.SelectedIndex = (cbFrames.SelectedIndex + 1) % cbFrames.Items.Count;
        }

        /// <summary>
        /// Lowers the scale maximum by 1 per tick and wraps back to 60 once it is 1 or less, for
        /// example 3 → 2 → 1 → 60.
        /// </summary>
        private void timerAnimationScale_Tick(object sender, EventArgs e)
        {
            var max = getMax(-1);
            if (max > 1)
            {
                max--;
            }
            else
            {
                max = 60;
            }
            setMax(max, -1);
            display(null, null);
        }

        private void miMacroAxial_Click(object sender, EventArgs e)
        {
            // undo runs first, so the chain below starts from whatever volume undo restores. A 6×4
            // grid is set before the new volume arrives.
            undo();
            initCells(6, 4, false, 1);
            btAxi.Checked = true;
            Volume newv = Matrix.Trim2(160).Reslice2(2, 5);
            replace(newv, -1);
        }

        private void miMacroCoronal_Click(object sender, EventArgs e)
        {
            undo();
            initCells(6, 4, false, 1);
            btAxi.Checked = false;
            btCor.Checked = true;
            // Coronal form of the macro: the volume is made isotropic before reslicing along axis
            // 1 and trimming in z.
            Volume newv = Matrix.Trim2(160).ResliceIntoIsotropic().Reslice2(1, 5).TrimZ(140).TrimZ2(160);
            replace(newv, -1);
        }

        private void miSagittal_Click(object sender, EventArgs e)
        {
            undo();
            initCells(6, 4, false, 1);
            btAxi.Checked = false;
            btCor.Checked = false;
            btSag.Checked = true;
            // Same chain as the coronal macro but resliced along axis 0.
            Volume newv = Matrix.Trim2(160).ResliceIntoIsotropic().Reslice2(0, 5).TrimZ(140).TrimZ2(160);
            replace(newv, -1);

        }

        private void miMarcoAxialB64_Click(object sender, EventArgs e)
        {
            undo();
            initCells(6, 4, false, 1);
            btAxi.Checked = true;
            // B64 variants filter in XY and trim to 200 instead of 160. The zoom is set before
            // replace.
            Volume newv = Matrix.MedianXY().Trim(200).Reslice2(2, 5);
            Zoom = 0.8f;
            replace(newv, -1);
        }

        private void miMarcoCoronalB64_Click(object sender, EventArgs e)
        {
            undo();
            initCells(6, 4, false, 1);
            btAxi.Checked = false;
            btCor.Checked = true;
            // Reverses z before the same filter, trim, isotropic and reslice chain, then trims z
            // with 170 and 200.
            Volume newv = Matrix.ReverseZ().MedianXY().Trim(200).ResliceIntoIsotropic().Reslice2(1, 5).TrimZ(170).TrimZ2(200);
            Zoom = 0.8f;
            replace(newv, -1);
        }

        private void miMarcoSagittalB64_Click(object sender, EventArgs e)
        {
            undo();
            initCells(6, 4, false, 1);
            btAxi.Checked = false;
            btCor.Checked = false;
            btSag.Checked = true;
            Volume newv = Matrix.ReverseZ().MedianXY().Trim(200).ResliceIntoIsotropic().Reslice2(0, 5).TrimZ(170).TrimZ2(200);
            Zoom = 0.8f;
            replace(newv, -1);

        }

        private void miPasteRoi_Click(object sender, EventArgs e)
        {
            btPasteRoi.PerformClick();
        }

        private void miMax_Click(object sender, EventArgs e)
        {
			if (btMul.Checked)
			{
				// In multi-volume mode the user first picks a volume index from 0 to count-1.
				int? volumeOrd = InputBox.InputInt("Volume Number", 0, 0, VolumeExs.Count() - 1);
			    if (volumeOrd == null)
			    {
			        return;
			    }
                // The new maximum cannot be set below the current minimum for that volume.
                double? maxValue = InputBox.InputDouble("Maximun value of the scale.", getMax(volumeOrd.Value), getMin(volumeOrd.Value), 1e10);
			    if (maxValue == null)
			    {
			        return;
			    }
	            setMax(maxValue.Value, volumeOrd.Value);
			}
			else{
                double? maxValue = InputBox.InputDouble("Maximun value of the scale.", getMax(-1), getMin(-1), 1e10);
			    if (maxValue == null)
			    {
			        return;
			    }
	            setMax(maxValue.Value, -1);

			}

			display(null, null);
		}

		private void miMin_Click(object sender, EventArgs e)
		{


			if (btMul.Checked)
			{
				int? volumeOrd = InputBox.InputInt("Volume Number", 0, 0, VolumeExs.Count() - 1);
			    if (volumeOrd == null)
			    {
			        return;
			    }
                // The new minimum cannot be set above the current maximum, mirroring miMax_Click.
                double? minValue = InputBox.InputDouble("Minimum value of the scale.", getMin(volumeOrd.Value), -1e10, getMax(volumeOrd.Value));
			    if (minValue == null)
			    {
			        return;
			    }
	            setMin(minValue.Value, volumeOrd.Value);
			}
			else{
	            double? minValue = InputBox.InputDouble("Minimum value of the scale.", getMin(-1), -1e10, getMax(-1));
	            if (minValue == null)
	            {
	                return;
	            }
	            setMin(minValue.Value, -1);
			}

            display(null, null);
        }

        private void miGaussian_Click(object sender, EventArgs e)
        {
            double? FWHM = InputBox.InputDouble("2D (XY) Gaussian filter FWHM (mm)", 10, 0.1, 100);
            if (FWHM == null)
            {
                return;
            }

            // Per the prompt, 1 selects a 3×3 kernel.
            int? i = InputBox.InputInt("2D (XY) Gaussian filter, Matrix size. 1 for 3*3 matrix.", 1, 1, 10);
            if ((i == null))
            {
                return;
            }
            this.replace(this.Matrix.Gaussian2D(FWHM.Value, i.Value), -1);
        }

        private void miGaussian3D_Click(object sender, EventArgs e)
        {
            double? fwhm = InputBox.InputDouble("3D Gaussian filter FWHM (mm)", 5, 0.1, 100);
            if (fwhm == null)
            {
                return;
            }
            this.replace(this.Matrix.Gaussian3D(fwhm.Value), -1);
        }

        private void miGaussian3Dfft_Click(object sender, EventArgs e)
        {
            MessageBox.Show("This function is partly availbale but still under construction.");
            double? fwhm2 = InputBox.InputDouble("3D Gaussian filter FWHM (mm)", 5, 0.1, 100);
            if (fwhm2 == null)
            {
                return;
            }
            int num = this.Matrix.Nz;
            // Trims z to 128 slices before filtering and then trims back to the original count.
            // For example, Nz 90 goes to 128 and back to 90.
            Volume ret = this.Matrix.TrimZ(128);
            this.replace(ret.Gaussian3Dfft(fwhm2.Value, 10).TrimZ(num), -1);
        }

        private void nudShiftNRotate_ValueChanged(object sender, EventArgs e)
        {
            // Redraws only while shift and rotation are enabled.
            if (cbEnabledShiftRotation.Checked)
            {
                this.display(null, null);
            }
        }

        /// <summary>
        /// Times ten redraws of a 4×3 grid in display_mode 0 and then in display_mode 1, reporting
        /// each. display_mode is left at 1.
        /// </summary>
        private void miTest10timesDisplay_Click(object sender, EventArgs e)
        {
            initCells(4, 3, false, 1);
            Stopwatch q = new Stopwatch();
            display_mode = 0;
            q.Start();
            for (int i = 0; i < 10; ++i)
            {
                display(null, null);
            }
            q.Stop();
            MainForm.Report("Display_Mode=0: Elapsed milliseconds = " + q.ElapsedMilliseconds.ToString());

            display_mode = 1;
            q.Restart();
            for (int i = 0; i < 10; ++i)
            {
                display(null, null);
            }
            q.Stop();
            MainForm.Report("Display_Mode=1: Elapsed milliseconds = " + q.ElapsedMilliseconds.ToString());
        }

        private void miSaveMask_Click(object sender, EventArgs e)
        {
            // The dialog starts in the volume's folder, with its base name and the msk extension.
            this.saveFileDialog1.InitialDirectory = Path.GetDirectoryName(this.Matrix.Fullpath);
            this.saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(Matrix.Fullpath);
            this.saveFileDialog1.DefaultExt = "msk";
            if (DialogResult.OK == saveFileDialog1.ShowDialog())
            {
                ValvivioLib.SaveArrayByRunLength(BrRoi.V, saveFileDialog1.FileName);
            }
        }

        private void miOpenMask_Click(object sender, EventArgs e)
        {
            this.openFileDialog1.InitialDirectory = Path.GetDirectoryName(Matrix.Fullpath);
            this.openFileDialog1.FileName = Path.GetFileNameWithoutExtension(Matrix.Fullpath);
            this.openFileDialog1.DefaultExt = "msk";
            if (DialogResult.OK == openFileDialog1.ShowDialog())
            {
                // ORs the loaded mask into the current one, so existing marks are kept. For
                // example, 1 | 2 gives 3. Only the first mask.Length entries are touched.
                byte[] mask = ValvivioLib.LoadArrayByRunLength(openFileDialog1.FileName);
                for (int i = 0; i < mask.Length; i++)
                {
                    BrRoi.V[i] = (byte)(BrRoi.V[i] | mask[i]);
                }
            }
            this.display(null, null);
        }

        /// <summary>
        /// Marks every voxel in a box ROI at or above the midpoint between the box maximum and a
        /// typed background. Marked voxels are set to 1 in BrRoi.V, and other entries are left as
        /// they were. The count, volume in ml and summed value are then reported.
        /// </summary>
        private void miMaxBg05_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Enclose the whole tumor");
            Roi roi = this.getCurrentRoi();
            if ((roi == null) || (roi.Sp != Roi.Shape.Box))
            {
                MessageBox.Show("Set a Box ROI.");
            }
            else
            {
                double? bg = InputBox.InputDouble("BG", 0, 0, 100000);
                if (bg == null)
                {
                    return;
                }
                // For example, max 1000 with background 100 gives a cut of 550.
                double maxValue = (ValvivioLib.Max(this.Matrix.GetFloatValues(roi, 0)) + bg.Value) / 2;

                int count = 0;
                double totalvalue = 0.0;
                foreach (Point3D p in roi.GetAllPoint())
                {
                    if (this.Matrix.GetFloatValue(p, 0) >= maxValue)
                    {
                        int i = this.Matrix.GetVAddress(p.X, p.Y, p.Z, 0);
                        BrRoi.V[i] = 1;
                        count++;
                        totalvalue += this.Matrix.GetFloatValue(i);
                    }
                }
                {
                    double volume = (count * this.Matrix.Px * this.Matrix.Py * this.Matrix.Pz) / 1000f;
                    String report = String.Format("{0}\t{1}\t{2}", count, volume, totalvalue);
                    MainForm.Report(report);
                    this.display(null, null);

                }


            }
        }



    }
}
