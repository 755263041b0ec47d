/*
 * Menu and button handlers on the view form that read and change the shown volume (Matrix), the
 * current ROI and the mask buffer BrRoi.V. A region-growing threshold sweep runs on a progress
 * form's BackgroundWorker and writes a tab-separated log under the output directory, while single
 * region growing and background thresholding paint the mask directly. Other handlers dump ROI
 * voxels or histograms to temporary text files, build a rotating projection volume, time the
 * interpolation and rotation routines, mark voxels from a coordinate table, crop screenshots, and
 * apply filters read from files in the filter directory. Most handlers end by calling display to
 * redraw, or pass a new volume to replace.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace VELLENEX
{
	/// <summary>
	/// Summary description for ViewForm.
	/// </summary>
	///
	public partial class ViewForm : Form
	{
        #region UI
        /// <summary>
        /// Sweeps the region-growing threshold from the start percentage down toward the end
        /// percentage. Each step records the voxel count, volume, summed value, value-weighted
        /// volume and the ratio to the previous count. The loop stops on cancel or once the volume
        /// passes the configured limit, and the log file is written after the loop.
        /// </summary>
        private void miSearch2_Click(object sender, EventArgs e)
        {
            // The start and end inputs accept 0 to 100; the step accepts 0.001 to 1. Cancelling
            // any of the three prompts aborts before anything is computed.
            var start = InputBox.InputDouble("Start value (%)", 100, 0, 100);
            if (start == null) return;
            var end = InputBox.InputDouble("End value (%)", 0, 0, 100);
            if (end == null) return;
            var step = InputBox.InputDouble("Step", 1, 0.001, 1);
            if (step == null) return;
            // After this swap start is at least end, so the iteration count (start-end)/step is
            // never negative. The sweep therefore always runs downward whichever order the user
            // typed.
            if (start < end)
                ValvivioLib.Swap(ref start, ref end);

            Roi roi = getCurrentRoi();
            double max = ValvivioLib.Max(Matrix.GetFloatValues(roi));
            // The seed is the first point in GetAllPoint order whose value equals the ROI maximum,
            // so with ties the earliest point wins.
            var seed = Array.Find(roi.GetAllPoint(), p => Matrix.GetFloatValue(p) == max);
            int seed_ad = Matrix.GetVAddress(seed.X, seed.Y, seed.Z);

            // The column header is reported as the first progress line and also heads the log, so
            // both views share the same columns.
            var resultCsv = "Thresh%\tNum_voxels\tVolume(ml)\tSum_SUV\tSUV_Volume(ml)\tRatio";
            var log = (Config.RegionGrowingIsAdaptive?"Adaptive":"Simple") + " region-growing method search result\r\n"
                + Matrix.ToShortString() + "\r\nSeed: "+seed.ToString()+"\r\n\r\n" // header for log
                + resultCsv+"\r\n";

            // Holds the voxel count of every completed row so the ratio column can divide by the
            // previous row's count.
            var numOfVoxelsList = new List<int>();

            ProgressReportForm f = new ProgressReportForm("Region-growing");
            var act = new Action<object, DoWorkEventArgs>((s, e2) =>
            {
                f.Bgw.ReportProgress(0, resultCsv);

                // The condition is strict, so the end value itself is never reached. With start
                // 100, end 0 and step 1, cnt runs 0..99 and thresholds go 100% down to 1%. With
                // step 0.3, cnt runs 0..333 and the last threshold is 0.1%.
                for (int cnt = 0; cnt < (start.Value - end.Value) / step.Value; cnt++)
                {
                    if (f.Bgw.CancellationPending) { e2.Cancel = true; break; }

                    // Process
                    double thresh = (start.Value / 100D) - ((step.Value * cnt) / 100D);
                    // thresh is a fraction, not a percentage. For example, start 100, step 1 and
                    // cnt 5 give 0.95.
                    var res = Matrix.RegionGrowing2(seed_ad, thresh);
                    int np = 0;
                    double sumSUV = 0;
                    for (int i = 0; i < res.Length; i++)
                    {
                        // Only Boundary and Grown voxels are counted and summed, so voxels in any
                        // other state, including Seed, are left out of np and sumSUV.
                        if (res[i] == (byte)RegionGrowingState.Boundary ||
                            res[i] == (byte)RegionGrowingState.Grown)
                        {
                            np++;
                            sumSUV += Matrix.GetFloatValue(i);
                        }
                    }
                    // Multiplies the voxel count by the three pixel sizes and divides by 1000, so
                    // with sizes in mm the result is in ml, matching the Volume(ml) column.
                    double volume = np * Matrix.Px * Matrix.Py * Matrix.Pz / 1000;
                    // The first row's ratio is fixed at 1. Later rows divide by the previous row's
                    // count, so 120 voxels after 100 gives 1.2.
                    double ratio = cnt == 0 ? 1D : (double)np / (double)numOfVoxelsList[numOfVoxelsList.Count - 1];

                    // The fifth column is volume times the mean value per voxel (sumSUV/np).
                    string newline = String.Format("{0}\t{1}\t{2:0.0000}\t{3:0.0000}\t{4:0.0000}\t{5:0.0000}",
                        thresh * 100, np, volume, sumSUV, volume * sumSUV / np, ratio);
                    // Progress is the completed fraction of the iteration count, so cnt 50 of 100
                    // reports 50.
                    f.Bgw.ReportProgress((int)(100 * cnt / ((start.Value - end.Value) / step.Value)), newline);

                    log += newline + "\r\n";

                    // The count is appended only after the ratio is computed, so the ratio always
                    // refers to the row before.
                    numOfVoxelsList.Add(np);

                    // The check comes after the row is logged, so the row that crosses the limit
                    // still appears in the output, followed by the abort message.
                    if (volume > Config.RegionGrowingAutomaticStopVolumeML)
                    {
                        string abortmsg = "Process was aborted since Current Volume > " + Config.RegionGrowingAutomaticStopVolumeML + " ml";
                        f.Bgw.ReportProgress(0, abortmsg);
                        log += abortmsg + "\r\n";
                        break;
                    }
                }

                // The RG subdirectory is created on demand. The file name joins the patient name,
                // the method and a timestamp, so repeated runs write separate files.
                string dir = Constants.OutputDir + "RG\\";
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                string logFilePath = dir + Matrix.PatientName + "_" + (Config.RegionGrowingIsAdaptive ? "adaptive" : "simple") +
                        "_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".txt";
                using (var sw = new StreamWriter(logFilePath, false)) { sw.Write(log); }
            });
            // Nothing here calls RunWorkerAsync; the lambda runs only when the progress form's
            // worker is started. The lambda captures log and numOfVoxelsList and changes them on
            // that worker thread.
            f.Bgw.DoWork += new DoWorkEventHandler(act);
            f.Owner = this;
            f.Show();
        }

        // Tab:Region Growing
        private void btRGapply2_Click(object sender, EventArgs e)
        {
            // Seed = Point of Maximum SUV in roi
            Roi roi = getCurrentRoi();
            // The seed is chosen the same way as in the sweep: the first ROI point equal to the
            // ROI maximum.
            double max = ValvivioLib.Max(Matrix.GetFloatValues(roi));
            var seed = Array.Find(roi.GetAllPoint(), p => Matrix.GetFloatValue(p) == max);

            // The prompt takes a percentage from 1 to 100 (default 50), which is divided by 100
            // before it goes to RGapply.
            var thresh = InputBox.InputDouble("Input threshold (%)", 50, 1, 100);
            if (thresh == null) return;

            int seed_ad = Matrix.GetVAddress(seed.X, seed.Y, seed.Z);
            // Turns the mask display on so the painted region is visible after display runs.
            miMask.Checked = true;
            RGapply(seed_ad, thresh.Value / 100.0);
        }
        /// <summary>
        /// Paints the whole mask from one region-growing result: Boundary and Grown voxels become
        /// white, Seed becomes blue, and every other voxel becomes transparent. Any earlier mask
        /// content is therefore overwritten wherever res has an entry.
        /// </summary>
        private void RGapply(int seed_ad, double thresh)
        {
            var res = Matrix.RegionGrowing2(seed_ad, thresh);
            for (int i = 0; i < res.Length; i++)
            {
                if (res[i] == (byte)RegionGrowingState.Boundary ||
                    res[i] == (byte)RegionGrowingState.Grown)
                {
                    BrRoi.V[i] = (byte)MaskColor.White;
                }
                else if (res[i] == (byte)RegionGrowingState.Seed)
                    BrRoi.V[i] = (byte)MaskColor.Blue;
                else
                {
                    BrRoi.V[i] = (byte)MaskColor.Transparent;
                }
            }
            display();
        }

        // Tab:Region of Interest
        private void btRoiExtension_Click(object sender, EventArgs e)
        {
            // Only box ROIs are changed. Other shapes return without redrawing.
            var roi = getCurrentRoi();
            if (roi.Sp != Roi.Shape.Box) return;

            // Grows the box by one slice at each end along Z: a box spanning Z 10..20 becomes
            // 9..21, and X and Y stay unchanged.
            roi.Points[0] = new Point3D(roi.Points[0].X, roi.Points[0].Y, roi.Points[0].Z - 1);
            roi.Points[1] = new Point3D(roi.Points[1].X, roi.Points[1].Y, roi.Points[1].Z + 1);
            display();
        }
        private void miSetRoiAtGravityCenter_Click(object sender, EventArgs e)
        {
            // Places a CircleA ROI of size 10 named "G" at the point returned by GetGravityCenter,
            // makes it current through setRoi, then redraws.
            Point3D p = Matrix.GetGravityCenter();
            Roi roi = new Roi(p, 10, Roi.Shape.CircleA, "G");
            setRoi(roi);
            display();
        }

        /// <summary>
        /// Averages the per-ROI means for the current Frame, so every ROI counts equally whatever
        /// its size. Two ROIs with means 2 and 4 give 3 even if one holds far more voxels. The
        /// result is shown and also copied to the clipboard.
        /// </summary>
        private void miMeanAllRoi_Click(object sender, EventArgs e)
        {
            float sum = 0;
            foreach (var roi in RoiList)
            {
                float[] avArray = Matrix.GetFloatValues(roi, Frame);
                sum += ValvivioLib.Mean(avArray);
            }
            float mean = sum / RoiList.Count;
            MessageBox.Show(string.Format("Mean = {0:0.00}", mean));
            System.Windows.Forms.Clipboard.SetText(mean.ToString());
        }
        /// <summary>
        /// Writes one tab-separated line per ROI voxel (x, y, z and the value read with frame
        /// argument 0) and hands the text to MakeTempTextFile.
        /// </summary>
        private void miVoxelList_Click(object sender, EventArgs e)
        {
            Roi roi = getCurrentRoi();
            Point3D[] pArray = roi.GetAllPoint();
            StringBuilder sb = new StringBuilder();
            foreach (Point3D p in pArray)
            {
                sb.Append(string.Format("{0}\t{1}\t{2}\t{3}\r\n", p.X, p.Y, p.Z, Matrix.GetFloatValue(p, 0)));
            }
            ValvivioLib.MakeTempTextFile(sb.ToString());
        }
        /// <summary>
        /// Builds a 100-bin histogram of the current ROI's values. Each output line holds a bin
        /// index and its count; the bin edges are decided by ValvivioLib.Histogram.
        /// </summary>
        private void miHistogramRoi_Click(object sender, EventArgs e)
        {
            Roi roi = getCurrentRoi();
            if (roi == null) return;
            float[] floatArray = Matrix.GetFloatValues(roi);
            int[] hgArray = ValvivioLib.Histogram(floatArray, 100);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hgArray.Length; i++)
            {
                sb.Append(String.Format("{0}\t{1}\r\n", i, hgArray[i]));
            }
            ValvivioLib.MakeTempTextFile(sb.ToString());
        }

        /// <summary>
        /// Same histogram output as the ROI version, but its input is every voxel whose mask entry
        /// is white, such as a region painted by region growing or background thresholding.
        /// </summary>
        private void miHistogram_Click(object sender, EventArgs e)
        {
            var floatList = new List<double>();
            for (int v = 0; v < Matrix.Length; v++)
            {
                if (BrRoi.V[v] == (byte)MaskColor.White)
                    floatList.Add(Matrix.GetFloatValue(v));
            }
            int[] hgArray = ValvivioLib.Histogram(floatList.ToArray(), 100);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hgArray.Length; i++)
            {
                sb.Append(String.Format("{0}\t{1}\r\n", i, hgArray[i]));
            }
            ValvivioLib.MakeTempTextFile(sb.ToString());
        }

        /// <summary>
        /// Builds a new volume whose Y size is the source Z size and whose Z size is the frame
        /// count, with one frame. Each projection fills the next block of voxels. Mode 0 requests
        /// the maximum projection and mode 1 the sum.
        /// </summary>
        private void miProjection_Click(object sender, EventArgs e)
        {
            var mode = InputBox.InputInt("0: MIP  1: sum", 0, 0, 1);
            if (mode == null) return;

            var frames = InputBox.InputInt("frames", 10, 1, 360);
            if (frames == null) return;
            // The new volume starts from CloneWithoutVd, gets its sizes changed, and only then
            // allocates its data with CreateBlankVd, so the allocation uses the new sizes.
            var v = Matrix.CloneWithoutVd();
            v.Ny = Matrix.Nz;
            v.Nz = (short)frames.Value;
            v.Nf = 1;
            v.CreateBlankVd();

            // The address keeps running across frames, so frame i's projection follows frame i-1's
            // in the new volume's data.
            int address = 0;
            for (int frame = 0; frame < frames.Value; frame++)
            {
                // The last Transform argument is frame*360/frames, so 10 frames use 0, 36, ...,
                // 324.
                var tm = Matrix.Transform(0, 0, 0, 0, 0, (double)frame * 360 / (double)frames.Value);
                var floatList = tm.ProjectionY_short(mode != null && mode == 0);
                for (int i = 0; i < floatList.Length; i++)
                {
                    v.SetFloatValue(address, floatList[i]);
                    address++;
                }
                MainForm.Report("frame#" + frame + " finished");
            }

            // The result is saved in PRA format to a new temporary file and also opened in a
            // separate ViewForm.
            string path = Path.GetTempFileName();
            v.SaveAsPRAformat(path);
            MainForm.Report("Saved as " + path);
            new ViewForm(new Volume[] { v }).Show();
        }

        // Interpolation Accuracy and Speed Test
        private void miInterpolationTest_Click(object sender, EventArgs e)
        {
            MainForm.Report("Interpolation test");

            // The fixed seed 1 makes the sampled points the same on every run. x and y fall in
            // [50,150) and z in [20,40).
            var rand = new Random(1);
            double sum = 0;
            for (int i = 0; i < 100; i++)
            {
                float x = 50 + (float)rand.NextDouble() * 100;
                float y = 50 + (float)rand.NextDouble() * 100;
                float z = 20 + (float)rand.NextDouble() * 20;
                float std = Matrix.GetInterpolatedFloatValue_Standard(x, y, z);
                MainForm.Report(String.Format("GetInterpolatedShortValue({0},{1},{2})={3})", x, y, z, std));
                float new2 = Matrix.GetInterpolatedFloatValue_Fastest(x, y, z);
                MainForm.Report(String.Format("GetInterpolatedShortValue4({0},{1},{2})={3})", x, y, z, new2));
                // Percentage difference of the fast interpolator relative to the standard one. For
                // example, 10.2 against 10 gives 2; the mean over the 100 samples is reported
                // after the loop.
                float difference = (new2 - std) / std * 100;
                sum += difference;
                MainForm.Report(String.Format("%difference[(B-A)/A) = {0}", difference));
            }
            MainForm.Report(String.Format("Mean %difference[(B-A)/A) = {0}", sum / 100));

            // Each timing loop makes 10,000,000 calls and discards the results. Both loops keep
            // drawing from the same generator, so they use different points.
            int n = 10000000;
            // Experiment 1
            Stopwatch sw = new Stopwatch();
            sw.Start();
            for (int i = 0; i < n; i++)
            {
                float x = 50 + (float)rand.NextDouble() * 100;
                float y = 50 + (float)rand.NextDouble() * 100;
                float z = 20 + (float)rand.NextDouble() * 20;
                Matrix.GetInterpolatedFloatValue_Standard(x, y, z);
            }
            sw.Stop();
            MainForm.Report(String.Format("1: {0}msec", sw.ElapsedMilliseconds));
            sw.Reset();
            sw.Start();
            for (int i = 0; i < n; i++)
            {
                float x = 50 + (float)rand.NextDouble() * 100;
                float y = 50 + (float)rand.NextDouble() * 100;
                float z = 20 + (float)rand.NextDouble() * 20;
                Matrix.GetInterpolatedFloatValue_Fastest(x, y, z);
            }
            sw.Stop();
            MainForm.Report(String.Format("2: {0}msec", sw.ElapsedMilliseconds));
        }

        // Frame Rotation Speed Test
        private void btRotationSpeedTest(object sender, EventArgs e)
        {
            MainForm.Report("Rotation Speed Test: 10 times rotation (1 degree around X axis)");
            int n = 10;
            var rotmat = TMatrix.RotateX(1);

            Stopwatch sw = new Stopwatch();
            sw.Start();
            for (int i = 0; i < n; i++)
            {
                Matrix.Transform(rotmat, 0, new Point3D(0, 0, 0), 0, new Point3D(255, 255, 62));
            }
            sw.Stop();
            MainForm.Report(String.Format("1: {0}msec", sw.ElapsedMilliseconds));
            sw.Reset();
            sw.Start();
            for (int i = 0; i < n; i++)
            {
                Matrix.Transform_singlethread(rotmat, 0, new Point3D(0, 0, 0), 0, new Point3D(255, 255, 62));
            }
            sw.Stop();
            MainForm.Report(String.Format("2: {0}msec", sw.ElapsedMilliseconds));
        }

        // Tab:Image Correction > Rotation
        private void cbEnabledShiftNRotation_CheckedChanged(object sender, EventArgs e)
        {
            // A single checkbox enables or disables all six shift and rotation inputs together
            // with the apply button.
            numShiftX.Enabled = numShiftY.Enabled = numShiftZ.Enabled
                = numRotateX.Enabled = numRotateY.Enabled = numRotateZ.Enabled = btApply.Enabled = cbEnabledShiftRotation.Checked;
        }

        /// <summary>
        /// Marks mask voxels from a tab-style coordinate table. The first row is dropped, and the
        /// chosen level (1..5) selects column level+3, i.e. columns 4 to 8. The distinct labels in
        /// that column are offered for selection, and every row carrying the chosen label has its
        /// integer coordinates in columns 10, 11 and 12 painted white.
        /// </summary>
        private void miOpenTalairach_Click(object sender, EventArgs e)
        {
            //open dialog
            openFileDialog1.InitialDirectory = @"D:\Users\Administrator\Desktop";
            openFileDialog1.FileName = "xyz.td.txt";
            openFileDialog1.DefaultExt = "";
            DialogResult res = openFileDialog1.ShowDialog();

            if (res == DialogResult.OK)
            {
                //read
                var strTable = ValvivioLib.ReadTextTable(openFileDialog1.FileName);
                // Removes the first row before labels are collected, so it never appears as a
                // choice or marks a voxel.
                strTable.RemoveAt(0);

                var level = InputBox.InputInt("Level", 1, 1, 5);
                if (level == null) return;
                var column = level.Value + 3;
                var arr = new List<string>();
                foreach (var strArray in strTable)
                {
                    // Rows too short to have the selected column are skipped both here and in the
                    // filter predicate.
                    if (strArray.Length <= column) continue;
                    if (!arr.Contains(strArray[column])) arr.Add(strArray[column]);
                }
                string menu = "";
                for (int i = 0; i < arr.Count; i++)
                {
                    menu += string.Format("{0}: {1}\r\n", i, arr[i]);
                }
                var keyIndex = InputBox.InputInt("Select a keyword\r\n" + menu, 0, 0, arr.Count - 1);
                if (keyIndex == null) return;


                //フィルタ
                string key = arr[keyIndex.Value];
                Predicate<string[]> func = x => x.Length > column && x[column] == key;
                foreach (string[] strArray in strTable.FindAll(func))
                {
                    int x = Int32.Parse(strArray[10]);
                    int y = Int32.Parse(strArray[11]);
                    int z = Int32.Parse(strArray[12]);
                    var vad = Matrix.GetVAddress(x, y, z);
                    // Painting only sets voxels to white and clears nothing, so marks from earlier
                    // selections remain.
                    BrRoi.V[vad] = (byte)MaskColor.White;
                }
            }
            display();
        }

        /// <summary>
        /// Rotates the volume about Z by 360/n degrees n times, each step rotating the previous
        /// result. The final volume is back at the starting orientation and shows only the
        /// accumulated resampling change. For n=10 each step is 36 degrees.
        /// </summary>
        private void miRotationDegradationTest_Click(object sender, EventArgs e)
        {
            var num = InputBox.InputInt("n times rotation results in 360 degree rotation (360/n per rotation) around Z axis", 10, 1, 360);
            if (num == null) return;
            float rotz = (float)360 / num.Value;
            var f = new ProgressReportForm("Region-growing");
            Volume v = Matrix;
            var act = new Action<object, DoWorkEventArgs>((s, e2) =>
            {
                int n = 0;
                while (n < num.Value)
                {
                    v = v.RotateZ(rotz);
                    // Cancellation is checked after each rotation. A cancelled run stops early,
                    // and the completion handler then leaves the shown volume unchanged.
                    if (f.Bgw.CancellationPending) { e2.Cancel = true; return; }
                    // Progress is n*100/num, so with 10 rotations it reports 0, 10, ..., 90.
                    f.Bgw.ReportProgress(n * 100 / num.Value, n.ToString());
                    n++;
                }
            });
            f.Bgw.DoWork += new DoWorkEventHandler(act);
            // The rotated volume replaces the shown one (Undo returns to the original for comparison).
            f.Bgw.RunWorkerCompleted += (s, e2) => { if (!e2.Cancelled && e2.Error == null) replace(v, -1); };
            f.Owner = this;
            f.Show();
        }

        private void toolStripMenuItem6_Click(object sender, EventArgs e)
        {
            // Writes a test ramp into the first 1000 voxels, from -4.999 at i=0 to 4.991 at i=999.
            for (int i = 0; i < 1000; i++) Matrix.SetFloatValue(i, (float)i / 100 - 5 + 0.001F);
            float d = 0F;
            // Then writes a checkerboard through SetFloatValue(0, x, y, 1, d): d is 1 where x+y is
            // odd and 0 otherwise. No display call follows, so the view is not redrawn here.
            for (int y = 0; y < Matrix.Ny; y++)
                for (int x = 0; x < Matrix.Nx; x++)
                {
                    if ((x + y) % 2 == 1) d = 1F; else d = 0;
                    Matrix.SetFloatValue(0, x, y, 1, d);
                }
        }

        /// <summary>
        /// Saves all or part of FullBmp as a BMP file. Mode 1 keeps the area right of LEFT and
        /// below TOP, and mode 2 keeps a strip LEFT wide and 570 high starting at TOP. Both offsets
        /// are zero, so they do not change the crops.
        /// </summary>
        private void miSaveAPicture_Click(object sender, EventArgs e)
        {
            const int offsetX = 0; // padding to the left
            const int offsetY = 0; // padding to the top

            var mode = InputBox.InputInt("Select:\r\n0: Full capture\r\n1: Image only\r\n2: Color bar only", 0, 0, 2);
            if (mode == null) return;
            DialogResult res = saveFileDialog1.ShowDialog();
            // Only Cancel aborts. Any other dialog result goes on to save under the chosen name.
            if (res == DialogResult.Cancel) return;

            Bitmap bmp;
            Graphics g;
            switch (mode.Value)
            {
                case 0: // take a full screenshot
                    bmp = FullBmp;
                    break;
                case 1: // get image part only
                    bmp = new Bitmap(panelMain.Width - LEFT - offsetX, panelMain.Height - TOP - offsetY, PixelFormat.Format24bppRgb);
                    g = Graphics.FromImage(bmp);
                    g.DrawImage(FullBmp, new Rectangle(0, 0, bmp.Width, bmp.Height), new Rectangle(LEFT, TOP, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                    break;
                case 2: // get color bar part only
                    bmp = new Bitmap(LEFT - offsetX, 570 - offsetY, PixelFormat.Format24bppRgb);
                    g = Graphics.FromImage(bmp);
                    g.DrawImage(FullBmp, new Rectangle(0, 0, bmp.Width, bmp.Height), new Rectangle(0, TOP, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                    break;
                default: // take a full screenshot
                    bmp = FullBmp;
                    break;
            }
            // ImageFormat.Bmp is used whatever extension the chosen file name has.
            bmp.Save(saveFileDialog1.FileName, ImageFormat.Bmp);
        }
        #endregion

        #region Filtering

        private void tabPage5_Click(object sender, EventArgs e)
        {
        }

        private void miToolbox_Click(object sender, EventArgs e)
        {
            panelLeftSide.Visible = miToolbox.Checked;
        }

        private void miShowMenu_Click(object sender, EventArgs e)
        {
            menuStrip1.Visible = statusBar.Visible = miShowMenu.Checked;
        }

        private void btOptimizeN_Click(object sender, EventArgs e)
        {
            // Recomputes the tile grid from getOptimumTileXY and rebuilds the cells before
            // redrawing.
            Point tileXY = getOptimumTileXY();
            initCells(tileXY.X, tileXY.Y);
            display();
        }

        #region filter

        private void btUpdateFilterList_Click(object sender, EventArgs e)
        {
            updateFilterList();
        }

        /// <summary>
        /// Lists every file name in the filter directory, with no filter on extension.
        /// </summary>
        private void updateFilterList()
        {
            this.lbFilter.Items.Clear();
            DirectoryInfo di = new DirectoryInfo(Constants.FilterDir);
            foreach (FileInfo fi in di.GetFiles())
            {
                lbFilter.Items.Add(fi.Name);
            }
        }

        /// <summary>
        /// A filter file's first line, compared in lower case, selects the format. With "real", all
        /// comma- or tab-separated numbers form a cubic kernel. With "freq", each line holding
        /// exactly two numbers becomes one complex coefficient. Any other first line applies
        /// nothing.
        /// </summary>
        private void btApplyFilter_Click(object sender, EventArgs e)
        {
            // The power-of-two size check applies only when the Fourier-space button was pressed,
            // and it runs before the filter file is read.
            if (sender == btApplyFilterInFourierSpace)
            {
                if (!ValvivioLib.check2n(new int[] { Matrix.Nx, Matrix.Ny, Matrix.Nz }))
                {
                    MessageBox.Show("Matrix size of each direction (x,y,z) must be 2^n.");
                    return;
                }
            }

            //set filter
            if (lbFilter.SelectedItem == null) return;
            using (StreamReader sr = new StreamReader(Constants.FilterDir + lbFilter.SelectedItem.ToString()))
            {
                var line = sr.ReadLine().ToLower();
                if (line == "real")
                {
                    List<double> filterReal = new List<double>();
                    while (!sr.EndOfStream)
                    {
                        // Tabs are turned into commas so both separators work. Empty fields, such
                        // as those left by a trailing comma, are skipped below.
                        var s = sr.ReadLine().Replace('\t', ',').Split(',');
                        if (s.Length == 0) continue;
                        foreach (var v in s)
                        {
                            if (v != "")
                                filterReal.Add(Double.Parse(v));
                        }
                    }

                    // The code treats 0 as "not an odd cube". Counts such as 27 (3x3x3) or 125
                    // (5x5x5) pass.
                    int dim = ValvivioLib.GetCubicRootOdd(filterReal.Count);
                    if (dim == 0)
                    {
                        MessageBox.Show("Filter error: not an odd cubic filter", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else
                    {
                        // The real-space button convolves directly. Any other sender reaching this
                        // point, which is the Fourier button, applies the same kernel through
                        // Apply3DFilterInFourierSpace.
                        if (sender == btApplyFilterInRealSpace)
                            replace(Matrix.ApplyFilterInRealSpace(filterReal.ToArray()));
                        else
                            replace(Matrix.Apply3DFilterInFourierSpace(filterReal.ToArray()));
                    }
                }
                else if (line == "freq")
                {
                    List<Complex> filterCmp = new List<Complex>();
                    while (!sr.EndOfStream)
                    {
                        var s = sr.ReadLine().Replace('\t', ',').Split(',');
                        if (s.Length != 2) continue;
                        filterCmp.Add(new Complex(Double.Parse(s[0]), Double.Parse(s[1])));
                    }
                    replace(Matrix.FreqFilter(filterCmp.ToArray()));
                }
            } //StreamReader
        }

        private void calcReverseFilter_Click(object sender, EventArgs ev)
        {
            MessageBox.Show("underconstruction");
        }

        #endregion

        private void bt2n_Click(object sender, EventArgs e)
        {
            // The volume returned by Expand2n replaces the shown one.
            replace(Matrix.Expand2n());
        }

        private void btEditFilter_Click(object sender, EventArgs e)
        {
            // Any exception, including the one thrown when no filter is selected, is swallowed, so
            // the button then does nothing.
            try
            {
                var path = Constants.FilterDir + lbFilter.SelectedItem.ToString();
                ValvivioLib.OpenWithShell(path);
            }
            catch { }
        }
        #endregion

        #region Filtering

        private void button2_Click_1(object sender, EventArgs e)
        {
            MessageBox.Show("Out of order");
        }

        private void button3_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Out of order");
        }

        private void btMedian_Click_1(object sender, EventArgs e)
        {
            // The result of Median3 replaces the shown volume.
            replace(Matrix.Median3());
        }

        /// <summary>
        /// Thresholds the current ROI against a background-adjusted level. Ibg is the mean of ROI
        /// values at or above max*Ixx. A voxel is painted white when its value is at least Ibg*e +
        /// Ibgd. For example, with max 10, Ixx 0.7, a mean of 8.5 for the values at or above 7, e
        /// 0.5 and Ibgd 1, the cutoff is 5.25.
        /// </summary>
        private void btTbgdApply_Click(object sender, EventArgs e)
        {
            Roi roi = getCurrentRoi();
            var suv_values = Matrix.GetFloatValues(roi);

            //設定情報の読み込み
            var tbgd_s_i = InputBox.InputDouble("Input background (Ibgd)", Config.DefaultIbgd, 0, 100000000);//バックグラウンド
            // Cancelling any of the three prompts returns before the mask is touched.
            if (tbgd_s_i == null) return;
            var maxthresh = InputBox.InputDouble("Input threshold (Ixx)", 0.7, 0, 1);
            if (maxthresh == null) return;
            var tbgd_e = InputBox.InputDouble("Input threshold (e)", 0.5, 0, 1);//係数e 
            if (tbgd_e == null) return;

            //最大値
            double max = ValvivioLib.Max(suv_values);
            //平均値
            double Ibg = suv_values.Where(x => x >= max * maxthresh).Average();

            Point3D[] allPointArray = roi.GetAllPoint();
            // Counts only the voxels painted by this run. The mask is not cleared first, so white
            // voxels from earlier operations stay.
            int tbgdCounter = 0;
            foreach (Point3D p in allPointArray)
            {
                float suv = Matrix.GetFloatValue(p);
                if (suv >= Ibg* tbgd_e + tbgd_s_i)//判定式
                {
                    BrRoi.V[Matrix.GetVAddress(p.X, p.Y, p.Z)] = (byte)MaskColor.White;
                    tbgdCounter++;

                }
            }
            miMask.Checked = true;


            // Uses the same volume formula as the region-growing sweep: voxel count times the
            // three pixel sizes, divided by 1000.
            var volume = tbgdCounter * Matrix.Px * Matrix.Py * Matrix.Pz / 1000;//volume(ml)
            MainForm.Report("Voxels: " + tbgdCounter + "  Volume: " + volume);

            //ヒストグラム出力
            StringBuilder sb = new StringBuilder();

            // Writes the raw ROI values, one per line, rather than binned counts.
            foreach (float suv in suv_values)
            {
                sb.Append(suv.ToString()).Append("\r\n");
            }

            ValvivioLib.MakeTempTextFile(sb.ToString());

            display();
        }

        #endregion
    }
}
