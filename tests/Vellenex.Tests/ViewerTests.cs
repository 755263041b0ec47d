/*
 * Drives TallaVo's MainForm and its child windows through reflection, calling the same private
 * handlers a click, key or wheel would reach. xUnit builds a new instance per test, so each test
 * gets a fresh DICOM folder and a new, shown MainForm. Dispose closes every open form and deletes
 * the folder. Menu and Open pump messages after acting so the resulting windows exist before
 * asserting. Modal boxes and dialogs are answered by WinForms timers, whose ticks keep running
 * inside the modal message loop started by the action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TallaVo;
using Vellenex.Tests;
using Xunit;

// The viewer's jobs (menus, toolbar, keys, mouse), each run through TallaVo's MainForm or ImageForm
// the way a click would, on the DICOM files of ViewerTestDicom (CT series 1 and 2, MR 3, RGB 4).
public class ViewerTests : IDisposable
{
    /// <summary>
    /// Reaches private and public instance members alike.
    /// </summary>
    const BindingFlags BF = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
    readonly string dir = ViewerTestDicom.MakeSet();
    readonly TallaVo.MainForm mf = new TallaVo.MainForm();

    public ViewerTests()
    {
        // Turns off first-run handling so the form starts as if it had run before.
        mf.Opt.FirstTime = false;
        ((Timer)F(mf, "timerMonitorFreeMemory")).Enabled = false;
        mf.Show();
    }

    public void Dispose()
    {
        // Copies the list before disposing, since disposing a form removes it from
        // Application.OpenForms during the loop.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
        Directory.Delete(dir, true);
    }

    static object F(object o, string name) { return o.GetType().GetField(name, BF).GetValue(o); }
    /// <summary>
    /// Looks the method up by name alone, which throws on an overloaded name; Open therefore
    /// selects its overload by parameter types.
    /// </summary>
    static object Call(object o, string name, params object[] a) { return o.GetType().GetMethod(name, BF).Invoke(o, a); }
    void Menu(string name) { ((MenuItem)F(mf, name)).PerformClick(); Application.DoEvents(); }
    void Tool(string name)
    {
        var b = (ToolBarButton)F(mf, name);
        // Raising ButtonClick by hand does not flip a toggle button, so Pushed is flipped first to
        // match a real click.
        if (b.Style == ToolBarButtonStyle.ToggleButton) b.Pushed = !b.Pushed;
        Call(mf, "toolBar1_ButtonClick", F(mf, "toolBar1"), new ToolBarButtonClickEventArgs(b));
    }
    /// <summary>
    /// Picks the string[] overload of open; the paths may be folders or files.
    /// </summary>
    void Open(params string[] paths) { mf.GetType().GetMethod("open", BF, null, new[] { typeof(string[]) }, null).Invoke(mf, new object[] { paths }); Application.DoEvents(); }
    ImageForm[] Windows() { return mf.MdiChildren.OfType<ImageForm>().ToArray(); }
    /// <summary>
    /// Takes the first window matching modality and series and activates it, so menu commands that
    /// act on the active child reach it.
    /// </summary>
    ImageForm Window(string modality, int series) { var f = Windows().First(w => w.GetPresentDicom().Modality == modality && w.GetPresentDicom().SeriesID == series); f.Activate(); Application.DoEvents(); return f; }
    /// <summary>
    /// Handlers are named ImageForm_&lt;event&gt;; the args carry one click and no wheel delta.
    /// </summary>
    static void Mouse(ImageForm f, string ev, MouseButtons b, int x, int y) { Call(f, "ImageForm_" + ev, f, new MouseEventArgs(b, 1, x, y, 0)); }

    // Answers the message box that the action shows and returns its text.
    static string Answer(DialogResult r, Action a)
    {
        string text = null;
        // Polls every 100 ms for a form whose type is named MessageBoxForm. When one appears, it
        // stops polling, reads the box's text field and sets DialogResult, which closes the modal
        // box.
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
            if (box == null) return;
            t.Stop();
            text = (string)F(box, "msgbox_text");
            box.DialogResult = r;
        };
        t.Start();
        // Blocks until the box closes; if no box ever appears, the result is null.
        a();
        t.Dispose();
        return text;
    }

    [Fact]
    public void OpenFolder_OneWindowPerSeries_AndRecentEntry()
    {
        Open(dir);
        // Window order is not assumed; entries are modality+series:image count, sorted as strings.
        Assert.Equal(new[] { "CT1:3", "CT2:2", "MR3:2", "OT4:1" }, Windows().Select(w => w.GetPresentDicom().Modality + w.GetPresentDicom().SeriesID + ":" + w.GetDicoms().Length).OrderBy(s => s).ToArray());
        // The newest recent entry shows the opened folder path.
        Assert.Equal(dir, ((MenuItem)F(mf, "menuItemRecent1")).Text);
    }

    [Fact]
    public void OpenFiles_TwoMrFilesGiveOneWindow()
    {
        Open(Path.Combine(dir, "mr3_0.dcm"), Path.Combine(dir, "mr3_1.dcm"));
        Assert.Equal(2, Windows().Single().GetDicoms().Length);
    }

    [Fact]
    public void InputForm_OpensFolderUnderSearchPath_OnlyOneForm()
    {
        // With the search path set to the folder's parent, the bare folder name is enough.
        mf.Opt.SearchPath = Path.GetDirectoryName(dir);
        Menu("menuItemShowInputForm");
        // Opening again from the toolbar must not add a second InputForm; Single checks that.
        Tool("toolBarButtonShowInputForm");
        InputForm inp = mf.MdiChildren.OfType<InputForm>().Single();
        ((TextBox)F(inp, "textBoxFolderName")).Text = Path.GetFileName(dir);
        ((Button)F(inp, "buttonOpen")).PerformClick();
        Assert.Equal(4, Windows().Length);
        ((TextBox)F(inp, "textBoxFolderName")).Text = "none";
        // A name with no such folder under the search path brings up a message box, answered OK,
        // whose text is checked.
        Assert.Equal("フォルダが存在しません。", Answer(DialogResult.OK, () => ((Button)F(inp, "buttonOpen")).PerformClick()));
    }

    [Fact]
    public void Recent_ReopensAfterCloseAll_ClearResets()
    {
        Open(dir);
        Menu("menuItemCloseAllForms");
        Assert.Empty(Windows());
        // Reopens the folder from the recent entry after everything was closed.
        Menu("menuItemRecent1");
        Assert.Equal(4, Windows().Length);
        Menu("menuItemClearRecents");
        // After clearing, the first entry shows placeholder text instead of a path.
        Assert.Equal("（最近開いた画像１）", ((MenuItem)F(mf, "menuItemRecent1")).Text);
    }

    [Fact]
    public void OpenLockedFile_ReportsNoneRead_ViewerStays()
    {
        string text, p = Path.Combine(dir, "mr3_0.dcm");
        // FileShare.None keeps the viewer from opening the file while it stays open here.
        using (new FileStream(p, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            text = Answer(DialogResult.OK, () => Open(p));
        Assert.Contains("読み込めたのは0個", text);
        Assert.True(mf.Visible);
    }

    [Fact]
    public void Property_ShowsFieldsWithMrTimes()
    {
        Open(dir);
        // Activating the MR window makes the property command report on it; TR 2000 comes from
        // Write.
        Window("MR", 3);
        Menu("menuItemProperty");
        string s = Application.OpenForms.OfType<Vallerix.TextBoxForm>().Single().TextBox1.Text;
        Assert.Contains("種類:MR", s);
        Assert.Contains("ピクセル間隔:2.5mm", s);
        Assert.Contains("TR:2000", s);
    }

    [Fact]
    public void DuplicateAndClose()
    {
        Open(dir);
        Window("CT", 1);
        // Duplicating CT series 1 adds a fifth window, so two windows then hold 3 images.
        Menu("menuItemDuplicate");
        Assert.Equal(5, Windows().Length);
        Assert.Equal(2, Windows().Count(w => w.GetDicoms().Length == 3));
        // Only the active window is closed.
        Menu("menuItemCloseOneForm");
        Assert.Equal(4, Windows().Length);
        Menu("menuItemCloseAllForms");
        Assert.Empty(Windows());
    }

    [Fact]
    public void SelectAll_PresetGoesToEveryWindow_ReleaseOnlyActive()
    {
        Open(dir);
        Menu("menuItemSelectAll");
        // With every window selected, the lung preset sets WC -700 on all four.
        Menu("menuItemLungWindow");
        Assert.All(Windows(), w => Assert.Equal(-700, w.WC));
        Menu("menuItemReleaseSelect");
        Window("CT", 2);
        Menu("menuItemBoneWindow");
        // After release, only the active CT 2 window takes the bone preset (WW 1000), so exactly
        // one window reports WC 300.
        Assert.Equal(new[] { 300 }, Windows().Where(w => w.WW == 1000).Select(w => w.WC).ToArray());
    }

    [Fact]
    public void DrawingMode_MenuAndStatusPanel()
    {
        var panel = (StatusBarPanel)F(mf, "statusBarPanelDrawingMode");
        Menu("menuItemUseGdi32WithClear");
        Assert.Equal(Option.MyDrawingMode.Gdi32WithClear, mf.Opt.DrawingMode);
        Assert.Equal("高速", panel.Text);
        // Clicking the mode panel moves from the fast mode to GdiPlus and changes the panel label.
        Call(mf, "statusBar1_PanelClick", F(mf, "statusBar1"), new StatusBarPanelClickEventArgs(panel, MouseButtons.Left, 1, 0, 0));
        Assert.Equal(Option.MyDrawingMode.GdiPlus, mf.Opt.DrawingMode);
        Assert.Equal("精密", panel.Text);
        Assert.False(((MenuItem)F(mf, "menuItemUseGdi32WithoutClear")).Visible);
    }

    [Fact]
    public void Measure_DragMakesDistance_DeleteRemoves_MoveShiftsImage()
    {
        Open(dir);
        ImageForm ct = Window("CT", 1);
        Menu("menuItemMeasure");
        // rate is screen pixels per image pixel.
        float rate = (float)F(ct, "rate");
        Mouse(ct, "MouseDown", MouseButtons.Left, 60, 100);
        Mouse(ct, "MouseMove", MouseButtons.Left, 160, 100);
        Mouse(ct, "MouseUp", MouseButtons.Left, 160, 100);
        var mos = (ArrayList)F(ct, "mathObjects");
        // A 100-pixel screen drag spans 100/rate image pixels at 2.5 mm spacing. For example, rate
        // 2 gives 50 pixels and the text "125.00mm".
        Assert.Equal(string.Format("{0:0.00mm}", 100 / rate * 2.5), ((Vallerix.MathObject)mos[0]).Text);
        Tool("toolBarButtonDeleteMeasure");
        Assert.Empty(mos);
        // In move mode, after one zoom step, a drag of (+30,+10) shifts origin by exactly that
        // much.
        Tool("toolBarButtonMoveImage");
        Menu("menuItemZoomUp");
        PointF o = (PointF)F(ct, "origin");
        Mouse(ct, "MouseDown", MouseButtons.Left, 100, 100);
        Mouse(ct, "MouseMove", MouseButtons.Left, 130, 110);
        Assert.Equal(new PointF(o.X + 30, o.Y + 10), (PointF)F(ct, "origin"));
    }

    [Fact]
    public void Zoom_Fit_Pixel1x()
    {
        Open(dir);
        ImageForm ct = Window("CT", 1);
        float fit = (float)F(ct, "rate");
        Menu("menuItemZoomUp");
        // One zoom step multiplies rate by 1.1, compared to three decimals.
        Assert.Equal(fit * 1.1f, (float)F(ct, "rate"), 3);
        Menu("menuItemPixel1x");
        Assert.Equal(1f, (float)F(ct, "rate"));
        Menu("menuItemFitImageSizeToPictureBox");
        Assert.Equal(fit, (float)F(ct, "rate"));
    }

    [Fact]
    public void Presets_RightDrag_Original()
    {
        Open(dir);
        ImageForm ct = Window("CT", 1);
        Menu("menuItemLungWindow");
        // The lung preset is WC -700 / WW 1700; the original-window command reports 0/0.
        Assert.Equal(new[] { -700, 1700 }, new[] { ct.WC, ct.WW });
        Menu("menuItemOriginalWindow");
        Assert.Equal(new[] { 0, 0 }, new[] { ct.WC, ct.WW });
        Mouse(ct, "MouseDown", MouseButtons.Right, 100, 100);
        Mouse(ct, "MouseMove", MouseButtons.Right, 150, 80);
        Mouse(ct, "MouseUp", MouseButtons.Right, 150, 80);
        // A right drag of (+50,-20) gives 60/450, which matches the file's 40/400 with WW raised
        // by 50 and WC by 20.
        Assert.Equal(new[] { 60, 450 }, new[] { ct.WC, ct.WW });
    }

    [Fact]
    public void Layout2x2_TilesTheWindows()
    {
        Open(dir);
        Menu("menuItem2x2");
        Rectangle[] r = Windows().Select(w => w.Bounds).ToArray();
        // Four distinct positions, one shared size and two distinct X values mean a two-column
        // grid.
        Assert.Equal(4, r.Select(b => b.Location).Distinct().Count());
        Assert.Single(r.Select(b => b.Size).Distinct());
        Assert.Equal(2, r.Select(b => b.X).Distinct().Count());
    }

    [Fact]
    public void Sorts_AndReverse()
    {
        Open(dir);
        ImageForm ct = Window("CT", 1);
        Func<string> order = () => string.Join(",", ct.GetDicoms().Select(d => d.ImageID));
        // Files were written with image numbers opposite to slice order, so the default order
        // 1,2,3 is by image number.
        Assert.Equal("1,2,3", order());
        Menu("menuItemSortBySL");
        // Image i lies at slice location (3-i)*5, so ascending slice location gives 3,2,1.
        Assert.Equal("3,2,1", order());
        Menu("menuItemSortByIm");
        Menu("menuItemReverse");
        Assert.Equal("3,2,1", order());
    }

    [Fact]
    public void OptionDialog_EditsLungPreset()
    {
        Open(dir);
        ImageForm ct = Window("CT", 1);
        string[] answers = { "-600", "1500" };
        int n = 0;
        bool asked = false;
        FormTriviewerOption shown = null;
        var answered = new HashSet<Form>();
        var t = new Timer { Interval = 150 };
        // Each tick handles whichever dialog is open. The first tick that sees the option dialog
        // selects the first window preset. It then posts the change-button click with BeginInvoke
        // so that click runs after the tick returns. Each new number form gets the next answer,
        // and the answered set keeps a form from being filled twice. Once both answers are in and
        // no number form is open, OK is clicked.
        t.Tick += (s, e) =>
        {
            Form num = Application.OpenForms.OfType<Vallerix.InputNumberForm>().FirstOrDefault();
            var opt = Application.OpenForms.OfType<FormTriviewerOption>().FirstOrDefault();
            // Keeps the last option dialog seen so its result can still be checked after it
            // closes.
            shown = opt ?? shown;
            if (num != null && n < 2 && answered.Add(num)) { ((TextBox)F(num, "textBox1")).Text = answers[n++]; ((Button)F(num, "button1")).PerformClick(); }
            else if (num != null) return;
            else if (opt != null && !asked)
            {
                asked = true;
                var presets = (ListView)F(opt, "listViewWindow");
                ((TabControl)F(opt, "tabControl1")).SelectedTab = (TabPage)presets.Parent;
                presets.Items[0].Selected = true;
                opt.BeginInvoke(new Action(((Button)F(opt, "buttonChangeWindow")).PerformClick));
            }
            else if (opt != null && n == 2) ((Button)F(opt, "buttonOK")).PerformClick();
        };
        t.Start();
        Menu("menuItemOption");
        t.Dispose();
        Assert.True(shown.OK && shown.DialogResult == DialogResult.OK);
        Menu("menuItemLungWindow");
        // The edited first preset is what the lung command now applies.
        Assert.Equal(new[] { -600, 1500 }, new[] { ct.WC, ct.WW });
    }

    [Fact]
    public void PixelMapping_Toggles()
    {
        Open(dir);
        ImageForm ct = Window("CT", 1);
        Menu("menuItemPixelMapping");
        Assert.True(ct.DoPixelMapping);
        // 20 倍を超えて拡大し、画像の左上の角を窓の中へ移す (値は画像の中の画素だけに描く)
        while ((float)F(ct, "rate") < 20) Menu("menuItemZoomUp");
        Tool("toolBarButtonMoveImage");
        Mouse(ct, "MouseDown", MouseButtons.Left, 0, 0);
        // The drag has no MouseUp; origin moves by 1300 in both directions.
        Mouse(ct, "MouseMove", MouseButtons.Left, 1300, 1300);
        Menu("menuItemPixelMapping");
        Assert.False(ct.DoPixelMapping);
    }

    [Fact]
    public void DefaultSize_TakesActiveClientSize()
    {
        Open(dir);
        ImageForm ct = Window("CT", 1);
        ct.ClientSize = new Size(321, 234);
        // The menu asks for confirmation; answering Yes stores the active window's client size.
        Answer(DialogResult.Yes, () => Menu("menuItemDefaultImageFormSize"));
        Assert.Equal(ct.ClientSize, mf.Opt.DefaultImageFormSize);
    }

    [Fact]
    public void VersionAndShortcutList()
    {
        Assert.Contains("Copyright 2006 TallaVo", Answer(DialogResult.OK, () => Menu("menuItemVersionInformation")));
        Assert.Contains("CTRL+Q:フォルダ名の入力", Answer(DialogResult.OK, () => Menu("menuItemShowShortCutKeys")));
    }

    [Fact]
    public void Readme_ShipsBesideTheProgram()
    {
        // readme.txt must sit in the folder of the built TallaVo assembly.
        Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(TallaVo.MainForm).Assembly.Location), "readme.txt")));
    }

    [Fact]
    public void Keys_And_Wheel_StepImagesAndSeries()
    {
        Open(dir);
        ImageForm ct = Window("CT", 1);
        Call(ct, "ProcessDialogKey", Keys.Right);
        Assert.Equal(1, ct.PresentNo);
        Call(ct, "ProcessDialogKey", Keys.Down);
        Assert.Equal(2, ct.PresentNo);
        Call(ct, "ProcessDialogKey", Keys.Up);
        // From image 2, Up goes back to image 0.
        Assert.Equal(0, ct.PresentNo);
        // A delta of -240 is two wheel notches, taking the active window from image 0 to 2.
        Call(mf, "MainForm_MouseWheel", mf, new MouseEventArgs(MouseButtons.None, 0, 0, 0, -240));
        Assert.Equal(2, ct.PresentNo);
        Call(ct, "ProcessDialogKey", Keys.Left);
        Assert.Equal(1, ct.PresentNo);
    }

    [Fact]
    public void Toolbar_InformationCyclesTags_BorderToggles()
    {
        Open(dir);
        Tool("toolBarButtonInformation");
        Tool("toolBarButtonInformation");
        // Two clicks reach tag state 2, and a third wraps to 0.
        Assert.Equal(2, mf.Opt.TagState);
        Tool("toolBarButtonInformation");
        Assert.Equal(0, mf.Opt.TagState);
        Tool("toolBarButtonFormBorderStyle");
        // The border button sets FormBorderStyle.None on every image window.
        Assert.All(Windows(), w => Assert.Equal(FormBorderStyle.None, w.FormBorderStyle));
    }

    // GDI+ mode (精密): the CT body (40 HU at the file's window 40/400) is drawn mid-grey, not
    // left transparent (black). The next slice, stored with intercept -964, has its body at
    // 100 HU and is drawn lighter at the same window.
    [Fact]
    public void GdiPlusPicture_ShowsImagePixels()
    {
        string next = Path.Combine(dir, "ct1_1.dcm");
        // Code page 28591 maps each byte to one char, so the file's bytes round-trip unchanged.
        // Both strings are six bytes, so element lengths and offsets stay the same.
        File.WriteAllText(next, File.ReadAllText(next, Encoding.GetEncoding(28591)).Replace("-1024 ", "-964  "), Encoding.GetEncoding(28591));
        Open(dir);
        ImageForm ct = Window("CT", 1);
        ct.Draw();
        // Data pixel (64,110) has r = 46, lies outside both lungs and outside the bone disc, so it
        // is 40 HU; DtoP maps it to picture coordinates.
        Point p = ct.DtoP(64, 110);
        // The OR forces alpha to 255 so only RGB is compared; 40 HU at the window centre gives
        // 128.
        Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), ((Bitmap)ct.BackgroundImage).GetPixel(p.X, p.Y).ToArgb() | unchecked((int)0xFF000000));
        Call(ct, "ProcessDialogKey", Keys.Right);
        // ct1_1 has image number 2, the next image after Right. Stored 1064 with intercept -964
        // gives 100 HU, which is 0.15 of the 400 width above centre, so 0.65*255 ≈ 166.
        Assert.Equal(Color.FromArgb(166, 166, 166).ToArgb(), ((Bitmap)ct.BackgroundImage).GetPixel(p.X, p.Y).ToArgb() | unchecked((int)0xFF000000));
    }

    // タグ一覧 (implicit VR): past a 262-byte meta group the data set's tags are listed, with the
    // items of a sequence of undefined length in line.
    [Fact]
    public void TagList_ListsDataSetAfterLongMetaGroup()
    {
        string path = Path.Combine(dir, "implicit.dcm");
        var meta = new BinaryWriter(new MemoryStream());
        foreach (string m in new[] { "0002UI1.2.840.10008.5.1.4.1.1.2\0", "0003UI1.2.392.200036.9116.2.6.1.48.1214245415.1235452188.517436.20240105103015.1",
            "0010UI1.2.840.10008.1.2\0", "0012UI1.2.392.200036.9116.2.6.1.48.1214245415.1235452188.517436.2\0", "0013SHTESTVIEWER_1_0_5_2024 ", "0016AECT_STATION_01 " })
        {
            // The meta group stays explicit VR: group 2, element from hex, VR, two-byte length,
            // value.
            meta.Write((ushort)2); meta.Write(Convert.ToUInt16(m.Substring(0, 4), 16)); meta.Write(Encoding.ASCII.GetBytes(m.Substring(4, 2))); meta.Write((ushort)(m.Length - 6)); meta.Write(Encoding.ASCII.GetBytes(m.Substring(6)));
        }
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(new byte[128]); w.Write(Encoding.ASCII.GetBytes("DICM"));
            w.Write((ushort)2); w.Write((ushort)0); w.Write(Encoding.ASCII.GetBytes("UL")); w.Write((ushort)4); w.Write((int)meta.BaseStream.Length); w.Write(((MemoryStream)meta.BaseStream).ToArray());
            foreach (var el in new[] { Tuple.Create(0x00080060, 2, "CT"), Tuple.Create(0x00081140, -1, ""), Tuple.Create(unchecked((int)0xFFFEE000), -1, ""), Tuple.Create(0x00081150, 26, "1.2.840.10008.5.1.4.1.1.2\0"),
                Tuple.Create(unchecked((int)0xFFFEE00D), 0, ""), Tuple.Create(unchecked((int)0xFFFEE0DD), 0, ""), Tuple.Create(0x00100010, 12, "YAMADA^TARO "), Tuple.Create(0x7FE00010, 4, "\0\0\0\0") })
            {
                // Data-set elements use the implicit VR layout: tag, four-byte length, value. -1
                // marks the undefined-length sequence and item, closed by the two delimiters.
                w.Write((ushort)(el.Item1 >> 16)); w.Write((ushort)el.Item1); w.Write(el.Item2); w.Write(Encoding.ASCII.GetBytes(el.Item3));
            }
        }
        using (var v = new Vallerix.DicomTagViewer(path))
        {
            var items = ((ListView)F(v, "listView1")).Items.Cast<ListViewItem>().ToList();
            // Rows whose group starts with "F" (item and delimiter tags) are skipped; the rest
            // give group and element from the first two columns.
            Assert.Equal(new[] { "0002 0000", "0008 0060", "0008 1140", "0008 1150", "0010 0010", "7FE0 0010" }, items.Where(i => !i.Text.StartsWith("F")).Select(i => i.Text + " " + i.SubItems[1].Text));
            // Column 3 holds the value, including its padding space.
            Assert.Equal("YAMADA^TARO ", items.Single(i => i.Text == "0010").SubItems[3].Text);
        }
    }

    [Fact]
    public void Closing_SavesOptionsAndRecentList()
    {
        Open(dir);
        // Both files are written beside the executable when MainForm closes and are removed in
        // finally so later tests start without them.
        string option = Path.Combine(Application.StartupPath, "option.xml"), recent = Path.Combine(Application.StartupPath, "recent.txt");
        try
        {
            mf.Close();
            // FirstTime was set to false in the constructor; reading it back shows the options
            // were saved.
            Assert.False(Option.Load().FirstTime);
            Assert.Equal(dir, File.ReadAllLines(recent)[0]);
        }
        finally
        {
            File.Delete(option);
            File.Delete(recent);
        }
    }
}
