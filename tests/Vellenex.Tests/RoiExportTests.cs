/*
 * Drives ViewForm's handlers directly by reflection on a two-volume ramp, then checks the ROIs,
 * reports, clipboard text and files they produce. The constructor builds and shows a fresh form
 * and temp folder for each test. Dispose disposes every open form, report and graph windows
 * included, and then deletes the folder. Mouse turns voxel positions into screen points. Answer
 * replies to modal dialogs from a timer, so it must be armed before the click that opens a dialog.
 * Report picks up the one new text file a handler writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VELLENEX;
using Xunit;

// The viewer's ROI, measurement and export jobs, each through ViewForm's own handler (called by
// reflection, as the control would) on a ramp volume: value = x + 1 + 100 * frame.
public class RoiExportTests : IDisposable
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
    readonly string dir = Path.Combine(Path.GetTempPath(), "roi" + Guid.NewGuid().ToString("N"));
    ViewForm f;

    public RoiExportTests()
    {
        Directory.CreateDirectory(dir);
        // The two volumes have slopes 1 and 2, so the same voxel holds v and 2v. For example, x 25
        // in frame 0 holds 26 and 52, as the scattergram expects.
        f = new ViewForm(new[] { Ramp(1), Ramp(2) });
        f.Show();
    }

    public void Dispose()
    {
        // ToList takes a snapshot, since disposing a form removes it from Application.OpenForms
        // during the loop.
        foreach (Form x in Application.OpenForms.Cast<Form>().ToList()) x.Dispose();
        Directory.Delete(dir, true);
    }

    Volume Ramp(float k)
    {
        // 32x32x8 voxels, two frames, 2 mm voxels.
        var v = new Volume(32, 32, 8, 2, 2, 2, 2);
        // x varies fastest and each frame is one 8192-voxel block, so i % 32 is x and i / 8192 is
        // the frame. Example: i = 8192 + 4 is x 4 in frame 1, value k * 5 + 100.
        for (int i = 0; i < v.Length; i++) v.Vd[i] = k * (i % 32 + 1) + 100 * (i / (32 * 32 * 8));
        // The frames run 0-60 s and 60-120 s, given in ms. Their midpoints, 30000 and 90000, are
        // the times the TAC report lists.
        v.FrameStartTime = new double[] { 0, 60000 };
        v.FrameDuration = new double[] { 60000, 60000 };
        v.Fullpath = Path.Combine(dir, "ramp" + k + ".vol");
        return v;
    }

    object Call(string name, params object[] a)
    {
        return typeof(ViewForm).GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == a.Length).Invoke(f, a);
    }
    void Click(string handler) { Call(handler, null, EventArgs.Empty); }
    object Get(string name)
    {
        var p = typeof(ViewForm).GetProperty(name, Any);
        return p != null ? p.GetValue(f) : typeof(ViewForm).GetField(name, Any).GetValue(f);
    }
    List<Roi> Rois { get { return (List<Roi>)Get("RoiList"); } }
    void Select(int i) { typeof(ViewForm).GetField("SelectedRoiIndex", Any).SetValue(f, i); }

    // The mouse on the first tile showing voxel p.
    void Mouse(string handler, MouseButtons b, Point3D p)
    {
        Point s = ((Point[])Call("trans3dTo2d", p))[0];
        Call(handler, null, new MouseEventArgs(b, 1, s.X, s.Y, 0));
    }
    void Drag(MouseButtons b, Point3D p1, Point3D p2)
    {
        Mouse("pbMain_MouseDown", b, p1);
        Mouse("pbMain_MouseMove", b, p2);
        Mouse("pbMain_MouseUp", b, p2);
    }

    // Answers the next modal dialogs in order: the text goes into its editable combo (InputBox,
    // InputForm, file name of a file dialog), then OK / Save / Yes is pressed; "Cancel" presses Cancel.
    static void Answer(params string[] texts)
    {
        var q = new Queue<string>(texts);
        // Holds the dialog just answered, so a later tick does not answer it again while it is
        // closing.
        Form last = null;
        // A Windows Forms timer ticks through the UI thread's message loop, which a modal dialog
        // keeps pumping. The tick therefore runs while the handler is still waiting in its dialog.
        var t = new Timer { Interval = 200 };
        t.Tick += (s, e) =>
        {
            var d = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible && x != last);
            if (d == null) return;
            last = d;
            var all = All(d).ToList();
            string text = q.Dequeue();
            if (text != null && text != "Cancel")
                all.OfType<ComboBox>().Where(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).OrderBy(c => c.Top).Last().Text = text;
            all.OfType<Button>().First(x => (text == "Cancel" ? new[] { "Cancel" } : new[] { "OK", "Save", "Yes" }).Contains(x.Text.Replace("&", ""))).PerformClick();
            if (q.Count == 0) t.Stop();
        };
        t.Start();
    }
    static IEnumerable<Control> All(Control c)
    {
        foreach (Control k in c.Controls) { yield return k; foreach (var x in All(k)) yield return x; }
    }

    // Runs a handler and returns the report it wrote through ValvivioLib.MakeTempTextFile.
    static string Report(Action a)
    {
        Directory.CreateDirectory(Constants.TempDir);
        var before = Directory.GetFiles(Constants.TempDir, "*.txt");
        a();
        // Exactly one new .txt must appear; none or several makes Single throw.
        return File.ReadAllText(Directory.GetFiles(Constants.TempDir, "*.txt").Except(before).Single());
    }

    [Fact]
    public void BoxPolygonAndCircleRoisGiveTheirMeansInStatistics()
    {
        // On the slope-1 volume a voxel's value is x + 1. The box over x 4..9 has maximum 10 and
        // mean 7.5, and the polygon over x 12..20 has maximum 21.
        Click("btBox_Click");
        Drag(MouseButtons.Left, new Point3D(4, 4, 2), new Point3D(9, 7, 2));
        Click("btPolygonMode_Click");
        foreach (var p in new[] { new Point3D(12, 12, 0), new Point3D(20, 12, 0), new Point3D(20, 20, 0), new Point3D(12, 20, 0) })
            Mouse("pbMain_Click", MouseButtons.Left, p);
        Mouse("pbMain_DoubleClick", MouseButtons.Left, new Point3D(12, 20, 0));
        Drag(MouseButtons.Right, new Point3D(25, 6, 3), new Point3D(25, 6, 3));

        Assert.Equal("Box Polygon CircleA", string.Join(" ", Rois.Select(r => r.Sp)));
        string[] rows = Report(() => Click("btStatistics_Click")).Split('\n');
        // x 4..9 -> mean 7.5; polygon x 12..20 -> 17; circle r=3 around x 25 -> 26
        Assert.StartsWith("0\t10\t7.5\t", rows[1]);
        Assert.StartsWith("1\t21\t17\t", rows[2]);
        // The circle's maximum 29 is the value at x 28, three voxels right of its centre at x 25.
        Assert.StartsWith("2\t29\t26\t1.55", rows[3]);

        // a left click in select mode picks the ROI under the mouse
        Click("btSelectingMouse_Click");
        Mouse("pbMain_MouseDown", MouseButtons.Left, new Point3D(16, 16, 0));
        Assert.Equal(1, Get("SelectedRoiIndex"));
    }

    [Fact]
    public void LineRoiWritesItsProfile()
    {
        Click("btLine_Click");
        // Armed before the drag, because finishing the line opens a dialog, which is answered with
        // 2.
        Answer("2");
        // Skip(1) below drops the header. Column 3 of each row is the sampled value, rising from 3
        // at x 2 by one per voxel.
        string profile = Report(() => Drag(MouseButtons.Left, new Point3D(2, 16, 1), new Point3D(12, 16, 1)));
        Assert.Equal(Roi.Shape.Line, Rois.Single().Sp);
        // one sample per 2 mm = per voxel, value x + 1
        Assert.Equal(Enumerable.Range(3, 10).Select(i => (float)i), profile.Trim().Split('\n').Skip(1).Select(l => float.Parse(l.Split('\t')[3])));
    }

    [Fact]
    public void SeedFillsTheMaskAndMaskHistogramCountsIt()
    {
        Click("miSeed_Click");
        Mouse("pbMain_MouseDown", MouseButtons.Left, new Point3D(16, 16, 3));
        Mouse("pbMain_MouseUp", MouseButtons.Left, new Point3D(16, 16, 3));
        int white = ((BrushRoi)Get("BrRoi")).V.Count(b => b == (byte)MaskColor.White);
        Assert.True(white > 0);
        // released outside the image (on the scale): the mask stays
        Mouse("pbMain_MouseDown", MouseButtons.Left, new Point3D(16, 16, 3));
        Call("pbMain_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 20, 300, 0));
        Assert.Equal(white, ((BrushRoi)Get("BrRoi")).V.Count(b => b == (byte)MaskColor.White));
        string hist = Report(() => Click("miHistogram_Click"));
        // Column 1 of each histogram row is a count, and the counts add up to the white voxels.
        Assert.Equal(white, hist.Trim().Split('\n').Sum(l => int.Parse(l.Split('\t')[1])));
    }

    [Fact]
    public void TagsKeysEditDeleteCopyPasteExtendAndGravity()
    {
        // Added straight to the list: a box from (4,4,2) to (9,7,3) and a radius-3 circle at
        // (25,6,3).
        Rois.Add(Roi.Parse("Box;4,4,2;9,7,3;"));
        Rois.Add(Roi.Parse("CircleA;25,6,3;3;"));
        Select(0);
        // L tags the selected ROI and N the next one. N leaves the circle's Comment empty, as
        // checked further down.
        Call("ViewForm_KeyDown", null, new KeyEventArgs(Keys.L));
        Select(1);
        Call("ViewForm_KeyDown", null, new KeyEventArgs(Keys.N));
        Call("display");
        // 0.34 = 10 / 29, the maxima, and 0.29 = 7.5 / 26, the means.
        Assert.Contains("L/N       0.34   0.29", (string)Get("LnRatioText"));
        Click("btTnRatioCopy_Click");
        Assert.Contains("Lesion   10.00   7.50", Clipboard.GetText());

        Select(0);
        Click("btRoiNormal_Click");
        Assert.Equal(new[] { "Normal", "" }, Rois.Select(r => r.Comment));

        Select(1);
        Answer("CircleA;10,10,3;2;edited");
        Click("btRoiEdit_Click");
        Assert.Equal("CircleA;10,10,3;2;edited", Rois[1].ToString());

        Click("btCopyAllRoi_Click");
        Call("ViewForm_KeyDown", null, new KeyEventArgs(Keys.Delete));
        Assert.Single(Rois);
        Answer((string)null);
        Click("btRoiClear_Click");
        Assert.Empty(Rois);
        Click("btPasteRoi_Click");
        Assert.Equal("Box;4,4,2;9,7,3;Normal&CircleA;10,10,3;2;edited", string.Join("&", Rois));

        Select(0);
        // Extends the box by one slice each way in z, from 2..3 to 1..4, and leaves x and y alone.
        Click("btRoiExtension_Click");
        Assert.Equal("Box;4,4,1;9,7,4;Normal", Rois[0].ToString());
        Click("miSetRoiAtGravityCenter_Click");
        Assert.Equal("CircleA;16,16,4;10;G", Rois.Last().ToString());
    }

    [Fact]
    public void MeasurementReports()
    {
        Rois.Add(Roi.Parse("Box;4,4,2;9,7,3;"));
        Rois.Add(Roi.Parse("CircleA;25,6,3;1;"));
        Answer((string)null);
        Click("miMeanAllRoi_Click");
        Assert.Equal("16.75", Clipboard.GetText());    // (7.5 + 26) / 2

        Select(1);
        // The first line is voxel (25,5,3) of the radius-1 circle, with its value 26.
        Assert.Equal("25\t5\t3\t26", Report(() => Click("miVoxelList_Click")).Split('\r')[0]);
        Assert.Equal("0\t1\r\n1\t0", Report(() => Click("miHistogramRoi_Click")).Substring(0, 8));
        // The extra column is the second volume's value at that voxel: 2 * 26 = 52.
        Assert.Equal("25\t5\t3\t26\t52", Report(() => Click("btScattergram_Click")).Split('\r')[0]);
        // Frame 1 adds 100 to every voxel, so 27 and 26 become 127 and 126.
        Assert.Equal("msec\tmax\tmean\r\n30000\t27\t26\r\n90000\t127\t126\r\n", Report(() => Click("btTac_Click")));
        Assert.InRange(Application.OpenForms.OfType<GraphPanelForm>().Single().graphPanel1.Ymin, 0, 26);   // the lowest mean is on the plot

        Rois.Clear();
        // ROI i covers x i, y 0..i in slice 0: i + 1 voxels, all of value i + 1.
        for (int i = 0; i < 9; i++) Rois.Add(Roi.Parse(string.Format("Box;{0},0,0;{0},{1},0;", i, i)));
        // Worked: ROIs 3, 5 and 7 have 4, 6 and 8 voxels of values 4, 6 and 8, so (16 + 36 + 64) /
        // 18 = 6.444445. ROIs 4, 6 and 8 give (25 + 49 + 81) / 21 = 7.380952.
        Click("btRed_Click");
        // max 1, max 2, mean 3, then pixel-weighted means of ROIs 3,5,7 and 4,6,8
        Assert.EndsWith(";\t1\t2\t3\t6.444445\t7.380952", Clipboard.GetText());
    }

    [Fact]
    public void SaveAsFormatsReloadWithTheSameValues()
    {
        var m = (Volume)Get("Matrix");
        m.PatientName = "山田太郎";
        // (ECAT7 reads its header template beside Application.StartupPath, the test host here)
        foreach (var job in new[] { "miSaveAsPRAformat_Click:a.vol", "miSaveAsAnalyze_Click:d.hdr", "miSaveAsNeurostat_Click:e.hdr",
            "toolStripMenuItemSaveAsDrView_Click:f" })
        {
            string path = Path.Combine(dir, job.Split(':')[1]);
            Answer(path);
            Click(job.Split(':')[0]);
            var v = new Volume(path);
            // NEUROSTAT holds one frame, the others both; int16 formats within one step
            Assert.Equal(job.Contains("Neuro") ? 1 : 2, v.Nf);
            if (job.Contains("DrView")) Assert.Equal(m.PatientName, v.PatientName);
            Assert.Equal(2f, v.Pz);
            // v.Length bounds the loop. For the one-frame NEUROSTAT file only frame 0 of the
            // source, the first block of Vd, is compared.
            for (int i = 0; i < v.Length; i++) Assert.InRange(v.Vd[i] - m.Vd[i], -0.01, 0.01);
        }
    }

    [Fact]
    public void Ecat7SaveOfAVolumeWithoutPathProposesTempV()
    {
        ((Volume)Get("Matrix")).Fullpath = null;
        var d = (SaveFileDialog)Get("saveFileDialog1");
        foreach (var job in new[] { "miSaveAsEcat7old_Click", "miSaveAsEcat7_Click" })
        {
            Answer("Cancel");
            Click(job);
            Assert.StartsWith("temp.v", d.FileName);
        }
    }

    [Fact]
    public void PictureLayoutPropertyTitleAndCapture()
    {
        var panel = (Control)Get("panelMain");
        ((SaveFileDialog)Get("saveFileDialog1")).InitialDirectory = dir;
        for (int mode = 0; mode < 3; mode++)
        {
            string path = Path.Combine(dir, mode + ".bmp");
            Answer(mode.ToString(), path);
            Click("miSaveAPicture_Click");
            // Loaded from a copy of the bytes, so the file is not held open and the folder can
            // still be deleted.
            using (var img = Image.FromStream(new MemoryStream(File.ReadAllBytes(path))))
                Assert.Equal(new[] { new Size(panel.Width, panel.Height), new Size(panel.Width - 100, panel.Height - 60), new Size(100, 570) }[mode], img.Size);
        }

        Click("btSaveLayout_Click");
        // The preset's name carries the tile counts. It lands outside the test folder, hence the
        // delete.
        string preset = Path.Combine(Constants.PresetDir, string.Format("x{0}_y{1}_v2.txt", Get("TileX"), Get("TileY")));
        Assert.StartsWith("TileX=", File.ReadAllText(preset));
        File.Delete(preset);

        Assert.Contains("Matrix: 32x32x8", Report(() => Click("miProperty_Click")));

        Answer("<PATIENT_ID>!");
        Click("miTitleFormat_Click");
        Assert.Equal("<PATIENT_ID>!", Get("TitleFormat"));

        // the view goes to the clipboard; the outside gateway program is missing here
        Answer((string)null);
        Click("btScreenCapture_Click");
        Assert.True(Clipboard.ContainsImage());
    }

    [Fact]
    public void IsosurfaceOfASphereIsAClosedStlOfItsSize()
    {
        // radius 10 voxels of 2 mm, centre (40,40,40) mm; iso 50 lies half a voxel outside: r = 21 mm
        var v = new Volume(40, 40, 40, 1, 2, 2, 2);
        for (int i = 0; i < v.Length; i++)
        {
            int x = i % 40 - 20, y = i / 40 % 40 - 20, z = i / 1600 - 20;
            v.Vd[i] = x * x + y * y + z * z <= 100 ? 100 : 0;
        }
        f = new ViewForm(new[] { v });
        f.Show();
        Answer("50");
        Click("miPolygon_Click");

        // Binary STL has an 80-byte header, the triangle count at byte 80, then 50 bytes per
        // triangle (normal, three vertices, attribute). The length must therefore be 84 + 50n.
        byte[] b = File.ReadAllBytes(Constants.TempDir + "temp.stl");
        int n = BitConverter.ToInt32(b, 80);
        Assert.Equal(84 + 50 * n, b.Length);
        var edges = new HashSet<string>();
        var c = new List<float>();
        for (int i = 0; i < n; i++)
            for (int k = 0; k < 3; k++)
            {
                // Vertex j of triangle i starts 12 bytes past the triangle's normal; j % 3 makes
                // vertex 3 wrap to vertex 0.
                Func<int, string> vertex = j => string.Join(",", Enumerable.Range(0, 3).Select(a => BitConverter.ToSingle(b, 96 + 50 * i + 12 * (j % 3) + 4 * a)));
                // closed and consistently oriented: every directed edge appears once, its reverse once
                Assert.True(edges.Add(vertex(k) + ">" + vertex(k + 1)));
                c.Add(BitConverter.ToSingle(b, 96 + 50 * i + 12 * k));
            }
        Assert.All(edges, e => Assert.Contains(string.Join(">", e.Split('>').Reverse()), edges));
        // Centre 40 mm minus and plus r 21 mm puts x between 19 and 61, within half a millimetre.
        Assert.InRange(c.Min(), 18.5, 19.5);
        Assert.InRange(c.Max(), 60.5, 61.5);
    }
}
