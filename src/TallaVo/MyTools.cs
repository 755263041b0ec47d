/*
 * Gathers static helpers: a physical-memory query through GlobalMemoryStatus, a recursive file
 * listing, a lap timer on the performance counter, and builders for in-memory BMP images. The
 * timer keeps its ticks and labels in two static lists, which PerformanceCounterLap fills and
 * PerformanceCounterStop reads and clears, so laps from every caller fall into one run. BmpInit
 * and BmpInit32 return a header plus a zeroed pixel area for the caller to fill before passing the
 * whole array to PixToBmp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace TallaVo
{
    public class MyTools
    {
        /// <summary>
        /// Field order and widths must match the layout GlobalMemoryStatus writes into: two 32-bit
        /// ints, then six pointer-sized SIZE_T values.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct tagMEMORYSTATUS
        {
            public int dwLength;
            public int dwMemoryLoad;
            public UIntPtr dwTotalPhys;
            public UIntPtr dwAvialPhys;
            public UIntPtr dwTotalPageFile;
            public UIntPtr dwAvailPageFile;
            public UIntPtr dwTotalVirtual;
            public UIntPtr dwAvailVirtual;
        }

        [DllImport("kernel32.dll")]
        static extern private void GlobalMemoryStatus(ref tagMEMORYSTATUS lpBuffer);

        /// <summary>
        /// Returns available physical memory in bytes, read from dwAvialPhys, after filling
        /// dwLength with the marshalled struct size.
        /// </summary>
        public static long freeMemory()
        {
            tagMEMORYSTATUS x = new tagMEMORYSTATUS();
            x.dwLength = Marshal.SizeOf(x);
            GlobalMemoryStatus(ref x);
            return (long)x.dwAvialPhys.ToUInt64();
        }

        #region 【ディレクトリ内のすべてのファイルを調べる】
        /// <summary>
        /// Walks depth-first: a folder's own files are appended before any subfolder is entered,
        /// and entries already in files are kept. A directory that cannot be read throws and ends
        /// the whole walk.
        /// </summary>
        public static void GetAllFiles(string folder, ref StringCollection files)
        {
            string[] fs = Directory.GetFiles(folder);
            files.AddRange(fs);

            string[] ds = Directory.GetDirectories(folder);
            foreach (string d in ds)
                GetAllFiles(d, ref files);
        }
        public static FileInfo[] GetAllFiles(string folder)
        {
            StringCollection a = new StringCollection();
            GetAllFiles(folder, ref a);
            return StringCollectionToFileInfo(a);
        }
        #endregion
                
        public static FileInfo[] StringCollectionToFileInfo(StringCollection files)
        {
            FileInfo[] fs = new FileInfo[files.Count];
            for (int i = 0; i < files.Count; ++i)
                fs[i] = new FileInfo(files[i]); ;
            return fs;
        }

        [DllImport("kernel32.dll")]
        static extern private short QueryPerformanceCounter(ref long x);        
        [DllImport("kernel32.dll")]
        static extern private short QueryPerformanceFrequency(ref long x);

        static ArrayList lapTime = new ArrayList();
        static ArrayList lapTimeComment = new ArrayList();
        /// <summary>
        /// The first call after a Stop only records a start tick and drops its label; each later
        /// label names the interval ending at that call. Lap("A"), Lap("B"), Stop() gives t1−t0
        /// labelled B and t2−t1 labelled END.
        /// </summary>
        public static void PerformanceCounterLap(string s)
        {
            long a = 0;
            QueryPerformanceCounter(ref a);
            if (lapTime.Count > 0) lapTimeComment.Add(s);
            lapTime.Add(a);
        }

        /// <summary>
        /// Divides each tick difference by the counter frequency and truncates to milliseconds, so
        /// 0.12349 s prints as 0.123. With no prior lap it returns an empty array. Clearing both
        /// lists makes the next Lap start a new run.
        /// </summary>
        public static string[] PerformanceCounterStop()
        {
            long a = 0;
            long b = 0;
            QueryPerformanceCounter(ref a);
            lapTime.Add(a);
            lapTimeComment.Add("END");
            QueryPerformanceFrequency(ref b);
            double c;
            string[] s = new string[lapTime.Count - 1];
            for (int i = 0; i < lapTime.Count - 1; ++i)
            {
                c = (double)((long)lapTime[i + 1] - (long)lapTime[i]) / b;
                c = Math.Floor(c * 1000) / 1000;
                s[i] = (string)lapTimeComment[i] + ":" + c;                
            }
            lapTime.Clear();
            lapTimeComment.Clear();
            return s;
        }

        /// <summary>
        /// ローマ字をひらがなに変換
        /// </summary>
        public static string RomaToKana(string R) { return VELLENEX.ValvivioLib.RomaToKana(R); }

        /// <summary>
        /// bitmapの構造体の配列
        /// </summary>
        /// <param name="nx">横方向の長さ</param>
        /// <param name="ny">縦方向の長さ</param>
        /// <returns></returns>
        public static Byte[] BmpInit(int nx, int ny)
        {
            int tn;
            // Rounds the width up to a multiple of four: nx = 5 gives tn = 8 and a pixel area of 8
            // × ny × 3 bytes, while nx = 8 stays 8.
            if (nx % 4 == 0)
            {
                tn = nx;
            }
            else
            {
                tn = nx + 4 - nx % 4;
            }
            Byte[] BmpBuffer = new Byte[54 + tn * ny * 3];
            for (int i = 4; i < 54; ++i) BmpBuffer[i] = 0;
            BmpBuffer[0] = (Byte)('B'); BmpBuffer[1] = (Byte)('M');
            // Fields are little-endian: offset 10 holds the pixel-data start 54 (14-byte file
            // header plus 40-byte info header), 14 the info-header size, 18 and 22 width and
            // height, of which only the low two bytes are written, so sizes up to 65535 fit. The
            // positive height makes rows bottom-up, and the zero left at 30 means no compression.
            BmpBuffer[10] = 54;
            BmpBuffer[14] = 40; BmpBuffer[18] = (Byte)(nx % 0x100);
            BmpBuffer[19] = (Byte)(nx / 0x100);
            BmpBuffer[22] = (Byte)(ny % 0x100);
            BmpBuffer[23] = (Byte)(ny / 0x100);
            BmpBuffer[26] = 1; BmpBuffer[28] = 24;
            return BmpBuffer;
        }
        public static Byte[] BmpInit32(int nx, int ny)
        {
            // No padding is added, since four bytes per pixel keep every row a multiple of four.
            Byte[] BmpBuffer = new Byte[54 + nx * ny * 4];
            for (int i = 4; i < 54; ++i) BmpBuffer[i] = 0;
            BmpBuffer[0] = (Byte)('B'); BmpBuffer[1] = (Byte)('M');
            BmpBuffer[10] = 54;
            BmpBuffer[14] = 40; BmpBuffer[18] = (Byte)(nx % 0x100);
            BmpBuffer[19] = (Byte)(nx / 0x100);
            BmpBuffer[22] = (Byte)(ny % 0x100);
            BmpBuffer[23] = (Byte)(ny / 0x100);
            BmpBuffer[26] = 1; BmpBuffer[28] = 32;
            return BmpBuffer;
        }

        /// <summary>
        /// pix must be a complete BMP file image, header included, such as one built by BmpInit.
        /// The stream is left open, as GDI+ reads from it for the bitmap's lifetime.
        /// </summary>
        public static Bitmap PixToBmp(Byte[] pix)
        {
            System.IO.MemoryStream ms = new MemoryStream(pix);
            Bitmap bmp = new Bitmap(ms);
            return bmp;
        }
    }
}
