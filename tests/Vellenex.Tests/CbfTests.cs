/*
 * xUnit tests that drive three CBF windows the way a user would. Files are dropped by invoking
 * Control.OnDragDrop, private controls are set and read by reflection, and click handlers are
 * called directly. MakeGasStudy writes a synthetic study into each test's own temporary folder,
 * with K1 and p known for every voxel, so the maps the windows write can be checked against the
 * values they were built from. Dispose closes every open form and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using VELLENEX;
using Xunit;

// CBF jobs on a small gas study made from CalcCbf's model: K1 = 0.2 + 0.1x, p = 0.8, CBV 4 %.
public class CbfTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets a fresh folder.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "cbf" + Guid.NewGuid().ToString("N"));

    public CbfTests() { Directory.CreateDirectory(dir); }

    public void Dispose()
    {
        // ToList takes a copy first, because disposing a form removes it from OpenForms while the
        // loop is running.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Reads a private instance field by name. A wrong name makes GetField return null, and the
    /// test then fails with an exception.
    /// </summary>
    static T Field<T>(object o, string n) { return (T)o.GetType().GetField(n, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }
    /// <summary>
    /// Calls a private event handler with a null sender, the way a click would reach it.
    /// </summary>
    static void Call(object o, string m) { o.GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { null, EventArgs.Empty }); }
    static void Drop(Control c, string p)
    {
        // OnDragDrop is protected, so it is invoked by reflection with a FileDrop payload holding
        // the one path.
        typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] {
            new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { p }), 0, 0, 0, DragDropEffects.All, DragDropEffects.All) });
    }
    // Answers the next message box with r.
    static void Answer(DialogResult r)
    {
        // A WinForms timer ticks on the UI thread while the modal box runs its own message loop.
        // It polls every 100 ms until a form whose type name is MessageBoxForm appears. Setting
        // DialogResult then closes that form, and the timer is disposed.
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) => { var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm"); if (box != null) { t.Dispose(); box.DialogResult = r; } };
        t.Start();
    }
    static void Near(double expected, string file, int x, int z, double tol)
    {
        // Reads frame 0 at row y = 1. MakeGasStudy gives both rows the same value, so the choice
        // of row does not matter.
        Assert.InRange(new Volume(file).GetFloatValue(x, 1, z, 0), expected - tol, expected + tol);
    }

    // Info file, blood curve and CO/CO2/O2 volumes (4x2x2, 17 frames; OEF 0.4) saved by Volume.
    string MakeGasStudy()
    {
        // Each section is a bracketed header followed by its values. The CO2 section lists 72
        // "time value" rows from 5 to 360 s: zero before 20 s, then rising toward 60000 with a 40
        // s constant. For example, t = 60 gives 60000·(1−e⁻¹) ≈ 37927.
        var info = new StringBuilder("[CO]\r\n5000\r\n[CO2]\r\n");
        var cb = new double[361];
        for (int t = 5; t <= 360; t += 5) info.AppendFormat("{0} {1}\r\n", t, t < 20 ? 0 : 60000 * (1 - Math.Exp(-(t - 20) / 40.0)));
        // The same curve is sampled every second from 0 to 360 and divided by 9.139. It only
        // drives the synthetic tissue and is never written, and its 361 entries keep the
        // interpolation below within range.
        for (int s = 0; s <= 360; s++) cb[s] = s < 20 ? 0 : 60000 * (1 - Math.Exp(-(s - 20) / 40.0)) / 9.139;
        info.Append("\r\n[O2]\r\n4000\r\n[COfile]\r\nCO.v\r\n[CO2file]\r\nCO2.v\r\n[O2file]\r\nO2.v\r\n[calib fac]\r\n1\r\n[Hb]\r\n13.6\r\n[SO2 %]\r\n97.9\r\n");
        File.WriteAllText(Path.Combine(dir, "gas.txt"), info.ToString());

        // These become FrameStartTime after being multiplied by 1000.
        double[] mid = { 15, 37.5, 52.5, 67.5, 82.5, 97.5, 112.5, 127.5, 142.5, 157.5, 172.5, 195, 225, 255, 285, 315, 345 };
        Volume co2 = new Volume(4, 2, 2, 17), co = new Volume(4, 2, 2), o2 = new Volume(4, 2, 2);
        co2.FrameStartTime = mid.Select(m => m * 1000).ToArray();
        co2.FrameDuration = new double[17];
        // A cbv of 0.0403 is what the first test expects back as 4.03 in CBV.qvd.
        double cbv = 0.0403, O2c = 4000 / 0.247 / 37;
        for (int x = 0; x < 4; x++)
        {
            // Each step adds (a+b)·dt, so sig and cbt are trapezoid integrals of ct and cb with a
            // step of 2·dt = 1/60 per one-second sample.
            double k1 = 0.2 + 0.1 * x, dt = 1.0 / 120, sig = 0, cbt = 0;
            var ct = new double[361];
            for (int i = 1; i < 361; i++)
            {
                // This solves ct = K1·∫cb − (K1/p)·∫ct with p = 0.8. The new sample's own
                // half-step share of ∫ct is moved to the left side, which is why the result is
                // divided by 1 + K1/0.8·dt.
                ct[i] = (k1 * cbt + k1 * dt * (cb[i - 1] + cb[i]) - k1 / 0.8 * (sig + dt * ct[i - 1])) / (1 + k1 / 0.8 * dt);
                sig += (ct[i - 1] + ct[i]) * dt;
                cbt += (cb[i - 1] + cb[i]) * dt;
            }
            // cbf is 1.05·K1. At x = 3, K1 is 0.5 and cbf is 0.525, which the test reads back as
            // 52.5 in CBF.qvd. The 0.4 factor is the OEF the first test expects in OEF.qvd.
            double cbf = 1.05 * k1, o2v = (0.4 * cbf * 0.824 * O2c + cbf * 0.176 * O2c) / (cbf + 0.340278) + cbv * O2c;
            for (int z = 0; z < 2; z++) for (int y = 0; y < 2; y++)
            {
                for (int f = 0; f < 17; f++)
                {
                    // Samples 10 s after each listed time, with linear interpolation. For 37.5
                    // this gives t = 47.5 and frac = 0.5. The largest t is 355, so index t+1 stays
                    // inside the 361 entries.
                    double t = mid[f] + 10, frac = t - (int)t;
                    // A 4 % blood share of cb is mixed with the remaining 96 % of the tissue
                    // curve, which is scaled by 1.06.
                    double m = (1 - 0.040) * 1.06 * (ct[(int)t] * (1 - frac) + ct[(int)t + 1] * frac) + 0.040 * (cb[(int)t] * (1 - frac) + cb[(int)t + 1] * frac);
                    // SetFloatValue takes the frame index first, then x, y and z.
                    co2.SetFloatValue(f, x, y, z, (float)(m * 29.6));
                }
                co.SetFloatValue(0, x, y, z, (float)(cbv * 100 / (1 / (5000 / 0.247) / 0.85 * 100)));
                o2.SetFloatValue(0, x, y, z, (float)(o2v * 2.081 * 37));
            }
        }
        // The file names match the [COfile], [CO2file] and [O2file] entries and sit beside
        // gas.txt.
        co2.SaveAsPRAformat(Path.Combine(dir, "CO2.v"));
        co.SaveAsPRAformat(Path.Combine(dir, "CO.v"));
        o2.SaveAsPRAformat(Path.Combine(dir, "O2.v"));
        return Path.Combine(dir, "gas.txt");
    }

    // Next with CBV, CBF and OEF ticked: the CBF slice tasks run in QueueManager, whose Show comes back
    // when they are complete, so OEF/CMRO2 read the written CBF (CBF.qvd ×100 = 1.05·K1, _P = p in every
    // task's slices); Single thread (CBF, OEF) gives the same maps; Cancel closes.
    [Fact]
    public void GasSlowBolus_NextQueueThenSingleThread_MapsMatchModel()
    {
        // The form is shown so that it joins OpenForms and its handlers can open child windows.
        var form = new GasSlowBolus();
        form.Show();
        Drop(form, MakeGasStudy());
        // Slices 0 and 1 give one task per slice, named CBF00-00 and CBF01-01.
        Field<NumericUpDown>(form, "numFirstSlice").Value = 0;
        Field<NumericUpDown>(form, "numLastSlice").Value = 1;
        Field<CheckBox>(form, "chbOef").Checked = true;
        Call(form, "btNext_Click");
        // Single fails unless exactly one QueueManager is open.
        var queue = Application.OpenForms.OfType<QueueManager>().Single();

        Assert.Equal(new[] { "CBF00-00", "CBF01-01" }, queue.Tasks.Select(t => t.Name));
        Assert.All(queue.Tasks, t => Assert.Equal(TaskItem.TaskStatus.Complete, t.Status));
        Near(4.03, Path.Combine(dir, "CBV.qvd"), 0, 0, 0.001);
        for (int z = 0; z < 2; z++)
        {
            // At x = 3, K1 is 0.5, so the expected value is 52.5, with a tolerance of 0.5.
            Near(1.05 * 50, Path.Combine(dir, "CBF.qvd"), 3, z, 0.5);
            Near(0.8, Path.Combine(dir, "CBF.qvd_P"), 3, z, 0.01);
        }
        Near(0.4, Path.Combine(dir, "OEF.qvd"), 1, 1, 0.005);
        // 13.6 and 0.979 are the Hb and SO2 % values from the info file. 0.315 is 1.05·0.3, the
        // CBF at x = 1. The product is about 2.33.
        Near(1.39 * 13.6 * 0.979 * 0.4 * 0.315, Path.Combine(dir, "CMRO2.qvd"), 1, 1, 0.03);
        // The first results are kept so they can be compared element by element with the
        // single-thread run.
        float[] oef = new Volume(Path.Combine(dir, "OEF.qvd")).Vd, cmro2 = new Volume(Path.Combine(dir, "CMRO2.qvd")).Vd;

        Field<CheckBox>(form, "chbCbv").Checked = false;
        Call(form, "btSingleThread_Click");
        // Exact equality: both paths must produce identical floats.
        Assert.Equal(oef, new Volume(Path.Combine(dir, "OEF.qvd")).Vd);
        Assert.Equal(cmro2, new Volume(Path.Combine(dir, "CMRO2.qvd")).Vd);

        Field<Button>(form, "btCancel").PerformClick();
        Assert.True(form.IsDisposed);
        // The queue window stays open after the CBF form is disposed.
        Assert.Single(Application.OpenForms.OfType<QueueManager>());
    }

    // Tools > CBF NLS Demo: fits voxel (2,1,0) and plots measured and fitted curves that agree.
    [Fact]
    public void CbfGraphDemo_Fit_ShowsFittedValuesAndCurves()
    {
        var demo = new CbfGraphDemo();
        demo.Show();
        Drop(demo, MakeGasStudy());
        // Voxel x = 2 has K1 = 0.4, so the fitted CBF is 1.05·0.4 = 0.42, which sits inside the
        // asserted 0.415–0.425 range.
        Field<NumericUpDown>(demo, "numX").Value = 2;
        Field<NumericUpDown>(demo, "numY").Value = 1;
        Call(demo, "btFit_Click");

        // Takes the number that follows "CBF = " in the result label.
        string cbf = System.Text.RegularExpressions.Regex.Match(Field<Label>(demo, "lblResult").Text, @"CBF = ([0-9.]+)").Groups[1].Value;
        Assert.InRange(double.Parse(cbf), 0.415, 0.425);
        var g = Field<GraphPanel>(demo, "graphPanel1");
        Assert.Equal(g.Y1.Length, g.Y2.Length);
        // The largest gap between the measured and fitted curves must stay under 2 % of the
        // measured peak.
        Assert.True(g.Y1.Zip(g.Y2, (a, b) => Math.Abs(a - b)).Max() < 0.02 * g.Y1.Max());

        // the same info file with its CO2 section last gives the same fit
        string info = File.ReadAllText(Path.Combine(dir, "gas.txt"));
        // c0 is the start of the CO2 section, and c1 is the blank line just before [O2].
        int c0 = info.IndexOf("[CO2]"), c1 = info.IndexOf("\r\n\r\n[O2]");
        // Remove cuts the CO2 section together with both CRLFs before [O2]. Substring(c0, c1+2−c0)
        // is that same section ending with one CRLF, and it is appended at the end.
        File.WriteAllText(Path.Combine(dir, "last.txt"), info.Remove(c0, c1 + 4 - c0) + info.Substring(c0, c1 + 2 - c0));
        string text = Field<Label>(demo, "lblResult").Text;
        Drop(demo, Path.Combine(dir, "last.txt"));
        Call(demo, "btFit_Click");
        // The whole result text must match, not just the CBF value.
        Assert.Equal(text, Field<Label>(demo, "lblResult").Text);
    }

    // Steady state: the 12-line text dropped as a file, Calc writes the four maps and info.txt;
    // Kato halves the 128x128x63 volumes and keeps the 55x55x31 block from (3,5).
    [Fact]
    public void CbfSteadyState_TextDropThenCalc_WritesMaps()
    {
        // Eight parameters follow the three file names. 13.6 and 97.9 match Hb and SO2 %, and 1.15
        // also divides every voxel value below.
        double[] par = { 5244.37, 4038.68, 768.32, 6112.12, 6599.34, 13.6, 97.9, 1.15 };
        double Bcd = par[0] / 0.247, Bod = par[1] / 0.247, Bpd = par[2] / 0.247, Bcg = par[3] / 0.247, Bpg = par[4] / 0.247, K = 0.340278;
        // These are built backwards from cbf 0.5, cbv 0.04 and OEF 0.4, so Calc should give CBV 4,
        // CBF 50 and OEF 0.4.
        double cbf = 0.5, cbv = 0.04, R = (cbf + K) / (cbf / cbv + K), oef0 = 0.4 * (1 - R) + R;
        double poc = Bcg / (K / cbf + 1), poo = poc * (oef0 * (Bod / Bpd - Bcg / Bpg) + Bcg / Bpg) / (Bcg / Bpd);
        // Three uniform 128x128x63 volumes are written with no file extension, under the names
        // listed in the text.
        foreach (var v in new[] { Tuple.Create("co", cbv * Bcd * 0.85), Tuple.Create("o2", poo * 2.081), Tuple.Create("co2", poc * 2.081) })
        {
            var vol = new Volume(128, 128, 63);
            for (int i = 0; i < vol.Length; i++) vol.Vd[i] = (float)(v.Item2 / 1.15);
            vol.SaveAsPRAformat(Path.Combine(dir, v.Item1));
        }
        // Twelve lines: the folder, three file names, then the eight parameters.
        string text = dir + "\r\nco\r\no2\r\nco2\r\n" + string.Join("\r\n", par);
        File.WriteAllText(Path.Combine(dir, "p.txt"), text);

        var form = new CbfSteadyState();
        form.Show();
        Drop(form, Path.Combine(dir, "p.txt"));
        Call(form, "btCalc_Click");

        // Every voxel holds the same value, so index 7 stands for the whole map.
        Assert.Equal(4, new Volume(Path.Combine(dir, "CBV.vol")).Vd[7], 3);
        Assert.Equal(50, new Volume(Path.Combine(dir, "CBF.vol")).Vd[7], 3);
        Assert.Equal(0.4, new Volume(Path.Combine(dir, "OEF.vol")).Vd[7], 4);
        Assert.Equal(0.5 * 0.4 * 1.39 * 13.6 * 0.979, new Volume(Path.Combine(dir, "CMRO2.vol")).Vd[7], 3);
        // info.txt must be a byte-for-byte copy of the input text.
        Assert.Equal(text, File.ReadAllText(Path.Combine(dir, "info.txt")));

        // the same lines typed in the box (Mono separates them with "\n") give the same maps
        byte[] cmro2 = File.ReadAllBytes(Path.Combine(dir, "CMRO2.vol"));
        // The file is deleted so the later comparison proves the second Calc wrote it again.
        File.Delete(Path.Combine(dir, "CMRO2.vol"));
        Field<TextBox>(form, "tbData").Text = text.Replace("\r\n", "\n");
        Call(form, "btCalc_Click");
        Assert.Equal(cmro2, File.ReadAllBytes(Path.Combine(dir, "CMRO2.vol")));

        // The answer is queued first, because the box is modal and PerformClick does not return
        // until it closes.
        Answer(DialogResult.Yes);
        Field<Button>(form, "btCalcKato").PerformClick();
        // The input is uniform, so halving and cropping still leave 50 in the first voxel.
        Assert.Equal(50, new Volume(Path.Combine(dir, "CBF.vol")).Vd[0], 3);
    }
}
