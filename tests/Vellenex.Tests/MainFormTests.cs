/*
 * xUnit tests that open and show a MainForm for each test and drive its handlers by reflection.
 * Drops are simulated through OnDragDrop and OnDragEnter. Modal dialogs are answered from WinForms
 * timers that fire once the dialog's message loop is running. Pra writes uniform volumes into a
 * per-test temporary folder. Dispose closes every open form, clears the static MainForm.Instance
 * and deletes the folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VELLENEX;
using Xunit;

// MainForm's jobs, each through its own handler (called by reflection, as a click would) or the
// static Open.
public class MainFormTests : IDisposable
{
    /// <summary>
    /// Field initialisers run before the constructor body, which then shows this form.
    /// </summary>
    readonly MainForm mf = new MainForm();
    readonly string dir = Path.Combine(Path.GetTempPath(), "mft" + Guid.NewGuid().ToString("N"));

    public MainFormTests()
    {
        Directory.CreateDirectory(dir);
        mf.Show();
    }

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
        // Instance is static, so it is set back to null once the forms are disposed.
        MainForm.Instance = null;
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Writes an n×n×4 volume with every voxel set to value. name may include subfolders of dir,
    /// which must already exist. Returns the full path.
    /// </summary>
    string Pra(string name, float value, int n = 16)
    {
        Volume v = new Volume(n, n, 4);
        for (int i = 0; i < v.Length; i++) v.SetFloatValue(i, value);
        string p = Path.Combine(dir, name);
        v.SaveAsPRAformat(p);
        return p;
    }

    /// <summary>
    /// The result is whatever Invoke returns, which is null for void handlers.
    /// </summary>
    object Call(string handler, object sender = null)
    {
        return typeof(MainForm).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(mf, new object[] { sender, EventArgs.Empty });
    }

    /// <summary>
    /// params lets one drop carry several paths.
    /// </summary>
    static void Drop(Control c, params string[] paths)
    {
        typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] {
            new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.All, DragDropEffects.All) });
    }

    // Runs a once the message loop of a modal dialog is running.
    static void Later(Action a)
    {
        // The timer stops on its first tick, so a runs exactly once, 300 ms after the call.
        Timer t = new Timer { Interval = 300 };
        t.Tick += (s, e) => { t.Stop(); a(); };
        t.Start();
    }

    // Types a file name into the MainForm's file dialog and presses Open/Save.
    void Answer(string dialog, string path)
    {
        // Reads MainForm's private dialog by field name.
        FileDialog fd = (FileDialog)typeof(MainForm).GetField(dialog, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mf);
        fd.InitialDirectory = Path.GetDirectoryName(path); // Mono は無い ~/Desktop をモーダルで知らせて止まる
        // This must be queued before the handler is called, because ShowDialog blocks the calling
        // code until the dialog closes. Once open, the timer fills in the dialog's private name
        // box and clicks its Open/Save button.
        Later(() =>
        {
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fd)).Text = path;
            ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fd)).PerformClick();
        });
    }

    static T[] Open<T>() { return Application.OpenForms.OfType<T>().ToArray(); }

    [Fact]
    public void DropFileOpensViewerAndMostRecentOpensItAgain()
    {
        string p = Pra("a.pra", 1);
        Drop(mf, p);
        Assert.Single(Open<ViewForm>());
        // The most recent path is the first line of the Recent file.
        Assert.Equal(p, File.ReadAllLines(Constants.Recent)[0]);
        Call("miOpenMostRecent_Click");
        // Reopening adds a second viewer rather than reusing the first.
        Assert.Equal(2, Open<ViewForm>().Length);
    }

    [Fact]
    public void DraggedTextIsRefusedByTheDropTargets()
    {
        foreach (Control c in new[] { mf, (Control)typeof(MainForm).GetField("lvMulti", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mf) })
        {
            // The data holds text only and the allowed effect is None, so OnDragEnter must leave
            // Effect at None.
            var e = new DragEventArgs(new DataObject(DataFormats.Text, "text"), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
            typeof(Control).GetMethod("OnDragEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });
            Assert.Equal(DragDropEffects.None, e.Effect);
        }
    }

    [Fact]
    public void FileOpenTakesBitmap()
    {
        string p = Path.Combine(dir, "b.bmp");
        using (Bitmap b = new Bitmap(8, 6)) b.Save(p);
        Answer("openFileDialog1", p);
        Call("miOpen_Click");
        Assert.Single(Open<ViewForm>());
    }

    [Fact]
    public void OpenFolderGoesToDicomConverter()
    {
        // A folder path goes to the DICOM converter instead of a viewer.
        MainForm.Open(dir);
        Assert.Single(Open<DicomConverterForm>());
    }

    [Fact]
    public void MacroGaussian5mmWritesG5File()
    {
        Pra("a.pra", 10);
        string m = Path.Combine(dir, "m.txt");
        // Header, command, then its argument. a.pra is named relative to the macro's folder, and
        // the output name adds g5 to the input name.
        File.WriteAllLines(m, new[] { "VELLENEXMacro", "Transform", "Gaussian5mm a.pra" });
        MainForm.Open(m);
        Assert.Equal(16, new Volume(Path.Combine(dir, "a.prag5")).Nx);
    }

    [Fact]
    public void MacroSubtractionShowsThreeTrimmedVolumes()
    {
        Pra("a.pra", 400, 64);
        Pra("b.pra", 250, 64);
        string m = Path.Combine(dir, "m.txt");
        File.WriteAllLines(m, new[] { "VPMacro", "Subtraction", "a.pra,0,0,0,0,0,0", "b.pra,0,0,0,0,0,0" });
        MainForm.Open(m);
        Assert.Single(Open<ViewForm>());
    }

    [Fact]
    public void SaveListThenLoadListRestoresTheList()
    {
        Pra("a.pra", 1);
        Pra("b.pra", 2);
        string list = Path.Combine(dir, "l.txt"), saved = Path.Combine(dir, "saved.txt");
        File.WriteAllLines(list, new[] { "a.pra", "b.pra" });
        Drop((Control)typeof(MainForm).GetField("lvMulti", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mf), list);
        Answer("saveFileDialog1", saved);
        Call("btSaveList_Click");
        // The list is cleared first, so the loaded file is what restores the items.
        Call("btClear_Click");
        Answer("openFileDialog1", saved);
        Call("btLoadList_Click");
        ListView lv = (ListView)typeof(MainForm).GetField("lvMulti", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mf);
        Assert.Equal(new[] { "a.pra", "b.pra" }, lv.Items.Cast<ListViewItem>().Select(i => i.Text));
    }

    [Fact]
    public void RetiredMultimatrixCollectsDropsUntilClosed()
    {
        string a = Pra("a.pra", 1), b = Pra("b.pra", 2);
        // This is queued before the call because the handler shows DragDrogForm modally and
        // returns only after it closes.
        Later(() =>
        {
            DragDrogForm dd = Open<DragDrogForm>().Single();
            Drop(dd, a);
            Drop(dd, b);
            dd.Close();
        });
        Call("miMultimatrixRetired_Click");
        Assert.Single(Open<ViewForm>());
    }

    [Fact]
    public void OpenMultiCbfOpensDroppedPatientAndItsP06Brother()
    {
        Directory.CreateDirectory(Path.Combine(dir, "FloatingP", "pat"));
        Directory.CreateDirectory(Path.Combine(dir, "P06", "pat"));
        Pra(Path.Combine("FloatingP", "pat", "CBFdata"), 50);
        Pra(Path.Combine("P06", "pat", "CBFdata"), 40);
        // This handler returns while its drop window is still open, so the drop happens
        // afterwards.
        Call("miOpenMultiCBF_Click");
        // Only the FloatingP patient folder is dropped; the same patient folder under P06 is
        // created beside it.
        Drop(Open<DragDrogForm>().Single(), Path.Combine(dir, "FloatingP", "pat"));
        Assert.Single(Open<ViewForm>());
    }

    [Fact]
    public void MultiMatrixRestFolderCancelOpensNothing()
    {
        // The last open form is taken to be the folder dialog, and cancelling it must open no
        // viewer.
        Later(() => Application.OpenForms.Cast<Form>().Last().DialogResult = DialogResult.Cancel);
        Call("toolStripMenuItem1_Click");
        Assert.Empty(Open<ViewForm>());
    }

    [Fact]
    public void TestFormOpens()
    {
        Call("miTestForm_Click");
        Assert.Single(Open<Test>());
    }

    [Fact]
    public void EditSelectAllCopyAndCopyAllPutTheLogOnClipboard()
    {
        MainForm.Report("log line");
        Call("miSelectAll_Click");
        Call("miCopy_Click");
        Assert.Contains("log line", Clipboard.GetText());
        Assert.StartsWith("Welcome!", Clipboard.GetText());
        // The clipboard is overwritten first, so Copy All cannot pass on the earlier copy.
        Clipboard.SetText("-");
        Call("miCopyAll_Click");
        Assert.Contains("log line", Clipboard.GetText());
    }

    [Fact]
    public void ConfigLoadReadsFieldEqualsValue()
    {
        // The existing config text is kept so the finally block can restore it or remove the file.
        string old = File.Exists(Constants.ConfigFile) ? File.ReadAllText(Constants.ConfigFile) : null;
        File.WriteAllText(Constants.ConfigFile, "TileX = 3\r\nClutFilename = gray.csv\r\n");
        try
        {
            Config.Load();
            Assert.Equal(3, Config.TileX);
            Assert.Equal("gray.csv", Config.ClutFilename);
        }
        finally
        {
            if (old == null) File.Delete(Constants.ConfigFile); else File.WriteAllText(Constants.ConfigFile, old);
            // Config fields are static, so they are set back for the tests that follow.
            Config.TileX = 0;
            Config.ClutFilename = "(standard)Rainbow_Quasatia.csv";
        }
    }
}
