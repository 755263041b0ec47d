using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VELLENEXDicom;
using Xunit;

// The viewer's kernel32/gdi32 calls, run on stubs/libwinapi.so through the dllmap in TallaVo.exe.config.
public class StubsTests
{
	// 高速モード (GDI32): the image window shows the image (left half white, right half black) with
	// its tag text, drawn through CreateDIBSection/StretchBlt/BitBlt.
	[Fact]
	public void Gdi32Mode_RedrawPutsImageAndTagsInWindow()
	{
		var mf = new TallaVo.MainForm();
		try
		{
			mf.Opt.FirstTime = false;
			mf.Opt.TagState = 0;
			mf.Show();
			var d = new Dicom { Columns = 64, Rows = 64, PdShort = new short[64 * 64], PhotometricInterpretation = "MONOCHROME2", WC = 500, WW = 1000, Modality = "CT", PatientName = "TEST" };
			for (int i = 0; i < d.PdShort.Length; i++) d.PdShort[i] = (short)(i % 64 < 32 ? 1000 : 0);
			var f = new TallaVo.ImageForm(new[] { d }, mf);
			f.Show();
			Application.DoEvents();
			typeof(TallaVo.MainForm).GetMethod("menuItemUseGdi32WithClear_Click", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(mf, new object[] { null, EventArgs.Empty });
			Application.DoEvents();

			Size s = f.ClientSize;
			using (var b = new Bitmap(s.Width, s.Height))
			{
				using (Graphics g = Graphics.FromImage(b))
					g.CopyFromScreen(f.PointToScreen(Point.Empty), Point.Empty, s);
				Assert.Equal(Color.White.ToArgb(), b.GetPixel(s.Width / 2 - 20, s.Height / 2).ToArgb());
				Assert.Equal(Color.Black.ToArgb(), b.GetPixel(s.Width / 2 + 20, s.Height / 2).ToArgb());
				// white tag text (the right-hand column, e.g. "64x64") over the black half
				bool found = false;
				for (int y = 0; y < 80 && !found; y++)
					for (int x = s.Width / 2 + 20; x < s.Width && !found; x++)
						found = b.GetPixel(x, y).GetBrightness() > 0.8f;
				Assert.True(found);
			}
		}
		finally
		{
			foreach (Form o in Application.OpenForms.Cast<Form>().ToList()) o.Dispose();
		}
	}

	// The free-memory panel's figure is the system's available memory, read through the Windows
	// MEMORYSTATUS layout; the counter ticks in ns for the lap timings, and a second timed run
	// reports only its own sections.
	[Fact]
	public void MyTools_FreeMemoryAndPerformanceCounter()
	{
		long avail = File.ReadLines("/proc/meminfo").Where(l => l.StartsWith("MemAvailable:"))
			.Select(l => long.Parse(l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) * 1024).First();
		long free = TallaVo.MyTools.freeMemory();
		Assert.InRange(free, avail - (256L << 20), avail + (256L << 20));

		TallaVo.MyTools.PerformanceCounterLap("start");
		System.Threading.Thread.Sleep(50);
		TallaVo.MyTools.PerformanceCounterLap("sleep");
		string[] laps = TallaVo.MyTools.PerformanceCounterStop();
		Assert.InRange(double.Parse(laps[0].Split(':')[1]), 0.05, 0.5);
		TallaVo.MyTools.PerformanceCounterLap("start");
		TallaVo.MyTools.PerformanceCounterLap("read");
		Assert.Equal(new[] { "read", "END" }, TallaVo.MyTools.PerformanceCounterStop().Select(l => l.Split(':')[0]).ToArray());
	}
}
