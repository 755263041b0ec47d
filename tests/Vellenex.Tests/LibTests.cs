using System;
using System.IO;
using VELLENEX;
using Xunit;

namespace Vellenex.Tests
{
	public class LibTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "lib" + Guid.NewGuid().ToString("N"));

		public LibTests() { Directory.CreateDirectory(dir); }
		public void Dispose() { Directory.Delete(dir, true); }

		static Volume Sample()
		{
			var v = new Volume(4, 3, 2);
			for (int i = 0; i < v.Length; i++) v.Vd[i] = (i - 10) * 1.7f;
			v.ScanStartTime = 1234567890;
			v.DoseStartTime = 1234567000;
			return v;
		}

		// Every open reads the shipped Jalvotec rule table first; PRA keeps floats and the two times
		// (written as DateTime text, read back by GetOldStyleDatetime).
		[Fact]
		public void Pra_SaveThenOpen_KeepsValuesAndTimes()
		{
			var v = Sample();
			string p = Path.Combine(dir, "a.pra");
			v.SaveAsPRAformat(p);
			var r = new Volume(p);
			Assert.Equal(v.Vd, r.Vd);
			Assert.Equal(v.ScanStartTime, r.ScanStartTime);
			Assert.Equal(v.DoseStartTime, r.DoseStartTime);
		}

		// Analyze stores int16 scaled by FloatArrayToShort: negative and positive values come back
		// within half a step.
		[Fact]
		public void Analyze_SaveThenOpen_ValuesWithinOneShortStep()
		{
			var v = Sample();
			v.SaveAsAnalyze(Path.Combine(dir, "b"));
			var r = new Volume(Path.Combine(dir, "b.hdr"));
			float step = 13 * 1.7f / 32767;
			for (int i = 0; i < v.Length; i++)
				Assert.InRange(r.Vd[i] - v.Vd[i], -step, step);
		}

		// A 3-frame Analyze file (int16 and float32) opens with one frame-time row a frame: Property
		// lists them, Trim frames keeps frames 1-2, and Save as PRA reopens with those frames.
		[Fact]
		public void Analyze_MultiFrame_PropertyTrimAndSaveAsPra()
		{
			var v = new Volume(4, 3, 2, 3);
			for (int i = 0; i < v.Length; i++) v.Vd[i] = i % 7;
			v.SaveAsAnalyze(Path.Combine(dir, "s"));
			v.SaveAsAnalyzeFloat(Path.Combine(dir, "f"));
			foreach (string name in new[] { "s.hdr", "f.hdr" })
			{
				var r = new Volume(Path.Combine(dir, name));
				Assert.Contains("\r\n#2\t", r.ToString());
				r.TrimF(1, 2).SaveAsPRAformat(Path.Combine(dir, "t.pra"));
				var t = new Volume(Path.Combine(dir, "t.pra"));
				Assert.Equal(2, t.Nf);
				for (int i = 0; i < t.Vd.Length; i++)
					Assert.Equal(v.Vd[24 + i], t.Vd[i], 3);
			}
		}

		// Blank lines (a trailing newline too) are no rows: the colour table parses every row as numbers.
		[Fact]
		public void ReadTextTable_SkipsBlankLines_ShippedRainbowHas256Colours()
		{
			string p = Path.Combine(dir, "t.txt");
			File.WriteAllText(p, "a\tb\r\n\r\nc\td\te\r\n");
			var t = ValvivioLib.ReadTextTable(p);
			Assert.Equal(2, t.Count);
			Assert.Equal(new[] { "c", "d", "e" }, t[1]);

			var clut = ValvivioLib.ReadTextTable(Constants.ClutDir + Config.ClutFilename, ',');
			Assert.Equal(256, clut.Count);
			Assert.All(clut, row => Assert.InRange(int.Parse(row[2]), 0, 255));
		}

		[Fact]
		public void RunLengthMask_RoundTrip()
		{
			var mask = new byte[70000];
			for (int i = 100; i < 66000; i++) mask[i] = (byte)MaskColor.White;
			mask[69999] = (byte)MaskColor.Blue;
			string p = Path.Combine(dir, "m.msk");
			ValvivioLib.SaveArrayByRunLength(mask, p);
			Assert.Equal(mask, ValvivioLib.LoadArrayByRunLength(p));
			Assert.True(new FileInfo(p).Length < 100);
		}
	}
}
