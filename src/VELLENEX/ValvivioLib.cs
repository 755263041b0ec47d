/*
 * Shared helpers used across the program: array statistics and histograms, rounding for graph axis
 * limits, separated-text table reading, temporary text files and opening files with the desktop,
 * run-length mask files, date and time normalising, float-to-short quantising and 1-D resampling,
 * Gaussian and Hann kernels, a Box-Muller normal generator and a romaji-to-kana converter. Apart
 * from the random-number section and the file, shell and clipboard helpers, members work only on
 * their arguments. The random-number section keeps its generator and a cached second deviate in
 * static fields, so every caller shares one sequence. The flat kernels put x fastest, then y, then
 * z.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace VELLENEX
{
    /// <summary>
    /// 統計、テキスト表、スケーリング、カーネルなどの共通ルーチン
    /// </summary>
    public static class ValvivioLib
    {
        #region statistics

        /// <summary>
        /// Linear scan keeping the largest value. An empty array gives NaN rather than throwing. A
        /// NaN element after the first never wins, because comparisons with NaN are false.
        /// </summary>
        public static float Max(float[] data)
        {
            if (data.Length == 0) return float.NaN;
            float ret = data[0];
            for (int i = 1; i < data.Length; i++)
                if (data[i] > ret) ret = data[i];
            return ret;
        }

        /// <summary>
        /// Double overload with the same handling of empty arrays and NaN as the float one.
        /// </summary>
        public static double Max(double[] data)
        {
            if (data.Length == 0) return double.NaN;
            double ret = data[0];
            for (int i = 1; i < data.Length; i++)
                if (data[i] > ret) ret = data[i];
            return ret;
        }

        public static float Mean(float[] data)
        {
            // Accumulates in double to limit rounding over long float arrays. An empty array gives
            // 0/0, which is NaN.
            double sum = 0;
            foreach (float v in data) sum += v;
            return (float)(sum / data.Length);
        }

        /// <summary>
        /// 標本標準偏差 (n-1 で割る)
        /// </summary>
        public static float Stdev(float[] data)
        {
            // With fewer than two samples the n-1 divisor would be zero, so 0 is returned instead.
            // Example: {1, 3} has mean 2 and squared deviations summing to 2; dividing by 1 and
            // taking the root gives about 1.414.
            if (data.Length < 2) return 0;
            double mean = Mean(data);
            double ss = 0;
            foreach (float v in data) ss += (v - mean) * (v - mean);
            return (float)Math.Sqrt(ss / (data.Length - 1));
        }

        public static double Sum(double[] data)
        {
            double sum = 0;
            foreach (double v in data) sum += v;
            return sum;
        }

        /// <summary>
        /// 最小値から最大値までを bins 等分したヒストグラム。最大値は最後のビンに入る。
        /// </summary>
        public static int[] Histogram(double[] data, int bins)
        {
            // The result always has bins counters, and they are all zero for empty data.
            int[] ret = new int[bins];
            if (data.Length == 0) return ret;
            double min = data[0], max = data[0];
            foreach (double v in data)
            {
                if (v < min) min = v;
                if (v > max) max = v;
            }
            // Bins span min to max, and each value goes to floor((v-min)/width). Example: {0, 5,
            // 10} with 2 bins gives width 5. So 0 lands in bin 0 and 5 in bin 1. For 10 the
            // formula gives bin 2, which the clamp below moves into bin 1, yielding {1, 2}.
            double width = (max - min) / bins;
            foreach (double v in data)
            {
                // When every value is equal the width is 0, so all counts go to bin 0 instead of
                // dividing by zero.
                int b = width > 0 ? (int)((v - min) / width) : 0;
                if (b >= bins) b = bins - 1;
                ret[b]++;
            }
            return ret;
        }

        public static int[] Histogram(float[] data, int bins)
        {
            // Widens to double and reuses the double version, so both overloads bin identically.
            double[] d = new double[data.Length];
            for (int i = 0; i < data.Length; i++) d[i] = data[i];
            return Histogram(d, bins);
        }

        /// <summary>
        /// グラフ軸の上限用に、絶対値を有効数字1桁で切り上げる (0.034 → 0.04, 1234 → 2000, -12 → -20)
        /// </summary>
        public static double UpperRound(double x)
        {
            // Zero, NaN and infinities are returned unchanged, since Log10 of them gives no digit
            // position.
            if (x == 0 || double.IsNaN(x) || double.IsInfinity(x)) return x;
            double a = Math.Abs(x);
            // unit is the power of ten of the leading digit. For 1234, Log10 is about 3.09, its
            // floor is 3 and unit is 1000; Ceiling(1.234) × 1000 then gives 2000.
            double unit = Math.Pow(10, Math.Floor(Math.Log10(a)));
            // The 1e-9 subtraction stops a value already on a multiple from moving up a step. For
            // example, 2000 can give a quotient a hair above 2.0 from floating error, and it stays
            // 2000.
            double ret = Math.Ceiling(a / unit - 1e-9) * unit;
            return x < 0 ? -ret : ret;
        }

        /// <summary>
        /// グラフ軸の下限用に、正の値は有効数字1桁で切り下げ (0.034 → 0.03)、0 以下は UpperRound で絶対値を切り上げる (-12 → -20)
        /// </summary>
        public static double LowerRound(double x)
        {
            // For positive x, subtracting x modulo the leading power of ten truncates to one
            // significant digit: 0.034 % 0.01 is about 0.004, leaving 0.03. Zero and negatives go
            // to UpperRound, which moves negatives further from zero, so the lower bound still
            // encloses the data.
            return x > 0 ? x - x % Math.Pow(10, Math.Floor(Math.Log10(x))) : UpperRound(x);
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            T tmp = a;
            a = b;
            b = tmp;
        }

        #endregion

        #region text files

        /// <summary>
        /// テキストファイルを1行ずつ sep で区切って読む。空行は読み飛ばす。見出し行は呼び出し側で扱う。
        /// </summary>
        public static List<string[]> ReadTextTable(string path, char sep)
        {
            // Each non-blank line becomes one row split on sep. Fields are not trimmed, rows may
            // differ in length, and two separators in a row give an empty field.
            var ret = new List<string[]>();
            using (StreamReader sr = new StreamReader(path))
            {
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    // Lines holding only whitespace are skipped, so row indexes no longer match
                    // file line numbers when the file has blank lines.
                    if (line.Trim() == "") continue;
                    ret.Add(line.Split(sep));
                }
            }
            return ret;
        }

        /// <summary>
        /// タブ区切り (Talairach Daemon の出力など)
        /// </summary>
        public static List<string[]> ReadTextTable(string path)
        {
            return ReadTextTable(path, '\t');
        }

        /// <summary>
        /// text を TempDir の新しいテキストファイルに書き、関連付けられたプログラムで開く。
        /// 開けないときもファイルは残し、場所を報告する。
        /// </summary>
        public static void MakeTempTextFile(string text)
        {
            // CreateDirectory does nothing when the folder already exists. The file name is
            // appended to TempDir directly, so TempDir has to end with a directory separator.
            Directory.CreateDirectory(Constants.TempDir);
            // The name is the local time down to milliseconds, so separate calls normally get
            // separate files.
            string path = Constants.TempDir + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".txt";
            // false overwrites an existing file of that name instead of appending to it.
            using (StreamWriter sw = new StreamWriter(path, false))
            {
                sw.Write(text);
            }
            // The writer is closed by the using block before the file is handed to another
            // program.
            OpenWithShell(path);
        }

        /// <summary>
        /// ファイルやフォルダを関連付けられたプログラムで開く。開けないときは場所を報告する。
        /// </summary>
        public static Process OpenWithShell(string path)
        {
            try
            {
                // A Win32Exception here, raised when no program can be started for the path, moves
                // on to xdg-open.
                return Process.Start(path);
            }
            catch (Win32Exception)
            {
                // Mono (Linux) はシェル実行でファイルやフォルダを開けないので、デスクトップの xdg-open に渡す
                try
                {
                    // Backslashes become the platform separator and the path is quoted, so a path
                    // with spaces stays one argument. With UseShellExecute off, xdg-open is
                    // started directly as a program.
                    return Process.Start(new ProcessStartInfo("xdg-open", "\"" + path.Replace('\\', Path.DirectorySeparatorChar) + "\"") { UseShellExecute = false });
                }
                catch (Win32Exception)
                {
                    // Both attempts failed: the written file stays in place, its path is reported,
                    // and null tells callers that no process was started. Only Win32Exception is
                    // caught; any other exception from Process.Start reaches the caller.
                    MainForm.Report("Saved: " + path);
                    return null;
                }
            }
        }

        /// <summary>
        /// 見出しと各行をタブ区切りでクリップボードへ
        /// </summary>
        public static void ListviewToClipboard(ListView lv)
        {
            // The first line holds the column captions, followed by one line per item. An item's
            // SubItems collection starts with the item's own text, so the first column is included
            // in each row.
            StringBuilder sb = new StringBuilder();
            var head = new List<string>();
            foreach (ColumnHeader ch in lv.Columns) head.Add(ch.Text);
            sb.Append(string.Join("\t", head) + "\r\n");
            foreach (ListViewItem item in lv.Items)
            {
                var cells = new List<string>();
                foreach (ListViewItem.ListViewSubItem si in item.SubItems) cells.Add(si.Text);
                sb.Append(string.Join("\t", cells) + "\r\n");
            }
            Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// マスク(.msk)をランレングスで保存する。
        /// 形式: 先頭に要素数 (int32)、続いて [連続数 int32][値 byte] の繰り返し。リトルエンディアン。
        /// </summary>
        public static void SaveArrayByRunLength(byte[] a, string path)
        {
            using (BinaryWriter bw = new BinaryWriter(new FileStream(path, FileMode.Create, FileAccess.Write)))
            {
                // The element count comes first so the loader can size its array before reading
                // any runs.
                bw.Write(a.Length);
                int i = 0;
                while (i < a.Length)
                {
                    // j scans forward while the bytes repeat, and the run [i, j) is written as its
                    // length, then its value. Example: {5, 5, 5, 0} is stored as count 4, then (3,
                    // 5) and (1, 0), 14 bytes in all. An empty array writes only the count 0.
                    int j = i + 1;
                    while (j < a.Length && a[j] == a[i]) j++;
                    bw.Write(j - i);
                    bw.Write(a[i]);
                    i = j;
                }
            }
        }

        public static byte[] LoadArrayByRunLength(string path)
        {
            using (BinaryReader br = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read)))
            {
                // The leading int32 sizes the result, and runs are then expanded until it is full.
                byte[] ret = new byte[br.ReadInt32()];
                int p = 0;
                while (p < ret.Length)
                {
                    // A run longer than the space left throws IndexOutOfRangeException. A file
                    // that ends too early throws EndOfStreamException.
                    int count = br.ReadInt32();
                    byte v = br.ReadByte();
                    for (int k = 0; k < count; k++) ret[p++] = v;
                }
                return ret;
            }
        }

        #endregion

        #region date and time

        /// <summary>
        /// 1970/01/01 09:00:00 からの秒数 (Volume.StudyDateTime/DoseDateTime の基準)。
        /// date, time は PRA ヘッダの DateTime.ToString() を空白で分けたもの、
        /// または GetFormattedDate/GetFormattedTime の結果。読めなければ 0。
        /// </summary>
        public static int GetOldStyleDatetime(string date, string time)
        {
            // Date and time are joined and trimmed, so an empty time leaves just the date, which
            // the date-only formats read as midnight.
            string s = (date + " " + time).Trim();
            // Fixed formats, with and without leading zeros, are tried first in the invariant
            // culture. Then free parsing is tried in the current culture and last in the invariant
            // culture, so strings written in the local format are still read.
            string[] formats = { "yyyy/MM/dd H:mm:ss", "yyyy/M/d H:mm:ss", "yyyy/MM/dd", "yyyy/M/d" };
            DateTime dt;
            if (!DateTime.TryParseExact(s, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) &&
                !DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out dt) &&
                !DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                return 0;
            // The difference from the fixed base is truncated to whole seconds. An input one day
            // after the base gives 86400, and inputs before the base give negative values.
            return (int)(dt - new DateTime(1970, 1, 1, 9, 0, 0)).TotalSeconds;
        }

        /// <summary>
        /// DICOM の日付 "YYYYMMDD" (旧形式 "YYYY.MM.DD") → "yyyy/MM/dd"
        /// </summary>
        public static string GetFormattedDate(string s)
        {
            if (s == null) return null;
            // Dots, slashes and hyphens are removed so that every accepted layout reduces to eight
            // characters. For example, 'YYYY.MM.DD' and 'YYYY-MM-DD' both become 'YYYYMMDD' before
            // being sliced 4+2+2.
            string d = s.Trim().Replace(".", "").Replace("/", "").Replace("-", "");
            // Anything that is not eight characters long after stripping is returned trimmed but
            // otherwise unchanged.
            if (d.Length != 8) return s.Trim();
            return d.Substring(0, 4) + "/" + d.Substring(4, 2) + "/" + d.Substring(6, 2);
        }

        /// <summary>
        /// DICOM の時刻 "HHMMSS.frac" (旧形式 "HH:MM:SS") → "HH:mm:ss"。秒以下は切り捨て。
        /// </summary>
        public static string GetFormattedTime(string s)
        {
            if (s == null) return null;
            string t = s.Trim();
            int dot = t.IndexOf('.');
            // Everything from the first dot on is dropped, so seconds are truncated, not rounded.
            if (dot >= 0) t = t.Substring(0, dot);
            t = t.Replace(":", "");
            // Empty values and values longer than six characters are returned trimmed, as they
            // are.
            if (t.Length == 0 || t.Length > 6) return s.Trim();
            // Short values are padded on the right with zeros: '1234' becomes '123400', which
            // formats as '12:34:00'. '123456.789' gives '12:34:56'.
            t = t.PadRight(6, '0');
            return t.Substring(0, 2) + ":" + t.Substring(2, 2) + ":" + t.Substring(4, 2);
        }

        #endregion

        #region conversion and resampling

        /// <summary>
        /// 絶対値の最大が maxShort になるように short へ変換する。data[i] ≈ Shortarray[i] * Float
        /// </summary>
        public static ShortArrayAndFloat FloatArrayToShort(float[] data, int maxShort)
        {
            // absmax is the largest magnitude, so positive and negative values share one symmetric
            // scale.
            float absmax = 0;
            foreach (float v in data)
                if (Math.Abs(v) > absmax) absmax = Math.Abs(v);
            // An all-zero or empty array would give scale 0 and a later division by zero, so 1 is
            // used instead. Example: {-2, 1} with maxShort 32000 gives scale 2/32000 = 0.0000625,
            // and the shorts -32000 and 16000.
            float scale = absmax > 0 ? absmax / maxShort : 1.0f;

            short[] s = new short[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                // Math.Round rounds halves to even. The clamps keep each result inside the short
                // range even when maxShort exceeds short.MaxValue.
                double q = Math.Round(data[i] / scale);
                if (q > short.MaxValue) q = short.MaxValue;
                if (q < short.MinValue) q = short.MinValue;
                s[i] = (short)q;
            }
            return new ShortArrayAndFloat { Shortarray = s, Float = scale };
        }

        /// <summary>
        /// src[srcOffset..] の int16 を count 個読み、scale を掛けて dst[dstOffset..] へ
        /// </summary>
        public static void ByteToShortToFloat(byte[] src, int srcOffset, float[] dst, int dstOffset, int count, float scale, bool bigEndian)
        {
            for (int i = 0; i < count; i++)
            {
                // Each value takes two bytes starting at srcOffset. src must hold srcOffset +
                // 2·count bytes, and dst must hold dstOffset + count entries.
                int p = srcOffset + i * 2;
                // The byte order decides which byte is the high one: bytes 0x01, 0x02 read as 258
                // big-endian or 513 little-endian. The short cast makes values with the top bit
                // set negative, so 0xFF, 0xFF gives -1.
                short v = bigEndian ? (short)((src[p] << 8) | src[p + 1]) : (short)(src[p] | (src[p + 1] << 8));
                dst[dstOffset + i] = v * scale;
            }
        }

        /// <summary>
        /// 1次元の再標本化。新しい間隔 = 元の間隔 × ratio、長さ (int)(n/ratio+0.5)。
        /// 各点の中心位置で線形補間し、端は端の値。
        /// </summary>
        public static float[] Resample(float[] samples, double ratio)
        {
            int n = samples.Length;
            // A ratio above 1 shrinks the array and a ratio below 1 enlarges it. Adding 0.5 rounds
            // the length to the nearest integer.
            float[] ret = new float[(int)(n / ratio + 0.5)];
            for (int i = 0; i < ret.Length; i++)
            {
                // Maps the centre of output sample i back to input coordinates, so both arrays
                // cover the same extent. Example: n = 4 with ratio 2 gives 2 outputs, at positions
                // 0.5 and 2.5. These are the means of samples 0 and 1 and of samples 2 and 3.
                double pos = (i + 0.5) * ratio - 0.5;
                // Positions before the first sample centre or past the last take the end sample.
                // So n = 1 just repeats that sample, and an empty input gives an empty result.
                if (pos <= 0) { ret[i] = samples[0]; continue; }
                if (pos >= n - 1) { ret[i] = samples[n - 1]; continue; }
                int i0 = (int)pos;
                double d = pos - i0;
                ret[i] = (float)(samples[i0] * (1 - d) + samples[i0 + 1] * d);
            }
            return ret;
        }

        /// <summary>
        /// (t, y) を 0 秒から t の最大値まで 1 秒間隔に線形補間する。範囲外は端の値。
        /// </summary>
        public static double[] Interpolate(double[] t, double[] y)
        {
            // The output has one value per whole second, from 0 up to floor(max t). t is expected
            // in ascending order and the same length as y.
            int len = (int)Math.Floor(Max(t)) + 1;
            double[] ret = new double[len];
            int k = 0;
            for (int s = 0; s < len; s++)
            {
                // Times at or before the first sample use y[0].
                if (s <= t[0]) { ret[s] = y[0]; continue; }
                while (k < t.Length - 2 && t[k + 1] < s) k++;
                // Times at or past the last sample use the last y.
                if (s >= t[t.Length - 1]) { ret[s] = y[t.Length - 1]; continue; }
                double dt = t[k + 1] - t[k];
                // Linear interpolation between samples k and k+1; a zero-length interval takes the
                // later value. Example: t {0, 2, 4} with y {0, 10, 30} gives {0, 5, 10, 20, 30}.
                ret[s] = dt > 0 ? y[k] + (y[k + 1] - y[k]) * (s - t[k]) / dt : y[k + 1];
            }
            return ret;
        }

        #endregion

        #region kernels

        static double fwhmToSigma(double fwhm)
        {
            // A Gaussian's full width at half maximum is 2√(2 ln 2) times sigma, about 2.3548σ.
            return fwhm / (2 * Math.Sqrt(2 * Math.Log(2)));
        }

        /// <summary>
        /// (2n+1)×(2n+1) のガウス核 (正規化は呼び出し側)
        /// </summary>
        public static double[,] Gausian2D(double fwhmPix, int n)
        {
            // s2 is 2σ², the denominator of the exponent. The weight is 1 at the centre and 0.5 at
            // a distance of fwhmPix/2.
            double s2 = 2 * Math.Pow(fwhmToSigma(fwhmPix), 2);
            double[,] ret = new double[2 * n + 1, 2 * n + 1];
            for (int y = -n; y <= n; y++)
                for (int x = -n; x <= n; x++)
                    ret[y + n, x + n] = Math.Exp(-(x * x + y * y) / s2);
            return ret;
        }

        /// <summary>
        /// (2n+1)^3 のガウス核。x が最も速く、次に y, z の順に並ぶ。
        /// </summary>
        public static double[] Gausian3D(double fwhmPix, int n)
        {
            double s2 = 2 * Math.Pow(fwhmToSigma(fwhmPix), 2);
            int w = 2 * n + 1;
            // The flat index of (x, y, z) is ((z+n)·w + (y+n))·w + (x+n). The centre therefore
            // sits at index w³/2 in integer division.
            double[] ret = new double[w * w * w];
            int i = 0;
            for (int z = -n; z <= n; z++)
                for (int y = -n; y <= n; y++)
                    for (int x = -n; x <= n; x++)
                        ret[i++] = Math.Exp(-(x * x + y * y + z * z) / s2);
            return ret;
        }

        // Hann 窓 0.5(1+cos(πr)) (r<1)。半値幅が fwhm になるよう r = 距離/fwhm。
        static double hann(double r)
        {
            return r < 1 ? 0.5 * (1 + Math.Cos(Math.PI * r)) : 0;
        }

        /// <summary>
        /// (2n+1)^2 の Hann 核。x が速く、次に y。
        /// </summary>
        public static double[] Hann2D(double fwhmPix, int n)
        {
            int w = 2 * n + 1;
            double[] ret = new double[w * w];
            int i = 0;
            for (int y = -n; y <= n; y++)
                for (int x = -n; x <= n; x++)
                    ret[i++] = hann(Math.Sqrt(x * x + y * y) / fwhmPix);
            return ret;
        }

        /// <summary>
        /// (2n+1)^3 の Hann 核 (方向ごとの半値幅, ピクセル)。x, y, z の順。
        /// </summary>
        public static double[] Hann3D(double fx, double fy, double fz, int n)
        {
            int w = 2 * n + 1;
            double[] ret = new double[w * w * w];
            int i = 0;
            for (int z = -n; z <= n; z++)
                for (int y = -n; y <= n; y++)
                    for (int x = -n; x <= n; x++)
                        ret[i++] = hann(Math.Sqrt(x * x / (fx * fx) + y * y / (fy * fy) + z * z / (fz * fz)));
            return ret;
        }

        /// <summary>
        /// すべての次元が 2 のべき乗なら true
        /// </summary>
        public static bool check2n(int[] dims)
        {
            // d & (d-1) clears the lowest set bit, which leaves zero only for powers of two: 8 & 7
            // = 0, but 12 & 11 = 8. Zero and negative sizes are rejected first, and an empty array
            // yields true.
            foreach (int d in dims)
                if (d <= 0 || (d & (d - 1)) != 0) return false;
            return true;
        }

        /// <summary>
        /// count が奇数 k の 3 乗なら k、そうでなければ 0
        /// </summary>
        public static int GetCubicRootOdd(int count)
        {
            // The floating-point cube root is rounded, so 125 still gives 5 when Pow returns
            // slightly less. The exact cube check then rejects values that are not cubes: 125
            // gives 5, 64 gives 0 because its root is even, and 100 gives 0.
            int k = (int)Math.Round(Math.Pow(count, 1.0 / 3.0));
            return (k % 2 == 1 && k * k * k == count) ? k : 0;
        }

        #endregion

        #region random numbers

        /// <summary>
        /// The generator and the cached deviate are static, so every caller in the process draws
        /// from one shared sequence.
        /// </summary>
        static Ranq1 ranq1 = new Ranq1(0);
        static bool hasSpare = false;
        static double spare;

        public static void BoxMullerInit(ulong seed)
        {
            // Reseeding also drops any cached deviate, so the values after this call depend only
            // on the seed.
            ranq1 = new Ranq1(seed);
            hasSpare = false;
        }

        /// <summary>
        /// Box-Muller 法による正規乱数 (平均 mean, 標準偏差 sd)
        /// </summary>
        public static double BoxMuller(double mean, double sd)
        {
            // Each round produces two deviates. The sine one is stored here and returned on the
            // next call without drawing new numbers.
            if (hasSpare)
            {
                hasSpare = false;
                return mean + sd * spare;
            }
            double u1;
            // u1 is kept strictly above zero so that Math.Log(u1) stays finite.
            do { u1 = 1.0 - ranq1.Double(); } while (u1 <= 0);
            double u2 = ranq1.Double();
            // r = √(-2 ln u1) is the radius. The cosine and sine of the angle 2πu2 give two
            // standard normal values, which mean and sd then shift and scale.
            double r = Math.Sqrt(-2 * Math.Log(u1));
            spare = r * Math.Sin(2 * Math.PI * u2);
            hasSpare = true;
            return mean + sd * r * Math.Cos(2 * Math.PI * u2);
        }

        #endregion

        #region kana

        /// <summary>
        /// ローマ字をひらがなに変換
        /// </summary>
        /// <param name="R">入力</param>
        /// <returns>ひらがな</returns>
        public static string RomaToKana(string R)
        {
            string K = "";
            bool F = false;
            int I = 0;
            // Lower-casing makes matching case-insensitive; a null input throws here.
            R = R.ToLower();
            if (R == "") { return ""; }
            while (!F)
            {
                // 1文字
                if (R == "n"){I = 1; K += "ン";} // n without vowel
                if (R.Substring(0, 1) == "a") { I = 1; K += "ア"; }
                if (R.Substring(0, 1) == "i") { I = 1; K += "イ"; }
                if (R.Substring(0, 1) == "u") { I = 1; K += "ウ"; }
                if (R.Substring(0, 1) == "e") { I = 1; K += "エ"; }
                if (R.Substring(0, 1) == "o") { I = 1; K += "オ"; }
                // A space and '^' both become a space.
                if (R.Substring(0, 1) == " ") { I = 1; K += " "; }
                if (R.Substring(0, 1) == "^") { I = 1; K += " "; }
                // 2文字
                if (R.Length > 1)
                {
                    if (R.Substring(0, 2) == "ka"){I = 2; K += "カ";}
                    if (R.Substring(0, 2) == "ki") { I = 2; K += "キ"; }
                    if (R.Substring(0, 2) == "ku") { I = 2; K += "ク"; }
                    if (R.Substring(0, 2) == "ke") { I = 2; K += "ケ"; }
                    if (R.Substring(0, 2) == "ko") { I = 2; K += "コ"; }
                    if (R.Substring(0, 2) == "ga") { I = 2; K += "ガ"; }
                    if (R.Substring(0, 2) == "gi") { I = 2; K += "ギ"; }
                    if (R.Substring(0, 2) == "gu") { I = 2; K += "グ"; }
                    if (R.Substring(0, 2) == "ge") { I = 2; K += "ゲ"; }
                    if (R.Substring(0, 2) == "go") { I = 2; K += "ゴ"; }
                    if (R.Substring(0, 2) == "sa") { I = 2; K += "サ"; }
                    if (R.Substring(0, 2) == "si") { I = 2; K += "シ"; }
                    if (R.Substring(0, 2) == "su") { I = 2; K += "ス"; }
                    if (R.Substring(0, 2) == "se") { I = 2; K += "セ"; }
                    if (R.Substring(0, 2) == "so") { I = 2; K += "ソ"; }
                    if (R.Substring(0, 2) == "za") { I = 2; K += "ザ"; }
                    if (R.Substring(0, 2) == "zi") { I = 2; K += "ジ"; }
                    if (R.Substring(0, 2) == "zu") { I = 2; K += "ズ"; }
                    if (R.Substring(0, 2) == "ze") { I = 2; K += "ゼ"; }
                    if (R.Substring(0, 2) == "zo") { I = 2; K += "ゾ"; }
                    if (R.Substring(0, 2) == "ja") { I = 2; K += "ジャ"; }
                    if (R.Substring(0, 2) == "ji") { I = 2; K += "ジ"; }
                    if (R.Substring(0, 2) == "ju") { I = 2; K += "ジュ"; }
                    if (R.Substring(0, 2) == "je") { I = 2; K += "ジェ"; }
                    if (R.Substring(0, 2) == "jo") { I = 2; K += "ジョ"; }
                    if (R.Substring(0, 2) == "ta") { I = 2; K += "タ"; }
                    if (R.Substring(0, 2) == "ti") { I = 2; K += "チ"; }
                    if (R.Substring(0, 2) == "tu") { I = 2; K += "ツ"; }
                    if (R.Substring(0, 2) == "te") { I = 2; K += "テ"; }
                    if (R.Substring(0, 2) == "to") { I = 2; K += "ト"; }
                    if (R.Substring(0, 2) == "da") { I = 2; K += "ダ"; }
                    if (R.Substring(0, 2) == "di") { I = 2; K += "ヂ"; }
                    if (R.Substring(0, 2) == "du") { I = 2; K += "ヅ"; }
                    if (R.Substring(0, 2) == "de") { I = 2; K += "デ"; }
                    if (R.Substring(0, 2) == "do") { I = 2; K += "ド"; }
                    if (R.Substring(0, 2) == "na") { I = 2; K += "ナ"; }
                    if (R.Substring(0, 2) == "ni") { I = 2; K += "ニ"; }
                    if (R.Substring(0, 2) == "nu") { I = 2; K += "ヌ"; }
                    if (R.Substring(0, 2) == "ne") { I = 2; K += "ネ"; }
                    if (R.Substring(0, 2) == "no") { I = 2; K += "ノ"; }
                    if (R.Substring(0, 2) == "ha") { I = 2; K += "ハ"; }
                    if (R.Substring(0, 2) == "hi") { I = 2; K += "ヒ"; }
                    if (R.Substring(0, 2) == "hu") { I = 2; K += "フ"; }
                    if (R.Substring(0, 2) == "he") { I = 2; K += "ヘ"; }
                    if (R.Substring(0, 2) == "ho") { I = 2; K += "ホ"; }
                    if (R.Substring(0, 2) == "fa") { I = 2; K += "ファ"; }
                    if (R.Substring(0, 2) == "fi") { I = 2; K += "フィ"; }
                    if (R.Substring(0, 2) == "fu") { I = 2; K += "フ"; }
                    if (R.Substring(0, 2) == "fe") { I = 2; K += "フェ"; }
                    if (R.Substring(0, 2) == "fo") { I = 2; K += "フォ"; }
                    if (R.Substring(0, 2) == "ba") { I = 2; K += "バ"; }
                    if (R.Substring(0, 2) == "bi") { I = 2; K += "ビ"; }
                    if (R.Substring(0, 2) == "bu") { I = 2; K += "ブ"; }
                    if (R.Substring(0, 2) == "be") { I = 2; K += "ベ"; }
                    if (R.Substring(0, 2) == "bo") { I = 2; K += "ボ"; }
                    if (R.Substring(0, 2) == "pa") { I = 2; K += "パ"; }
                    if (R.Substring(0, 2) == "pi") { I = 2; K += "ピ"; }
                    if (R.Substring(0, 2) == "pu") { I = 2; K += "プ"; }
                    if (R.Substring(0, 2) == "pe") { I = 2; K += "ペ"; }
                    if (R.Substring(0, 2) == "po") { I = 2; K += "ポ"; }
                    if (R.Substring(0, 2) == "ma") { I = 2; K += "マ"; }
                    if (R.Substring(0, 2) == "mi") { I = 2; K += "ミ"; }
                    if (R.Substring(0, 2) == "mu") { I = 2; K += "ム"; }
                    if (R.Substring(0, 2) == "me") { I = 2; K += "メ"; }
                    if (R.Substring(0, 2) == "mo") { I = 2; K += "モ"; }
                    if (R.Substring(0, 2) == "ya") { I = 2; K += "ヤ"; }
                    if (R.Substring(0, 2) == "yu") { I = 2; K += "ユ"; }
                    if (R.Substring(0, 2) == "yo") { I = 2; K += "ヨ"; }
                    if (R.Substring(0, 2) == "ra") { I = 2; K += "ラ"; }
                    if (R.Substring(0, 2) == "ri") { I = 2; K += "リ"; }
                    if (R.Substring(0, 2) == "ru") { I = 2; K += "ル"; }
                    if (R.Substring(0, 2) == "re") { I = 2; K += "レ"; }
                    if (R.Substring(0, 2) == "ro") { I = 2; K += "ロ"; }
                    if (R.Substring(0, 2) == "wa") { I = 2; K += "ワ"; }
                    if (R.Substring(0, 2) == "wi") { I = 2; K += "ウィ"; }
                    if (R.Substring(0, 2) == "wu") { I = 2; K += "ウ"; }
                    if (R.Substring(0, 2) == "we") { I = 2; K += "ウェ"; }
                    if (R.Substring(0, 2) == "wo") { I = 2; K += "ヲ"; }
                    if (R.Substring(0, 2) == "va") { I = 2; K += "ヴァ"; }
                    if (R.Substring(0, 2) == "vi") { I = 2; K += "ヴィ"; }
                    if (R.Substring(0, 2) == "vu") { I = 2; K += "ヴ"; }
                    if (R.Substring(0, 2) == "ve") { I = 2; K += "ヴェ"; }
                    if (R.Substring(0, 2) == "vo") { I = 2; K += "ヴォ"; }

                    // nn consumes both letters and gives a single ン.
                    if (R.Substring(0, 2) == "nn") { I = 2; K += "ン"; }
                    // A doubled consonant gives the small ッ but consumes only the first letter, so
                    // the second letter starts the next syllable. Example: 'kitto' gives キ, ッ, ト,
                    // that is キット.
                    if (R.Substring(0, 2) == "bb"
                     || R.Substring(0, 2) == "dd"
                     || R.Substring(0, 2) == "ff"
                     || R.Substring(0, 2) == "gg"
                     || R.Substring(0, 2) == "hh"
                     || R.Substring(0, 2) == "jj"
                     || R.Substring(0, 2) == "kk"
                     || R.Substring(0, 2) == "mm"
                     || R.Substring(0, 2) == "pp"
                     || R.Substring(0, 2) == "rr"
                     || R.Substring(0, 2) == "ss"
                     || R.Substring(0, 2) == "tt"
                     || R.Substring(0, 2) == "vv"
                     || R.Substring(0, 2) == "ww")
                    {I = 1; K += "ッ";}
                    
                    // 3文字
                    if (R.Length > 2)
                    {
                        if (R.Substring(0, 3) == "kya") { I = 3; K += "キャ"; }
                        if (R.Substring(0, 3) == "kyu") { I = 3; K += "キュ"; }
                        if (R.Substring(0, 3) == "kyo") { I = 3; K += "キョ"; }
                        if (R.Substring(0, 3) == "sha") { I = 3; K += "シャ"; }
                        if (R.Substring(0, 3) == "shi") { I = 3; K += "シ"; }
                        if (R.Substring(0, 3) == "shu") { I = 3; K += "シュ"; }
                        if (R.Substring(0, 3) == "she") { I = 3; K += "シェ"; }
                        if (R.Substring(0, 3) == "sho") { I = 3; K += "ショ"; }
                        if (R.Substring(0, 3) == "sya") { I = 3; K += "シャ"; }
                        if (R.Substring(0, 3) == "syi") { I = 3; K += "シィ"; }
                        if (R.Substring(0, 3) == "syu") { I = 3; K += "シュ"; }
                        if (R.Substring(0, 3) == "sye") { I = 3; K += "シェ"; }
                        if (R.Substring(0, 3) == "syo") { I = 3; K += "ショ"; }
                        if (R.Substring(0, 3) == "cha") { I = 3; K += "チャ"; }
                        if (R.Substring(0, 3) == "chi") { I = 3; K += "チ"; }
                        if (R.Substring(0, 3) == "chu") { I = 3; K += "チュ"; }
                        if (R.Substring(0, 3) == "che") { I = 3; K += "チェ"; }
                        if (R.Substring(0, 3) == "cho") { I = 3; K += "チョ"; }
                        if (R.Substring(0, 3) == "tya") { I = 3; K += "チャ"; }
                        if (R.Substring(0, 3) == "tyi") { I = 3; K += "チィ"; }
                        if (R.Substring(0, 3) == "tyu") { I = 3; K += "チュ"; }
                        if (R.Substring(0, 3) == "tye") { I = 3; K += "チェ"; }
                        if (R.Substring(0, 3) == "tyo") { I = 3; K += "チョ"; }
                        if (R.Substring(0, 3) == "tsu") { I = 3; K += "ツ"; }
                        if (R.Substring(0, 3) == "bya") { I = 3; K += "ビャ"; }
                        if (R.Substring(0, 3) == "byi") { I = 3; K += "ビィ"; }
                        if (R.Substring(0, 3) == "byu") { I = 3; K += "ビュ"; }
                        if (R.Substring(0, 3) == "bye") { I = 3; K += "ビェ"; }
                        if (R.Substring(0, 3) == "byo") { I = 3; K += "ビョ"; }
                        if (R.Substring(0, 3) == "hya") { I = 3; K += "ヒャ"; }
                        if (R.Substring(0, 3) == "hyi") { I = 3; K += "ヒィ"; }
                        if (R.Substring(0, 3) == "hyu") { I = 3; K += "ヒュ"; }
                        if (R.Substring(0, 3) == "hye") { I = 3; K += "ヒェ"; }
                        if (R.Substring(0, 3) == "hyo") { I = 3; K += "ヒョ"; }
                        if (R.Substring(0, 3) == "pya") { I = 3; K += "ピャ"; }
                        if (R.Substring(0, 3) == "pyi") { I = 3; K += "ピィ"; }
                        if (R.Substring(0, 3) == "pyu") { I = 3; K += "ピュ"; }
                        if (R.Substring(0, 3) == "pye") { I = 3; K += "ピェ"; }
                        if (R.Substring(0, 3) == "pyo") { I = 3; K += "ピョ"; }
                    }
                }
                // Nothing matched, so one character is consumed, which keeps the loop moving
                // forward. A stray h becomes the long-vowel mark, so 'oh' gives オー. Any other
                // character becomes a full-width ？.
                if (I == 0)
                {
                    if (R.Substring(0, 1) == "h"){I = 1;K += "ー";}
                    else { I = 1; K += "？";}
                }
                // The loop ends when this step used up the rest of the string, so R is never empty
                // when Substring(0, 1) runs.
                if (R.Length == I)
                {
                    F = true;
                }
                else
                {
                    R = R.Substring(I);
                }
                I = 0;
            }
            return K;
        }

        #endregion
    }
}
