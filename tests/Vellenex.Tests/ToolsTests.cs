/*
 * Runs the Tools menu forms' handlers by reflection against volumes and DICOM files written into a
 * per-test temp folder. It then checks the files, text boxes and viewer forms the tools produce.
 * Phantom writes a test object with regions of known value, so assertions can read fixed voxels. F
 * reads private fields up the class hierarchy, Click invokes a handler with a null sender, and
 * Answer fills in a file dialog from a one-shot timer armed before the click that opens it.
 * Dispose disposes every open form, viewers the tools opened included, and then deletes the
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VELLENEX;
using Vellenex.Tests;
using Xunit;

// The Tools menu forms, each through its own handler (called by reflection, as a click would).
public class ToolsTests : IDisposable
{
    const BindingFlags BF = BindingFlags.Instance | BindingFlags.NonPublic;
    readonly string dir = Path.Combine(Path.GetTempPath(), "tools" + Guid.NewGuid().ToString("N"));

    public ToolsTests() { Directory.CreateDirectory(dir); }

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
        Directory.Delete(dir, true);
    }

    static object F(object o, string name)
    {
        // Walks up the base types because GetField does not return private fields declared on a
        // base class, as with the file dialog's own controls.
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo fi = t.GetField(name, BF);
            if (fi != null) return fi.GetValue(o);
        }
        // When no class in the chain has the field, MissingFieldException names it.
        throw new MissingFieldException(name);
    }

    static void Click(Form f, string handler)
    {
        f.GetType().GetMethod(handler, BF).Invoke(f, new object[] { null, EventArgs.Empty });
    }

    // Types path into the form's file dialog once its modal loop runs, and presses Save/Open.
    static void Answer(Form f, string dialog, string path)
    {
        FileDialog fd = (FileDialog)F(f, dialog);
        Timer t = new Timer { Interval = 300 };
        t.Tick += (s, e) =>
        {
            // Stopped first, so the timer fires only once.
            t.Stop();
            ((ComboBox)F(fd, "fileNameComboBox")).Text = path;
            ((Button)F(fd, "openSaveButton")).PerformClick();
        };
        t.Start();
    }

    // 48x48x40 (2 mm) test object: background 10, an ellipsoid 100, a box 200 and a ball 300, off centre.
    string Phantom(string name, int n = 1)
    {
        Volume v = new Volume(48, 48, 40, 1, 2f, 2f, 2f);
        // Each voxel's value comes from its indices. The first matching region wins, so the ball
        // overrides the box and the ellipsoid.
        v = v.XyzfLoop((x, y, z, f) =>
        {
            // Ellipsoid semi-axes are 16, 12 and 10 voxels around (24,24,20).
            double ex = (x - 24) / 16.0, ey = (y - 24) / 12.0, ez = (z - 20) / 10.0;
            // A ball of radius 4 voxels (4 squared is 16) centred at (30,30,16).
            if ((x - 30) * (x - 30) + (y - 30) * (y - 30) + (z - 16) * (z - 16) <= 16) return 300;
            if (x >= 10 && x <= 18 && y >= 14 && y <= 22 && z >= 14 && z <= 24) return 200;
            return ex * ex + ey * ey + ez * ez <= 1 ? 100 : 10;
        });
        string p = Path.Combine(dir, name);
        v.SaveAsPRAformat(p);
        return p;
    }

    [Fact]
    public void BatchReslicerSavesEachVolumeBesideItsSourceAtTheGivenVoxelSize()
    {
        string p = Phantom("a.vol");
        var f = new BatchReslicerFrom();
        ((ListBox)F(f, "lb1")).Items.Add(p);
        ((TextBox)F(f, "tbPx")).Text = "4";
        ((TextBox)F(f, "tbPy")).Text = "3";
        ((TextBox)F(f, "tbPz")).Text = "2.5";
        Click(f, "btReslice_Click");
        Volume r = new Volume(p + "_resliced");
        // Worked: 48 x 2 / 4 = 24, 48 x 2 / 3 = 32, and 40 x 2 / 2.5 = 32.
        Assert.Equal(new[] { 24, 32, 32 }, new[] { r.Nx, r.Ny, r.Nz });
        Assert.Equal(new[] { 4f, 3f, 2.5f }, new[] { r.Px, r.Py, r.Pz });
        // The ball centre (30,30,16) x 2 mm is (60,60,32) mm. Divided by 4, 3 and 2.5 that gives
        // (15, 20, 12.8), and voxel z 13 holds it.
        Assert.Equal(300, r.GetFloatValue(15, 20, 13, 0));   // the ball at (60, 60, 32) mm
    }

    [Fact]
    public void DvConvertorWritesDrViewBesideTheSource()
    {
        string p = Phantom("a.vol");
        var f = new DvConvertorForm();
        ((ListBox)F(f, "lb1")).Items.Add(p);
        Click(f, "btConvert_Click");
        byte[] head = File.ReadAllBytes(p + "_dv").Take(4).ToArray();
        Assert.Equal(new byte[4], head);
        // The DrView values are rounded before comparing, and the phantom holds only whole
        // numbers.
        Assert.Equal(new Volume(p).Vd, new Volume(p + "_dv").Vd.Select(x => (float)Math.Round(x)).ToArray());
    }

    [Fact]
    public void RegistrationRecoversAKnownRigidMove()
    {
        string a = Phantom("a.vol");
        string b = Path.Combine(dir, "b.vol");
        // Three shifts in mm, then three angles in degrees, in Transform's argument order.
        double[] known = { 4, -3, 2, 5, -4, 6 };
        // b is a moved by the known parameters, so registering a onto b should find them again.
        new Volume(a).Transform(known[0], known[1], known[2], known[3], known[4], known[5]).SaveAsPRAformat(b);
        var f = new RegistrationForm();
        ((TextBox)F(f, "tbRef")).Text = b;
        ((TextBox)F(f, "tbMov")).Text = a;
        Click(f, "btRegister_Click");
        string[] lines = ((TextBox)F(f, "tbResult")).Text.Split(new[] { "\r\n" }, StringSplitOptions.None);
        // The reference is listed first, with all six parameters zero.
        Assert.Equal("b.vol,0,0,0,0,0,0", lines[0]);
        string[] ss = lines[1].Split(',');
        Assert.Equal("a.vol", ss[0]);
        for (int i = 0; i < 6; i++) Assert.InRange(double.Parse(ss[i + 1]), known[i] - 1, known[i] + 1);  // 1 mm < 1 voxel, 1 degree
        Assert.Single(Application.OpenForms.OfType<ViewForm>());
    }

    [Fact]
    public void SubtractionFormComputesTheMacroDifference()
    {
        Volume v1 = new Volume(8, 8, 2), v2 = new Volume(8, 8, 2);
        // An 8x8 slice is 64 voxels, so v1 is 400 in slice 0 and 140 in slice 1; v2 is 250
        // throughout.
        for (int i = 0; i < v1.Length; i++) { v1.Vd[i] = i < 64 ? 400 : 140; v2.Vd[i] = 250; }
        string p1 = Path.Combine(dir, "v1"), p2 = Path.Combine(dir, "v2");
        v1.SaveAsPRAformat(p1);
        v2.SaveAsPRAformat(p2);
        var f = new SubtractionForm();
        ((TextBox)F(f, "tbPath1")).Text = p1;
        ((TextBox)F(f, "tbPath2")).Text = p2;
        Click(f, "btSubtract_Click");
        // The VolumeExs list of the viewer the subtraction opened; its third entry is read as the
        // result.
        var shown = (System.Collections.IList)F(Application.OpenForms.OfType<ViewForm>().Single(), "VolumeExs");
        Assert.Equal(3, shown.Count);
        Volume s = (Volume)shown[2].GetType().GetProperty("Current").GetValue(shown[2]);
        Assert.Equal(50, s.Nx);
        Assert.Equal(225, s.GetFloatValue(25, 25, 0, 0));   // 400 - 1.1 * 250 + 100
        Assert.Equal(100, s.GetFloatValue(25, 25, 1, 0));   // under 150: baseline
    }

    [Fact]
    public void DicomConverterReadsAFolderAndConvertsItToPra()
    {
        string d = Path.Combine(dir, "dcm");
        Directory.CreateDirectory(d);
        // The files are named IM9 down to IM5 while k rises, and slice k holds 100 + 10k + x. The
        // fifth argument steps by 3 per file, matching the Pz of 3 checked below.
        for (int k = 0; k < 5; k++)
            ViewerTestDicom.Write(Path.Combine(d, "IM" + (9 - k)), "CT", 1, k + 1, k * 3, 1,
                Enumerable.Range(0, 128 * 128).Select(i => (short)(100 + 10 * k + i % 128)).ToArray(), null);
        var f = new DicomConverterForm();
        ((TextBox)F(f, "tbPath")).Text = d;
        Click(f, "brRead_Click");
        Assert.Equal(5, ((ListView)F(f, "listView1")).Items.Count);
        string o = Path.Combine(dir, "pra");
        // Armed before btProcess_Click opens the save dialog.
        Answer(f, "saveFileDialog1", o);
        Click(f, "btProcess_Click");
        Volume v = new Volume(o);
        Assert.Equal(new[] { 128, 128, 5 }, new[] { v.Nx, v.Ny, v.Nz });
        Assert.Equal(3f, v.Pz);
        // Worked: z 3 holds k = 3, so x 5 gives 100 + 30 + 5 = 135. The slices are stacked by k,
        // not by ascending file name.
        Assert.Equal(135, v.GetFloatValue(5, 7, 3, 0));
    }

    [Fact]
    public void DicomConverterConvertsASingleSliceWithoutDescriptions()
    {
        string d = Path.Combine(dir, "one"), p = Path.Combine(d, "IM1");
        Directory.CreateDirectory(d);
        ViewerTestDicom.Write(p, "CT", 1, 1, 0, 1, Enumerable.Range(0, 128 * 128).Select(i => (short)(100 + i % 128)).ToArray(), null);
        byte[] b = File.ReadAllBytes(p);   // no series description either: its tag (0008,103E) becomes (0008,1040)
        // Little-endian group 0008, element 103E: the element's low byte at offset 2 becomes 0x40.
        // First throws if the tag is absent.
        b[Enumerable.Range(0, b.Length).First(i => b[i] == 8 && b[i + 1] == 0 && b[i + 2] == 0x3E && b[i + 3] == 0x10) + 2] = 0x40;
        File.WriteAllBytes(p, b);
        var f = new DicomConverterForm();
        ((TextBox)F(f, "tbPath")).Text = d;
        Click(f, "brRead_Click");
        string o = Path.Combine(dir, "pra");
        Answer(f, "saveFileDialog1", o);
        Timer t = new Timer { Interval = 300 };   // then the direction prompt: OK (axial)
        // Polls for the InputBox and presses its OK once it appears.
        t.Tick += (s, e) => { InputBox ib = Application.OpenForms.OfType<InputBox>().FirstOrDefault(); if (ib != null) { t.Stop(); Click(ib, "btOk_Click"); } };
        t.Start();
        // The finally stops the polling timer even when processing throws.
        try { Click(f, "btProcess_Click"); } finally { t.Stop(); }
        Volume v = new Volume(o);
        Assert.Equal(new[] { 128, 128, 1 }, new[] { v.Nx, v.Ny, v.Nz });
        Assert.Equal(105, v.GetFloatValue(5, 7, 0, 0));
    }

    [Fact]
    public void DicomConverterReadsLargeImagesWithTheTagLogOnAndPastAnIconSequence()
    {
        string d = Path.Combine(dir, "dcm");
        Directory.CreateDirectory(d);
        for (int k = 0; k < 2; k++)
            ViewerTestDicom.Write(Path.Combine(d, "IM" + k), "CT", 1, k + 1, k * 3, 1, new short[256 * 256], null, k == 1);
        // A global setting, saved here and restored in finally so other tests see the old value.
        bool log = Config.DicomLogOutput;
        Config.DicomLogOutput = true;   // each file's tags go to output/log_<name>.txt
        try
        {
            var f = new DicomConverterForm();
            ((TextBox)F(f, "tbPath")).Text = d;
            Click(f, "brRead_Click");
            Assert.Equal(2, ((ListView)F(f, "listView1")).Items.Count);
        }
        finally
        {
            Config.DicomLogOutput = log;
            // The logs land outside the test folder, so they are removed by name.
            foreach (string k in new[] { "IM0", "IM1" }) File.Delete(Constants.OutputDir + "log_" + k + ".txt");
        }
    }

    [Fact]
    public void MonteSphereBlendsIntoWhatIsAlreadyThere()
    {
        // A box of 1000 first; the sphere of the same value must leave its voxels at 1000.
        MethodInfo gen = typeof(Volume).Assembly.GetType("VELLENEX.PhantomGenerator").GetMethod("Generate");
        // An 8x8x8 matrix at 0, a box over x 4..7 at 1000, then a MonteSphere of the same value
        // 1000 at 4,4,4.
        Volume v = (Volume)gen.Invoke(null, new object[] { "Matrix 8,8,8\r\nBackground 0\r\nBox 4,0,0,7,7,7,1000\r\nMonteSphere 4,4,4,1,1000" });
        // (4,4,4) lies in the box, which the sphere must not raise above 1000.
        Assert.Equal(1000, v.GetFloatValue(4, 4, 4, 0));
        Assert.InRange(v.GetFloatValue(3, 3, 3, 0), 480, 560);   // an eighth of the ball: 1000 * 0.52
    }

    [Fact]
    public void PhantomMakerAppliesThePickedFilter()
    {
        var f = new PhantomMakerForm();
        ((TextBox)F(f, "tbProtocol")).Text = "Matrix 24,24,24\r\nBackground 0\r\nBox 8,8,8,15,15,15,1000";
        ((ComboBox)F(f, "cbFilter")).SelectedItem = "Gaussian";
        ((TextBox)F(f, "tbFilterParam")).Text = "4";
        Click(f, "btConstruct_Click");
        var shown = (System.Collections.IList)F(Application.OpenForms.OfType<ViewForm>().Single(), "VolumeExs");
        Volume v = (Volume)shown[0].GetType().GetProperty("Current").GetValue(shown[0]);
        // x 8 is the box's first column, where the Gaussian with parameter 4 mixes 1000 with the
        // background 0.
        Assert.InRange(v.GetFloatValue(8, 12, 12, 0), 100, 900);   // the box edge is blurred
    }

    [Fact]
    public void MergeAddsTheVolumes()
    {
        string a = Phantom("a.vol"), b = Phantom("b.vol"), o = Path.Combine(dir, "merged");
        var f = new MergeForm();
        ((ListBox)F(f, "lb1")).Items.AddRange(new object[] { a, b });
        Answer(f, "saveFileDialog1", o);
        Click(f, "btMerge_Click");
        // Ball voxel (30,30,16): 300 + 300.
        Assert.Equal(600, new Volume(o).GetFloatValue(30, 30, 16, 0));
    }

    [Fact]
    public void VoxelComparerCountsTheDifferingVoxels()
    {
        string a = Phantom("a.vol"), b = Path.Combine(dir, "b.vol");
        Volume v = new Volume(a);
        // One background voxel, value 10 in the phantom, becomes 55, a single difference of 10 -
        // 55.
        v.SetFloatValue(0, 1, 2, 3, 55);
        v.SaveAsPRAformat(b);
        var f = new VoxelComparerForm();
        ((TextBox)F(f, "textBox1")).Text = a;
        ((TextBox)F(f, "textBox2")).Text = b;
        Click(f, "btCompareFloat_Click");
        Assert.Contains("Number of voxels with different values = 1,", ((TextBox)F(f, "tbSummary")).Text);
        Click(f, "buttonCompare_Click");
        Assert.StartsWith("N=1, dmax=0, dmin=-45,", ((TextBox)F(f, "tbSummary")).Text);   // 10 - 55
        // b is replaced by a 24x24x20 volume, half the size on every axis.
        new Volume(24, 24, 20, 1, 2f, 2f, 2f).SaveAsPRAformat(b);
        Click(f, "buttonCompare_Click");
        Assert.Equal("Different matrix sizes prevented further comparison.", ((TextBox)F(f, "tbSummary")).Text);
    }

    [Fact]
    public void DicomSorterCopiesIntoPatientSeriesFolders()
    {
        ViewerTestDicom.Write(Path.Combine(dir, "IM1"), "MR", 3, 1, 0, 1, new short[128 * 128], null);
        ViewerTestDicom.Write(Path.Combine(dir, "IM2"), "T2/FLAIR", 4, 1, 0, 1, new short[128 * 128], null);
        var f = new DicomSorter();
        ((TextBox)F(f, "textBox1")).Text = dir;
        Click(f, "button1_Click");
        Assert.True(File.Exists(Path.Combine(dir, "P0001_MR_SERIES_3_", "IM1")));   // ID + description, spaces to _
        Assert.True(File.Exists(Path.Combine(dir, "P0001_T2_FLAIR_SERIES_4_", "IM2")));   // a slash too: one folder
    }
}
