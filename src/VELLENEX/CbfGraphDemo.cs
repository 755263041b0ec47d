/*
 * Builds all of its controls in code and takes the info file path from a drop. On Fit it reads
 * that file with GasDataReader, loads the CO2 volume and a CBV volume scaled from the CO volume,
 * and fits one voxel with CalcCbf. The fitted values go into CalcCbf.Curves, whose three arrays
 * hold the time axis, the measured curve and the model curve. GraphPanel keeps the curves in X1/Y1
 * and X2/Y2 and draws them again whenever it is resized.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VELLENEX
{
    /// <summary>
    /// CBF NLS デモ。ガス情報ファイル (GasDataReader 形式) の CO2 動態から 1 ボクセルを選び、
    /// CalcCbf (Powell 法) で当てはめて、実測 (黒) とモデル (赤) の曲線を描く。
    /// </summary>
    public class CbfGraphDemo : Form
    {
        private TextBox tbInfoFile;
        private NumericUpDown numX, numY, numZ;
        private Button btFit;
        private Label lblResult;
        private GraphPanel graphPanel1;

        public CbfGraphDemo()
        {
            Text = "CBF NLS Demo";
            ClientSize = new Size(640, 480);
            AllowDrop = true;
            DragEnter += (s, e) => e.Effect = DragDropEffects.All;
            DragDrop += CbfGraphDemo_DragDrop;

            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 60;

            Label l1 = new Label();
            l1.Text = "Info file (drop here):";
            l1.SetBounds(8, 10, 120, 20);
            tbInfoFile = new TextBox();
            tbInfoFile.SetBounds(130, 8, 500, 20);
            tbInfoFile.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            top.Controls.Add(l1);
            top.Controls.Add(tbInfoFile);

            numX = addNum(top, "X", 8);
            numY = addNum(top, "Y", 98);
            numZ = addNum(top, "Z", 188);

            btFit = new Button();
            btFit.Text = "Fit";
            btFit.SetBounds(280, 33, 75, 23);
            btFit.Click += btFit_Click;
            top.Controls.Add(btFit);

            lblResult = new Label();
            lblResult.Dock = DockStyle.Bottom;
            lblResult.Height = 40;

            graphPanel1 = new GraphPanel();
            graphPanel1.Dock = DockStyle.Fill;
            // Redraws on resize only after a fit has filled X1; before that there is nothing to
            // draw.
            graphPanel1.SizeChanged += (s, e) => { if (graphPanel1.X1 != null) graphPanel1.Draw(); };

            Controls.Add(graphPanel1);
            Controls.Add(lblResult);
            // The Fill panel is added first and the Top panel last; WinForms docks in reverse
            // z-order, so the top strip and the bottom label take their space and the graph gets
            // the rest.
            Controls.Add(top);
        }

        private NumericUpDown addNum(Control parent, string name, int left)
        {
            Label l = new Label();
            l.Text = name;
            l.SetBounds(left, 36, 16, 20);
            NumericUpDown n = new NumericUpDown();
            n.SetBounds(left + 18, 33, 60, 20);
            // 1023 is only a starting bound; btFit_Click narrows each maximum to the size of the
            // loaded volume.
            n.Maximum = 1023;
            parent.Controls.Add(l);
            parent.Controls.Add(n);
            return n;
        }

        private void CbfGraphDemo_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (files == null) return;
            // Only the first dropped file is used, and the rest are ignored.
            tbInfoFile.Text = files[0];
        }

        private void btFit_Click(object sender, EventArgs e)
        {
            // Only an empty box is checked here.
            if (tbInfoFile.Text == "")
            {
                MessageBox.Show("No information file.");
                return;
            }

            GasDataReader reader = new GasDataReader();
            reader.Read(tbInfoFile.Text);

            Volume co2 = new Volume(reader.CO2File);
            // CBV は GasSlowBolus の CBV と同じ式で CO 画像から作る
            Volume cbv = new Volume(reader.COFile);
            // Factor = CalibFac / (CO / 0.247) / 0.85 * 100; for example, CalibFac 1 and CO 0.247
            // give 1 / 1 / 0.85 * 100 ≈ 117.6.
            cbv.Multiply((float)(reader.CalibFac / (reader.CO / 0.247) / 0.85 * 100));

            // Maxima are set before Value is read, and NumericUpDown clamps a larger Value down to
            // the new Maximum, so x, y and z always index inside co2.
            numX.Maximum = co2.Nx - 1;
            numY.Maximum = co2.Ny - 1;
            numZ.Maximum = co2.Nz - 1;
            int x = (int)numX.Value, y = (int)numY.Value, z = (int)numZ.Value;

            CalcCbf calc = new CalcCbf
            {
                CO2Matrix = co2,
                CbvMatrix = cbv,
                Times = reader.CO2time,
                BloodData = reader.CO2count
            };
            double[][] result = calc.Calculate(x, 1, y, 1, z, 1);

            // CBF is divided by 1.05 before the curves are built, while the label shows the
            // undivided result[0][0].
            double[][] curves = calc.Curves(result[0][0] / 1.05, result[1][0]);
            // A null from Curves is reported as a background voxel using the threshold shown in
            // the text, and the graph keeps whatever it showed before.
            if (curves == null)
            {
                lblResult.Text = string.Format("({0},{1},{2}): background voxel (max < 15000), not fitted.", x, y, z);
                return;
            }

            // The measured and model curves share curves[0] as their x values.
            graphPanel1.X1 = curves[0];
            graphPanel1.Y1 = curves[1];
            graphPanel1.X2 = curves[0];
            graphPanel1.Y2 = curves[2];
            graphPanel1.Draw();

            // CBV is read from frame 0 of the scaled volume and divided by 100, which undoes the
            // *100 in the scaling above.
            lblResult.Text = string.Format(
                "({0},{1},{2})  CBF = {3:0.000} ml/g/min   p = {4:0.000}   CBV = {5:0.000} ml/g\r\nblack: measured (delayed, 1-s grid), red: fitted model; x: seconds",
                x, y, z, result[0][0], result[1][0], cbv.GetFloatValue(x, y, z, 0) / 100);
        }
    }
}
