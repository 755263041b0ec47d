/*
 * Runs ViewForm's private menu and button handlers by reflection on a made ball volume and checks
 * the volume, mask or files each job leaves. A WinForms timer polls the open forms and answers
 * each visible dialog from a queue, so Click must queue answers before it calls a handler, in the
 * order its dialogs appear. Edit wraps a job that replaces the shown volume in an undo/redo round
 * trip and ends undone, so successive Edits in a test all start from the same volume. The field f
 * is the window every helper works on; a test that reassigns it sends all later calls to the new
 * window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VELLENEX;
using Xunit;

// The viewer's edit and analysis jobs, run through ViewForm's own handlers on a made volume.
// A timer answers the dialogs (InputBox, MessageBox, file dialogs) from a queue.
public class EditsTests : IDisposable
{
    /// <summary>
    /// Instance members of any visibility, so private handlers, controls and fields of the forms
    /// can be reached.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
    ViewForm f;
    /// <summary>
    /// Consumed first in, first out by Answer: an InputBox takes one entry, a file dialog takes one
    /// path, and a message box takes the head only when it is "Yes" or "No".
    /// </summary>
    readonly Queue<string> answers = new Queue<string>();
    /// <summary>
    /// A WinForms timer ticks on the UI thread only while messages are pumped, by DoEvents or by a
    /// modal dialog's own loop, which is what lets it answer a dialog while the handler that showed
    /// it is still blocked.
    /// </summary>
    readonly Timer timer = new Timer { Interval = 100 };
    /// <summary>
    /// Kept so Dispose can put PATH back after the constructor replaces it.
    /// </summary>
    readonly string path = Environment.GetEnvironmentVariable("PATH");

    public EditsTests()
    {
        // no desktop opener: files the jobs open are only written (OpenWithShell reports them)
        Environment.SetEnvironmentVariable("PATH", "/nonexistent");
        // The open forms are copied to a list first because answering can close a form and change
        // Application.OpenForms during the loop; hidden forms are skipped, and forms that match no
        // branch in Answer are left alone.
        timer.Tick += delegate { foreach (Form d in Application.OpenForms.Cast<Form>().ToList()) if (d.Visible) Answer(d); };
        timer.Start();
        MainForm.Instance = null;
        // Default volume for every test: 32x32x12 voxels, 2 frames.
        f = Open(Ball(32, 12, 2));
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PATH", path);
        timer.Dispose();
        // Disposes every form left open, including extra windows a test opened by reassigning f or
        // that a job opened.
        foreach (Form o in Application.OpenForms.Cast<Form>().ToList()) o.Dispose();
    }

    // background 100 + frame; a ball at (20,14,6) of radius 4 with value 1000 - 100 * distance
    static Volume Ball(int n, int nz, int nf)
    {
        // Voxel sizes 2, 2 and 3 mm in x, y, z: the tests rely on these, e.g. 32 x 2 = 64 and 12 x
        // 3 = 36 for the 1 mm reslice.
        var v = new Volume(n, n, nz, nf, 2, 2, 3) { PatientName = "Phantom" };
        // SetFloatValue takes the frame first, while GetFloatValue and At take it last.
        for (int fr = 0; fr < nf; fr++) for (int z = 0; z < nz; z++) for (int y = 0; y < n; y++) for (int x = 0; x < n; x++)
                        v.SetFloatValue(fr, x, y, z, Value(x, y, z, fr));
        return v;
    }
    static float Value(int x, int y, int z, int fr)
    {
        // Distance from the ball centre (20,14,6); for example (23,14,6) gives d = 3 and the value
        // 700, and the ball's edge at d = 4 gives 600.
        double d = Math.Sqrt((x - 20) * (x - 20) + (y - 14) * (y - 14) + (z - 6) * (z - 6));
        // Inside the ball the value is the same in every frame; outside it is 100 in frame 0 and
        // 101 in frame 1.
        return d <= 4 ? (float)(1000 - 100 * d) : 100 + fr;
    }
    /// <summary>
    /// Counts frame-0 voxels of a 32x32x12 ball passing the test, splitting i into x = i % 32, y =
    /// i / 32 % 32, z = i / 1024; with v &gt; 500 it counts every ball voxel, since the lowest ball
    /// value is 600 and the background is 100.
    /// </summary>
    static int BallCount(Func<double, bool> inside) { return Enumerable.Range(0, 32 * 32 * 12).Count(i => { int x = i % 32, y = i / 32 % 32, z = i / 1024; return inside(Value(x, y, z, 0)); }); }

    /// <summary>
    /// One DoEvents after Show lets the window finish loading before handlers are called.
    /// </summary>
    static ViewForm Open(Volume v) { var w = new ViewForm(new[] { v }); w.Show(); Application.DoEvents(); return w; }
    /// <summary>
    /// A property is tried first, then a field of the same name.
    /// </summary>
    static object Get(object o, string name)
    {
        var p = o.GetType().GetProperty(name, Any);
        return p != null ? p.GetValue(o) : o.GetType().GetField(name, Any).GetValue(o);
    }
    static object Call(object o, string name, params object[] a)
    {
        // Takes the first method with the name and argument count; a TargetInvocationException is
        // unwrapped so Assert and Record.Exception see the handler's own exception.
        try { return o.GetType().GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == a.Length).Invoke(o, a); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }
    void Click(string handler, params string[] ans) { Click(handler, null, ans); }
    void Click(string handler, object sender, params string[] ans)
    {
        // Queued before the call because the handler's modal dialogs block Invoke until the timer
        // answers them.
        foreach (var a in ans) answers.Enqueue(a);
        Call(f, handler, sender, EventArgs.Empty);
        // Pumps messages left by the handler, such as the deferred file-dialog click.
        Application.DoEvents();
    }
    /// <summary>
    /// Read on every use, so it always gives the volume shown now, after any replace, undo or redo.
    /// </summary>
    Volume M { get { return (Volume)Get(f, "Matrix"); } }
    /// <summary>
    /// One byte a voxel, holding MaskColor values.
    /// </summary>
    byte[] Mask { get { return ((BrushRoi)Get(f, "BrRoi")).V; } }
    static float At(Volume v, int x, int y, int z, int fr = 0) { return v.GetFloatValue(x, y, z, fr); }

    void Answer(Form d)
    {
        var buttons = new List<Control>();
        Collect(d, buttons);
        // Button texts are compared without their & mnemonic marks. A message box clicks the
        // queued "Yes"/"No" if it heads the queue, else "OK", or "Yes" when there is no OK button;
        // any other queued answer stays for the next dialog.
        Func<string, Control> button = t => buttons.FirstOrDefault(b => b is Button && b.Text.Replace("&", "") == t);
        if (d is InputBox)
        {
            // An empty queue cancels the InputBox; otherwise the answer is typed into its combo
            // box and OK is pressed.
            string a = answers.Count > 0 ? answers.Dequeue() : null;
            if (a != null) ((ComboBox)Get(d, "cb1")).Text = a;
            Call(d, a != null ? "btOk_Click" : "btCancel_Click", null, EventArgs.Empty);
        }
        else if (d.GetType().Name == "MessageBoxForm")
            ((Button)(button(answers.Count > 0 && (answers.Peek() == "Yes" || answers.Peek() == "No") ? answers.Dequeue() : "OK") ?? button("Yes"))).PerformClick();
        else if ((d.Text == "Save As" || d.Text == "Open") && answers.Count > 0)
        {
            // The file name box is the plain ComboBox with DropDown style; the exact type check
            // leaves out ComboBox subclasses.
            buttons.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = answers.Dequeue();
            // The accept button is "Open" in an open dialog and "Save" in a save dialog.
            var ok = (Button)buttons.First(b => b is Button && (b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save"));
            // clicked after this tick: a message box it may show is answered by a later tick
            d.BeginInvoke((Action)ok.PerformClick);
        }
    }
    /// <summary>
    /// Waits on the newest progress window: DoEvents keeps running while its BackgroundWorker is
    /// busy so the completion events, raised on this thread, can run; the extra DoEvents lets the
    /// last output reach the text box, whose text is returned after the window closes.
    /// </summary>
    string WaitForWorker()
    {
        var progress = Application.OpenForms.OfType<ProgressReportForm>().Last();
        var bgw = (BackgroundWorker)Get(progress, "Bgw");
        while (bgw.IsBusy) Application.DoEvents();
        Application.DoEvents();
        string text = ((TextBox)Get(progress, "textBox1")).Text;
        progress.Close();
        return text;
    }
    /// <summary>
    /// Walks the control tree depth first, so buttons inside panels are found too.
    /// </summary>
    static void Collect(Control c, List<Control> l) { foreach (Control x in c.Controls) { l.Add(x); Collect(x, l); } }

    // Each edit replaces the shown volume; undo returns the volume before it, unchanged, and redo the edit.
    void Edit(string handler, Action<Volume, Volume> check, params string[] ans) { Edit(handler, null, check, ans); }
    /// <summary>
    /// Checks that the job replaces the shown volume rather than changing it, that undo gives back
    /// the same instance with untouched data, and that redo gives back the same new instance; the
    /// final undo leaves the old volume shown for the next call.
    /// </summary>
    void Edit(string handler, object sender, Action<Volume, Volume> check, params string[] ans)
    {
        Volume before = M;
        // A copy of the voxel data, since the undone volume must be the same object with the same
        // values, not merely the same object.
        float[] copy = (float[])before.Vd.Clone();
        Click(handler, sender, ans);
        Volume after = M;
        Assert.NotSame(before, after);
        check(before, after);
        Call(f, "miUndo_Click", null, EventArgs.Empty);
        Assert.Same(before, M);
        Assert.Equal(copy, M.Vd);
        Call(f, "miRedo_Click", null, EventArgs.Empty);
        Assert.Same(after, M);
        Call(f, "miUndo_Click", null, EventArgs.Empty);
    }

    [Fact]
    public void TrimsReversesAndReslices()
    {
        // Trimming to 16 keeps the middle of x and y, an offset of 8, so (20,14) moves to (12,6)
        // with the frames kept.
        Edit("miTrim_Click", (b, a) => { Assert.Equal(new[] { 16, 16, 12, 2 }, new[] { a.Nx, a.Ny, a.Nz, a.Nf }); Assert.Equal(At(b, 20, 14, 6, 1), At(a, 12, 6, 6, 1)); }, "16");
        // symmetric trim to fewer slices keeps the middle ones
        Edit("miTrimZSymmetric_Click", (b, a) => Assert.Equal(Enumerable.Range(3, 6).Select(z => At(b, 20, 14, z)), Enumerable.Range(0, 6).Select(z => At(a, 20, 14, z))), "6");
        // Reversing x maps x to 31 - x, so the centre at 20 lands at 11.
        Edit("miReverseX_Click", (b, a) => Assert.Equal(1000, At(a, 11, 14, 6)));
        // 12 slices of 3 mm span 36 mm, giving 18 slices of 2 mm.
        Edit("toolStripMenuItemReslice_Click", (b, a) => { Assert.Equal(2f, a.Pz, 4); Assert.Equal(18, a.Nz); });
        // With "6" the 36 mm span becomes 6 slices of 6 mm.
        Edit("miResliceZ_Click", (b, a) => { Assert.Equal(6f, a.Pz, 4); Assert.Equal(6, a.Nz); }, "2", "6");
        // 32 x 2 mm = 64 and 12 x 3 mm = 36 voxels of 1 mm.
        Edit("miReslice1mm_Click", (b, a) => Assert.Equal(new[] { 64, 64, 36 }, new[] { a.Nx, a.Ny, a.Nz }));

        // frames 1.. into a new window
        Click("miTrimF_Click", "1", "1");
        // A job that opens a window adds it last in Application.OpenForms; f stays the old one.
        var w = Application.OpenForms.OfType<ViewForm>().Last();
        Assert.NotSame(f, w);
        Assert.Equal(1, ((Volume)Get(w, "Matrix")).Nf);
        // The first voxel is background of frame 1, 100 + 1 = 101, so the kept frame is frame 1.
        Assert.Equal(101, ((Volume)Get(w, "Matrix")).Vd[0]);
    }

    [Fact]
    public void TransformShiftAndTheShiftRotatePreview()
    {
        // "No" to the isotropic reslice question, then 4 mm = 2 voxels along x and 6 mm = 2 slices of 3 mm along z (to lower z)
        Edit("miTransform_Click", (b, a) => Assert.Equal(1000, At(a, 22, 14, 4)), "No", "4,0,6,0,0,0");
        // After the shift the ball's centre is found at y = 24, 10 voxels further along y.
        Edit("miShift_Click", (b, a) => Assert.Equal(1000, At(a, 20, 24, 6)));

        // the preview draws the shifted volume and leaves the volume itself alone
        Call(f, "initCells", 4, 3, false, 1);
        // With 4 tiles a row, a step of 1 and slices counted from 0, tile (2,1) is number 6, the
        // slice through the ball's centre.
        Call(f, "display");
        float zoom = (float)Get(f, "Zoom");
        // Screen point of the ball's centre in that tile, with the tile area starting at (100,60);
        // dx is 5 voxels in pixels, the move expected from numShiftX = 10 at 2 mm a voxel.
        int x = 100 + (int)((2 * 32 + 20) * zoom + 0.5), y = 60 + (int)((32 + 14) * zoom + 0.5), dx = (int)(5 * zoom + 0.5);
        // Cloned so the pixels before the preview survive even if the form draws into the same
        // bitmap.
        var before = (Bitmap)((Bitmap)Get(f, "FullBmp")).Clone();
        Volume v = M;
        ((CheckBox)Get(f, "cbEnabledShiftRotation")).Checked = true;
        ((NumericUpDown)Get(f, "numShiftX")).Value = 10;
        // Read again after the checkbox and number change, since the form draws the preview
        // through their events.
        var after = (Bitmap)Get(f, "FullBmp");
        Assert.Equal(before.GetPixel(x, y), after.GetPixel(x + dx, y));
        // The two pixels differ before the shift, so the equal pair above can only come from the
        // drawn move.
        Assert.NotEqual(before.GetPixel(x, y), before.GetPixel(x + dx, y));
        // The preview leaves the volume object itself in place.
        Assert.Same(v, M);
    }

    [Fact]
    public void MediansGaussiansNormaliseAndAverages()
    {
        // The 2D median halves x and y, 32 to 16, and keeps 12 slices; the 3D one also halves z,
        // 12 to 6.
        Edit("miMedianXY_Click", (b, a) => Assert.Equal(new[] { 16, 16, 12 }, new[] { a.Nx, a.Ny, a.Nz }));
        Edit("miMedian_Click", (b, a) => Assert.Equal(new[] { 16, 16, 6 }, new[] { a.Nx, a.Ny, a.Nz }));
        // The centre falls from 1000 to 1000 - 100 * sqrt(2), about 858.6, the value at distance
        // sqrt(2).
        Edit("btMedian_Click_1", (b, a) => Assert.Equal(1000 - 100 * Math.Sqrt(2), At(a, 20, 14, 6), 3));
        // every frame is filtered
        Edit("miGaussian_Click", (b, a) => { Assert.InRange(At(a, 20, 14, 6, 1), 500, 999); Assert.Equal(At(a, 20, 14, 6, 0), At(a, 20, 14, 6, 1)); }, "6", "2");
        // Blurring lowers the centre below 1000 but keeps it above 300.
        Edit("miGaussian3D_Click", (b, a) => Assert.InRange(At(a, 20, 14, 6), 300, 999), "6");
        // The average runs over both frames, using the before values to pick the ball voxels.
        Edit("miNormalize_Click", (b, a) => { Assert.Equal("Z", a.Unit); Assert.Equal(0, a.Vd.Where((x, i) => b.Vd[i] > 500).Average(), 3); });
        // The z job leaves one slice, each voxel the mean of its column over the 12 slices; the x
        // job below does the same along x.
        Edit("button1_Click", (b, a) => { Assert.Equal(1, a.Nz); Assert.Equal(Enumerable.Range(0, 12).Average(z => At(b, 20, 14, z)), At(a, 20, 14, 0), 2); });
        Edit("button2_Click", (b, a) => { Assert.Equal(1, a.Nx); Assert.Equal(Enumerable.Range(0, 32).Average(x => At(b, x, 14, 6)), At(a, 0, 14, 6), 2); });
    }

    [Fact]
    public void PunchOutExpandAndMacros()
    {
        ((List<Roi>)Get(f, "RoiList")).Add(new Roi(new Point3D(16, 10, 6), new Point3D(24, 18, 6), Roi.Shape.Box, ""));
        // The box ROI (16..24, 10..18, slice 6) is zeroed; slice 5 is outside it and keeps 900,
        // the value at distance 1.
        Edit("miPunchOut_Click", (b, a) => { Assert.Equal(0, At(a, 20, 14, 6)); Assert.Equal(900, At(a, 20, 14, 5)); });
        // 12 slices grow to 32, the next power of two, with (32 - 12) / 2 = 10 slices in front, so
        // the centre moves from z 6 to 16.
        Edit("bt2n_Click", (b, a) => { Assert.Equal(32, a.Nz); Assert.Equal(1000, At(a, 20, 14, 6 + 10)); });
        Edit("miMacroAxial_Click", (b, a) => { Assert.Equal(160, a.Nx); Assert.Equal(5f, a.Pz, 4); });
        Edit("miMarcoCoronalB64_Click", (b, a) => { Assert.Equal(new[] { 200, 200 }, new[] { a.Nx, a.Nz }); Assert.Equal(5f, a.Py, 4); });
    }

    [Fact]
    public void FiltersFromTheFilterFolder()
    {
        // A new one-frame window; the first stays open until Dispose.
        f = Open(Ball(32, 12, 1));   // the Fourier filters transform the volume as one 3D block
        Edit("miGaussian3Dfft_Click", (b, a) => { Assert.Equal(12, a.Nz); Assert.InRange(At(a, 20, 14, 6), 300, 999); }, "6");
        // Hann 2D: in-plane only, so a slice off the ball stays background
        Edit("miHann2Dfft_Click", (b, a) => { Assert.InRange(At(a, 20, 14, 6), 300, 999); Assert.Equal(100, At(a, 20, 14, 1), 0); }, "6");
        var list = (ListBox)Get(f, "lbFilter");
        Volume none = M;
        // The sender picks real or Fourier space; with no filter selected the handler leaves the
        // volume as it was.
        Click("btApplyFilter_Click", Get(f, "btApplyFilterInRealSpace"));   // no filter selected: nothing to apply
        Assert.Same(none, M);
        list.SelectedItem = "mean3x3x3.txt";
        // Mean of the 3x3x3 block around the centre, taking offsets x = 19 + i % 3, y = 13 + i / 3
        // % 3, z = 5 + i / 9 for i = 0..26.
        float mean = (float)Enumerable.Range(0, 27).Average(i => Value(19 + i % 3, 13 + i / 3 % 3, 5 + i / 9, 0));
        Edit("btApplyFilter_Click", Get(f, "btApplyFilterInRealSpace"), (b, a) => Assert.Equal(mean, At(a, 20, 14, 6), 2));
        // Fourier space needs 2^n in each direction: 32 slices, the ball now at z = 16
        Click("bt2n_Click");
        // Called without Edit, so the padded, filtered volume stays shown for the rest of the
        // test.
        Call(f, "btApplyFilter_Click", Get(f, "btApplyFilterInFourierSpace"), EventArgs.Empty);
        Assert.Equal(mean, At(M, 20, 14, 16), 2);
        // A voxel far from the ball stays background after the filter.
        Assert.Equal(100, At(M, 3, 3, 13), 2);

        string freq = Constants.FilterDir + "edits_identity.txt";
        // A "freq" header, then one row per voxel of the 32x32x32 padded volume; the test expects
        // this table to leave the values as they are.
        File.WriteAllLines(freq, new[] { "freq" }.Concat(Enumerable.Repeat("1,0", 32 * 32 * 32)));
        try
        {
            // Rescans the filter folder so the new file can be selected.
            Call(f, "btUpdateFilterList_Click", null, EventArgs.Empty);
            list.SelectedItem = "edits_identity.txt";
            Volume v = M;
            Call(f, "btApplyFilter_Click", Get(f, "btApplyFilterInFourierSpace"), EventArgs.Empty);
            Assert.NotSame(v, M);
            // A new volume, with the centre within 1 of the old value.
            Assert.Equal(At(v, 20, 14, 16), At(M, 20, 14, 16), 1);
        }
        finally { File.Delete(freq); }
    }

    [Fact]
    public void RegionGrowingMasksAndTalairach()
    {
        // Config is static and shared by all tests, so the setting is saved and restored in
        // finally.
        bool adaptive = Config.RegionGrowingIsAdaptive;
        Config.RegionGrowingIsAdaptive = false;
        try
        {
            // seed click on a voxel of 700: the seed and the connected voxels above it
            Call(f, "initCells", 4, 3, false, 1);
            Call(f, "display");
            Call(f, "miSeed_Click", null, EventArgs.Empty);
            // The seed voxel (23,14,6) has value 700; trans3dTo2d gives its point on screen for
            // the faked click.
            Point p = ((Point[])Call(f, "trans3dTo2d", new Point3D(23, 14, 6)))[0];
            var e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
            Call(f, "pbMain_MouseDown", f, e);
            Call(f, "pbMain_MouseUp", f, e);
            // The seed itself is 700, not above 700, so it is counted apart: the +1.
            Assert.Equal(BallCount(v => v > 700) + 1, Mask.Count(m => m == 1));

            // box ROI around the ball: grow from its maximum at 50 %, new and old way
            ((List<Roi>)Get(f, "RoiList")).Add(new Roi(new Point3D(14, 8, 1), new Point3D(26, 20, 11), Roi.Shape.Box, ""));
            // 50 % of the ROI maximum of 1000 is 500, under every ball value (600 and up), so the
            // whole ball is grown.
            Click("btRGapply2_Click", "50");
            Assert.Equal(BallCount(v => v > 500), Mask.Count(m => m == (byte)MaskColor.White));
            Click("miAdaptiveRGInputOld_Click", "50");
            Assert.Equal(BallCount(v => v > 500), Mask.Count(m => m == 1));

            // threshold search 100 % .. 51 %: one log row per step in output/RG
            DateTime start = DateTime.Now.AddSeconds(-1);
            // From 100 % down by 1 while above 50 %: 50 steps, 100..51.
            Click("miSearch2_Click", "100", "50", "1");
            WaitForWorker();
            // Exactly one log newer than the start, with the one-second margin before it, must
            // match the patient name.
            var log = new DirectoryInfo(Constants.OutputDir + "RG").GetFiles("Phantom_simple_*.txt").Where(x => x.LastWriteTime >= start).Single();
            var rows = File.ReadAllLines(log.FullName).Where(l => l.Length > 0 && char.IsDigit(l[0])).ToArray();
            // Deleted before the asserts so a failure leaves no log behind.
            log.Delete();
            Assert.Equal(50, rows.Length);
            // The last row is the 51 % step, a threshold of 510; its second column is the voxel
            // count.
            Assert.Equal(BallCount(v => v > 510).ToString(), rows[49].Split('\t')[1]);
            // a patient name that is no file name: the log cannot be written, and the window says so
            M.PatientName = "Phantom 1/2";
            // The '/' in the name makes the log path invalid; the worker reports the failure in
            // its text instead of throwing.
            Click("miSearch2_Click", "100", "99", "1");
            Assert.Contains("Error: ", WaitForWorker());
            M.PatientName = "Phantom";

            // half maximum over a background of 100; TBGD with Ibgd 100, Ixx 0.7, e 0.5
            Array.Clear(Mask, 0, Mask.Length);
            // Half maximum over the background is 100 + (1000 - 100) * 0.5 = 550, so every ball
            // voxel (600 and up) is kept.
            Click("miMaxBg05_Click", "100");
            Assert.Equal(BallCount(v => v >= 550), Mask.Count(m => m == 1));
            Array.Clear(Mask, 0, Mask.Length);
            Click("btTbgdApply_Click", "100", "0.7", "0.5");
            // RoiList[0] is the box added earlier in this test.
            float[] values = M.GetFloatValues(((List<Roi>)Get(f, "RoiList"))[0]);
            // Ixx 0.7 picks values of 700 and up, e 0.5 scales their mean, and Ibgd 100 is added
            // to give the cut.
            double cut = values.Where(v => v >= 700).Average() * 0.5 + 100;
            Assert.Equal(values.Count(v => v >= cut), Mask.Count(m => m == (byte)MaskColor.White));
        }
        finally { Config.RegionGrowingIsAdaptive = adaptive; }

        // the mask through a .msk file, then a Talairach label into it. The volume is taken as opened
        // from an empty folder, where the file dialogs start (Mono's dialog hangs making thumbnails in a full /tmp).
        string dir = Path.Combine(Path.GetTempPath(), "edits" + Guid.NewGuid().ToString("N"));
        // A fresh empty folder, deleted with its files in finally.
        Directory.CreateDirectory(dir);
        // The file dialogs start in the shown volume's folder, so this moves them to the empty
        // one.
        M.Fullpath = Path.Combine(dir, "phantom.pra");
        string msk = Path.Combine(dir, "phantom.msk"), td = Path.Combine(dir, "xyz.td.txt");
        try
        {
            byte[] saved = (byte[])Mask.Clone();
            // The mask saved is the TBGD result left above.
            Click("miSaveMask_Click", msk);
            Array.Clear(Mask, 0, Mask.Length);
            Click("miOpenMask_Click", msk);
            Assert.Equal(saved, Mask);

            Array.Clear(Mask, 0, Mask.Length);
            // The last three columns are x, y, z: (10,11,3) and (5,6,2).
            File.WriteAllLines(td, new[] { "a\tb\tc\td\tL1\tL2\tL3\tL4\tL5\tn\tx\ty\tz",
                "1\t0\t0\t0\tLeft Cerebrum\tTemporal\tGray\tBA 21\t-\t0\t10\t11\t3",
                "1\t0\t0\t0\tRight Cerebrum\tTemporal\tGray\tBA 21\t-\t0\t5\t6\t2" });
            // With the answers "1" and "0" only the voxel (10,11,3) is marked.
            Click("miOpenTalairach_Click", td, "1", "0");
            Assert.Equal(1, Mask.Count(m => m == (byte)MaskColor.White));
            Assert.Equal((byte)MaskColor.White, Mask[M.GetVAddress(10, 11, 3)]);
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void AnalysisJobs()
    {
        // CVR: a Diamox volume 1.25 times the shown one, dropped on the text box: (1.25 - 1) / 1.25 = 20 %
        string dia = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pra");
        // One frame at 1.25 times the shown values: 1250 at the centre, 125 in the background.
        var d = Ball(32, 12, 1);
        for (int i = 0; i < d.Length; i++) d.Vd[i] *= 1.25f;
        d.SaveAsPRAformat(dia);
        // A file drop names the Diamox volume.
        Call(f, "tbDiamoxCbf_DragDrop", null, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { dia }), 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
        var text = new DragEventArgs(new DataObject(DataFormats.Text, dia), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
        Call(f, "tbDiamoxCbf_DragEnter", null, text);
        Assert.Equal(DragDropEffects.None, text.Effect);   // dragged text is refused: only files drop
        ((TextBox)Get(f, "tbCvrThreshold")).Text = "150";
        Edit("btCvr_Click", (b, a) =>
        {
            // (1250 - 1000) / 1250 = 20 % at the centre.
            Assert.Equal(20, At(a, 20, 14, 6), 3);
            // The background, 100 shown and 125 Diamox, lies under the threshold of 150 and is
            // expected as 0.
            Assert.Equal(0, At(a, 2, 2, 2));
            Assert.Equal(new[] { 100.0, -100.0 }, new[] { (double)Call(f, "getMax", -1), (double)Call(f, "getMin", -1) });
        });
        File.Delete(dia);

        // projection movie (MIP) into a new window: Nx x Nz per frame, frames stacked in z
        Click("miProjection_Click", "0", "4");
        // The projection window is the newest form.
        var proj = (Volume)Get(Application.OpenForms.OfType<ViewForm>().Last(), "Matrix");
        // x by z per frame gives 32 by 12; 4 frames are stacked as 4 slices.
        Assert.Equal(new[] { 32, 12, 4 }, new[] { proj.Nx, proj.Ny, proj.Nz });
        // The maximum along y is the ball centre, 1000 at x 20 and z 6.
        Assert.Equal(1000, proj.GetFloatValue(20, 6, 0, 0));

        // rotation degradation: four 90 degree turns replace the volume with the turned one
        Volume before = M;
        // Four 90 degree turns make a full turn, so the ball ends where it started.
        Click("miRotationDegradationTest_Click", "4");
        WaitForWorker();
        Assert.NotSame(before, M);
        Assert.Equal(1000, At(M, 20, 14, 6), 0);

        // test pattern into the shown volume
        Click("toolStripMenuItem6_Click");
        Assert.Equal(-4.999f, M.Vd[0], 3);
        Assert.Equal(new[] { 1f, 0f }, new[] { At(M, 1, 0, 1), At(M, 2, 0, 1) });

        // btCalc: frame 25 / frame 14 x 100 (0 below 1000) in a new window
        var dyn = new Volume(4, 4, 1, 26);
        // 16 voxels: in frame 25 the first 8 are 3000 and the rest 500; in frame 14 all are 1500.
        for (int i = 0; i < 16; i++) { dyn.SetFloatValue(25, i % 4, i / 4, 0, i < 8 ? 3000 : 500); dyn.SetFloatValue(14, i % 4, i / 4, 0, 1500); }
        f = Open(dyn);
        Click("btCalc_Click");
        var calc = (Volume)Get(Application.OpenForms.OfType<ViewForm>().Last(), "Matrix");
        // 3000 / 1500 x 100 = 200 for voxel 0; voxel 15 is 500 in frame 25, under 1000, so 0.
        Assert.Equal(new[] { 200f, 0f }, new[] { calc.Vd[0], calc.Vd[15] });

        // speed tests and display benchmarks report their times
        var main = new MainForm();
        // Shown because the tests report into its tbMain text box.
        main.Show();
        // A 256x256x63 volume, large enough for the speed tests.
        f = Open(Ball(256, 63, 1));
        foreach (var h in new[] { "miInterpolationTest_Click", "btRotationSpeedTest", "miTest10timesDisplay_Click", "toolStripMenuItem7_Click" }) Click(h);
        string report = ((TextBox)Get(main, "tbMain")).Text;
        foreach (var s in new[] { "Mean %difference", "Rotation Speed Test", "2: ", "Display_Mode=0", "Display_Mode=1" }) Assert.Contains(s, report);
    }

    [Fact]
    public void CoregistrationWritesNeurostatImagesAndTheBatch()
    {
        // Made first so the job can write there; stale outputs are removed below so the asserts
        // see only new files.
        Directory.CreateDirectory(Constants.TempDir);
        foreach (var n in new[] { "ref.img", "tar.img", "coreg_batch.bat" }) File.Delete(Constants.TempDir + n);
        // Two volumes; the window is not shown.
        f = new ViewForm(new[] { Ball(32, 12, 1), Ball(32, 12, 1) });
        // coreg.exe itself is an outside Windows program: starting the batch fails here
        var e = Record.Exception(() => Call(f, "btCoreg_Click", null, EventArgs.Empty));
        // No exception, or the Win32Exception from starting the batch.
        Assert.True(e == null || e is Win32Exception);
        // 32 x 32 x 12 voxels at 4 bytes each.
        Assert.Equal(32 * 32 * 12 * 4, new FileInfo(Constants.TempDir + "ref.img").Length);
        Assert.True(File.Exists(Constants.TempDir + "tar.img"));
        Assert.Contains("coreg.exe ref.img tar.img", File.ReadAllText(Constants.TempDir + "coreg_batch.bat"));
    }
}
