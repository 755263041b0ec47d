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
        /// Field order and the 32-bit int widths must match the layout GlobalMemoryStatus writes
        /// into.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct tagMEMORYSTATUS
        {
            public int dwLength;
            public int dwMemoryLoad;
            public int dwTotalPhys;
            public int dwAvialPhys;
            public int dwTotalPageFile;
            public int dwAvailPageFile;
            public int dwTotalVirtual;
            public int dwAvailVirtual;
        }

        [DllImport("kernel32.dll")]
        static extern private void GlobalMemoryStatus(ref tagMEMORYSTATUS lpBuffer);

        public static int freeMemory()
        {
            tagMEMORYSTATUS x = new tagMEMORYSTATUS();
            // The API reads dwLength to know the buffer size, so it must be set before the call.
            x.dwLength = Marshal.SizeOf(x);
            GlobalMemoryStatus(ref x);
            // Available physical memory, in bytes, as reported by GlobalMemoryStatus.
            int i = x.dwAvialPhys;
            return i;
        }

        #region 【ディレクトリ内のすべてのファイルを調べる】
        /// <summary>
        /// Walks depth first: the folder's own files come before those of its subfolders. Results
        /// are appended, so entries already in the collection are kept. Errors from Directory
        /// (missing folder, denied access) propagate and stop the whole walk.
        /// </summary>
        public static void GetAllFiles(string folder, ref StringCollection files)
        {
            string[] fs = Directory.GetFiles(folder);
            files.AddRange(fs);

            string[] ds = Directory.GetDirectories(folder);
            foreach (string d in ds)
                GetAllFiles(d, ref files);
        }
        /// <summary>
        /// Same walk as above, starting from an empty collection, returned as FileInfo objects in
        /// the same order.
        /// </summary>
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

        /// <summary>
        /// Timestamps in raw counter ticks; lapTimeComment[i] labels the span from lapTime[i] to
        /// lapTime[i+1].
        /// </summary>
        static ArrayList lapTime = new ArrayList();
        static ArrayList lapTimeComment = new ArrayList();
        public static void PerformanceCounterLap(string s)
        {
            long a = 0;
            QueryPerformanceCounter(ref a);
            // The first call only records the start tick. Each later call names the section that
            // ends at this call.
            if (lapTime.Count > 0) lapTimeComment.Add(s);
            lapTime.Add(a);
        }

        public static string[] PerformanceCounterStop()
        {
            long a = 0;
            long b = 0;
            QueryPerformanceCounter(ref a);
            // The final tick closes the last section, which is labelled "END".
            lapTime.Add(a);
            lapTimeComment.Add("END");
            QueryPerformanceFrequency(ref b);
            double c;
            string[] s = new string[lapTime.Count - 1];
            for (int i = 0; i < lapTime.Count - 1; ++i)
            {
                // Ticks divided by ticks per second gives seconds.
                c = (double)((long)lapTime[i + 1] - (long)lapTime[i]) / b;
                // Truncates to whole milliseconds, e.g. 0.12389 s becomes 0.123.
                c = Math.Floor(c * 1000) / 1000;
                s[i] = (string)lapTimeComment[i] + ":" + c;                
            }
            return s;
        }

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
            // Matching is case-insensitive because the input is lowered first.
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
                // Both space and "^" come out as a space.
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

                    // "nn" gives ン and consumes both letters.
                    if (R.Substring(0, 2) == "nn") { I = 2; K += "ン"; }
                    // A doubled consonant gives the small ッ but consumes only one letter, so the
                    // second letter starts the next syllable: "kko" gives ッ then コ.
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
                // Nothing matched: "h" becomes the long mark ー, and any other character becomes
                // "？". For example, an "n" before a consonant, as in "nka", gives "？".
                if (I == 0)
                {
                    if (R.Substring(0, 1) == "h"){I = 1;K += "ー";}
                    else { I = 1; K += "？";}
                }
                // Stops once the whole remaining text was consumed in this pass.
                if (R.Length == I)
                {
                    F = true;
                }
                else
                {
                    R = R.Substring(I);
                }
                // Reset so the next pass can detect "no match".
                I = 0;
            }
            return K;
        }

        /// <summary>
        /// bitmapの構造体の配列
        /// </summary>
        /// <param name="nx">横方向の長さ</param>
        /// <param name="ny">縦方向の長さ</param>
        /// <returns></returns>
        public static Byte[] BmpInit(int nx, int ny)
        {
            // Row length rounded up to a multiple of 4, e.g. nx = 5 gives tn = 8, nx = 8 stays 8.
            int tn;
            if (nx % 4 == 0)
            {
                tn = nx;
            }
            else
            {
                tn = nx + 4 - nx % 4;
            }
            // 54 = 14-byte file header + 40-byte info header. For nx = 5, ny = 2 this allocates 54
            // + 8*2*3 = 102 bytes.
            Byte[] BmpBuffer = new Byte[54 + tn * ny * 3];
            // Header fields not set below stay zero, including the file size field.
            for (int i = 4; i < 54; ++i) BmpBuffer[i] = 0;
            BmpBuffer[0] = (Byte)('B'); BmpBuffer[1] = (Byte)('M');
            // Offset of pixel data from the start of the file.
            BmpBuffer[10] = 54;
            // Info header size 40. Width is stored little-endian in its two low bytes only, so it
            // must stay below 65536; e.g. 300 is stored as 44, 1.
            BmpBuffer[14] = 40; BmpBuffer[18] = (Byte)(nx % 0x100);
            BmpBuffer[19] = (Byte)(nx / 0x100);
            // Height written the same way. A positive height means rows are stored bottom-up.
            BmpBuffer[22] = (Byte)(ny % 0x100);
            BmpBuffer[23] = (Byte)(ny / 0x100);
            // One plane, 24 bits per pixel.
            BmpBuffer[26] = 1; BmpBuffer[28] = 24;
            return BmpBuffer;
        }
        /// <summary>
        /// 32-bit variant: 4 bytes per pixel, so every row is already a multiple of 4 and no
        /// padding is needed.
        /// </summary>
        public static Byte[] BmpInit32(int nx, int ny)
        {
            Byte[] BmpBuffer = new Byte[54 + nx * ny * 4];
            for (int i = 4; i < 54; ++i) BmpBuffer[i] = 0;
            BmpBuffer[0] = (Byte)('B'); BmpBuffer[1] = (Byte)('M');
            BmpBuffer[10] = 54;
            BmpBuffer[14] = 40; BmpBuffer[18] = (Byte)(nx % 0x100);
            BmpBuffer[19] = (Byte)(nx / 0x100);
            BmpBuffer[22] = (Byte)(ny % 0x100);
            BmpBuffer[23] = (Byte)(ny / 0x100);
            // One plane, 32 bits per pixel.
            BmpBuffer[26] = 1; BmpBuffer[28] = 32;
            return BmpBuffer;
        }

        /// <summary>
        /// pix must be a complete BMP file image, header included, such as one built by BmpInit.
        /// </summary>
        public static Bitmap PixToBmp(Byte[] pix)
        {
            System.IO.MemoryStream ms = new MemoryStream(pix);
            Bitmap bmp = new Bitmap(ms);
            ms.Close();
            return bmp;
        }
    }
}
