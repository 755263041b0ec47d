using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VELLENEX;
using Xunit;

// The viewer core: a volume opened through new ViewForm(volumes) is drawn, and the rules of
// replace/undo/redo and of the tile cells.
public class ViewFormCoreTests : IDisposable
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
    ViewForm f;

    public void Dispose()
    {
        if (f != null) f.Dispose();
    }

    // 16x16x4 voxels, 2 frames; voxel value = value everywhere, the left half of every slice 0.
    static Volume Vol(float value, int n = 16)
    {
        var v = new Volume(n, n, 4, 2);
        for (int fr = 0; fr < 2; fr++)
            for (int z = 0; z < 4; z++)
                for (int y = 0; y < n; y++)
                    for (int x = n / 2; x < n; x++) v.SetFloatValue(fr, x, y, z, value);
        return v;
    }

    object Call(string name, params object[] args)
    {
        return typeof(ViewForm).GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(f, args);
    }

    object Get(string name)
    {
        var p = typeof(ViewForm).GetProperty(name, Any);
        return p != null ? p.GetValue(f) : typeof(ViewForm).GetField(name, Any).GetValue(f);
    }

    [Fact]
    public void OpensAndDrawsTheVolume()
    {
        f = new ViewForm(new[] { Vol(100) });
        f.Show();
        Call("display");

        var bmp = (Bitmap)Get("FullBmp");
        float zoom = (float)Get("Zoom");
        var table = (Color[])Get("ColorTableZero");
        // first tile: left half is the minimum colour, right half the maximum (scale max = volume max)
        int y = 60 + (int)(8 * zoom);
        Assert.Equal(table[0].ToArgb() & 0xFFFFFF, bmp.GetPixel(100 + (int)(4 * zoom), y).ToArgb() & 0xFFFFFF);
        Assert.Equal(table[table.Length - 1].ToArgb() & 0xFFFFFF, bmp.GetPixel(100 + (int)(12 * zoom), y).ToArgb() & 0xFFFFFF);
        Assert.Equal(2, ((ComboBox)Get("cbFrames")).Items.Count);
    }

    [Fact]
    public void DynamicCoronalTilesStepThroughTheFrames()
    {
        Volume v = Vol(100);
        for (int i = v.Length / 2; i < v.Length; i++) v.Vd[i] = 100 - v.Vd[i];   // frame 1: the left half 100, the right half 0
        f = new ViewForm(new[] { v });
        f.Show();
        ((RadioButton)Get("btCor")).Checked = true;
        ((CheckBox)Get("btDyn")).Checked = true;
        Call("initCells", 3, 1, false, 1);   // a tile more than the frames stays background
        Call("display");

        var bmp = (Bitmap)Get("FullBmp");
        float zoom = (float)Get("Zoom");
        var table = (Color[])Get("ColorTableZero");
        int y = 60 + (int)(2 * zoom);
        Assert.Equal(table[0].ToArgb() & 0xFFFFFF, bmp.GetPixel(100 + (int)(4 * zoom), y).ToArgb() & 0xFFFFFF);
        Assert.Equal(table[table.Length - 1].ToArgb() & 0xFFFFFF, bmp.GetPixel(100 + (int)(20 * zoom), y).ToArgb() & 0xFFFFFF);
    }

    [Fact]
    public void ReplaceUndoRedo()
    {
        Volume a = Vol(1), b = Vol(2, 8), c = Vol(3);
        f = new ViewForm(new[] { a });
        Assert.False((bool)Call("undo"));

        Call("replace", b, -1);
        Assert.Same(b, Get("Matrix"));
        // the mask follows the size of the shown volume
        Assert.Equal(b.Length, ((BrushRoi)Get("BrRoi")).V.Length);

        Assert.True((bool)Call("undo"));
        Assert.Same(a, Get("Matrix"));
        Assert.Equal(a.Length, ((BrushRoi)Get("BrRoi")).V.Length);
        Call("redo");
        Assert.Same(b, Get("Matrix"));
        Call("redo");
        Assert.Same(b, Get("Matrix"));

        // a replace after undo drops the volumes that redo would have returned to
        Call("undo");
        Call("replace", c);
        Call("redo");
        Assert.Same(c, Get("Matrix"));
        Call("undo");
        Assert.Same(a, Get("Matrix"));
    }

    [Fact]
    public void InitCellsAndSlicePositions()
    {
        f = new ViewForm(new[] { Vol(1), Vol(2) });
        Call("initCells", 3, 2, false, 2);
        var cells = (ViewForm.Cell[,])Get("Cells");
        Assert.Equal(new[] { 0, 2, 4, 6, 8, 10 }, new[] { cells[0, 0], cells[1, 0], cells[2, 0], cells[0, 1], cells[1, 1], cells[2, 1] }.Select(x => x.SlicePosition));
        Assert.Equal(2, cells[1, 1].BrendRates.Count);

        Call("ChangeSlicePositions", 3);
        // -1,-1 keeps the tile counts and the first slice, and only changes the step
        Call("initCells", -1, -1, false, -1);
        cells = f.Cells;
        Assert.Equal(3, (int)Get("TileX"));
        Assert.Equal(2, (int)Get("TileY"));
        Assert.Equal(new[] { 3, 2, 1, 0, -1, -2 }, new[] { cells[0, 0], cells[1, 0], cells[2, 0], cells[0, 1], cells[1, 1], cells[2, 1] }.Select(x => x.SlicePosition));
    }
}
