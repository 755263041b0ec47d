/*
 * Builds a throwaway folder of small DICOM files for the viewer tests. MakeSet makes a fresh temp
 * folder and calls Write once per file, taking pixels from Ct, Mr or Rgb. Write first puts the
 * data-set elements into one memory stream through the El and US helpers. It then builds the file
 * meta group in a second stream, and only then writes the preamble, the "DICM" marker, the meta
 * group length, the meta group and the data set. The order matters because the group length must
 * count the finished meta bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Vellenex.Tests
{
    /// <summary>
    /// Writes small uncompressed DICOM files (explicit VR little endian) for the viewer tests:
    /// CT series 1 (3 slices) and 2 (2 slices) with rescale -1024, MR series 3 (2 echoes), RGB series 4.
    /// </summary>
    public static class ViewerTestDicom
    {
        /// <summary>
        /// Side length of every generated image; Ct, Mr and Rgb all fill N*N pixels, and Write
        /// recovers the side from the array length.
        /// </summary>
        public const int N = 128;

        public static string MakeSet()
        {
            // Eight hex digits of a new GUID give each call its own folder; the caller deletes it
            // afterwards, as ViewerTests.Dispose does.
            string dir = Path.Combine(Path.GetTempPath(), "viewer-dicom-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            // スライス位置とイメージ番号は逆順にしておく（ソートの確認用）
            for (int i = 0; i < 3; i++) Write(Path.Combine(dir, "ct1_" + i + ".dcm"), "CT", 1, 3 - i, i * 5.0, 1, Ct(i), null);
            // Series 2 reuses the CT pattern with k = 3 and 4, so its bone disc is larger, and its
            // slice locations 2.5 and 7.5 fall between series 1's 0, 5 and 10.
            for (int i = 0; i < 2; i++) Write(Path.Combine(dir, "ct2_" + i + ".dcm"), "CT", 2, i + 1, i * 5.0 + 2.5, 1, Ct(i + 3), null);
            // Both MR images share slice location 0 and differ by echo number (1 and 2), with
            // image numbers 2 and 1.
            for (int i = 0; i < 2; i++) Write(Path.Combine(dir, "mr3_" + i + ".dcm"), "MR", 3, 2 - i, 0, 1 + i, Mr(i), null);
            Write(Path.Combine(dir, "rgb4.dcm"), "OT", 4, 1, 0, 1, null, Rgb());
            return dir;
        }

        // 空気 -1024、円形の体 40 HU、左右の肺 -800 HU、中央の骨 700 HU（格納値は HU + 1024）
        static short[] Ct(int k)
        {
            // Returns stored values, not HU; Write tags CT with intercept -1024 and slope 1 so a
            // reader gets HU back.
            short[] p = new short[N * N];
            for (int y = 0; y < N; y++)
                for (int x = 0; x < N; x++)
                {
                    double r = Math.Sqrt((x - 64) * (x - 64) + (y - 64) * (y - 64));
                    // Horizontal distance to the nearer lung centre, x = 40 or x = 88; both lungs
                    // are centred at y = 60.
                    double l = Math.Min(Math.Abs(x - 40), Math.Abs(x - 88));
                    // The lung test comes before the bone test, so the order decides overlaps. At
                    // (40,60): r = 24 and lung distance 0, giving -800. At (64,64) with k = 0: r =
                    // 0 < 6, giving 700, which is stored as 1724.
                    int hu = r > 56 ? -1024 : (Math.Sqrt(l * l + (y - 60) * (y - 60)) < 16 ? -800 : (r < 6 + k * 2 ? 700 : 40));
                    p[y * N + x] = (short)(hu + 1024);
                }
            return p;
        }

        static short[] Mr(int echo)
        {
            short[] p = new short[N * N];
            // Value is (x*8 + y*4)/(echo+1), with x = i % N and y = i / N. The corner (127,127)
            // gives 1524 for echo 0 and 762 for echo 1, both well inside a short.
            for (int i = 0; i < p.Length; i++) p[i] = (short)(((i % N) * 8 + (i / N) * 4) / (echo + 1));
            return p;
        }

        static byte[] Rgb()
        {
            byte[] p = new byte[N * N * 3];
            // Pixels are interleaved R,G,B: red = 2x, green = 2y (at most 254), blue always 128.
            for (int i = 0; i < N * N; i++) { p[i * 3] = (byte)(i % N * 2); p[i * 3 + 1] = (byte)(i / N * 2); p[i * 3 + 2] = 128; }
            return p;
        }

        // gray or rgb is a square image; icon adds an icon image sequence of undefined length before the pixel data
        public static void Write(string path, string modality, int series, int image, double sliceLocation, int echo, short[] gray, byte[] rgb, bool icon = false)
        {
            // Needs one of gray or rgb to be non-null; an array that is not a perfect square gets
            // its side truncated by the int cast.
            int n = (int)Math.Sqrt(gray != null ? gray.Length : rgb.Length / 3);
            MemoryStream ds = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ds);
            // Elements are written in ascending tag order, as a DICOM data set requires. Any
            // element added here must keep that order.
            El(w, 0x0008, 0x0020, "DA", "20240105");
            El(w, 0x0008, 0x0060, "CS", modality);
            El(w, 0x0008, 0x0080, "LO", "TEST HOSPITAL");
            El(w, 0x0008, 0x103E, "LO", modality + " SERIES " + series);
            El(w, 0x0010, 0x0010, "PN", "YAMADA^TARO");
            El(w, 0x0010, 0x0020, "LO", "P0001");
            El(w, 0x0010, 0x0040, "CS", "M");
            El(w, 0x0010, 0x1010, "AS", "048Y");
            El(w, 0x0018, 0x0050, "DS", "5");
            // MR only: repetition time 2000, echo time echo*40 and inversion time 0.
            if (modality == "MR") { El(w, 0x0018, 0x0080, "DS", "2000"); El(w, 0x0018, 0x0081, "DS", (echo * 40).ToString()); El(w, 0x0018, 0x0082, "DS", "0"); }
            El(w, 0x0018, 0x0086, "IS", echo.ToString());
            El(w, 0x0018, 0x1100, "DS", "320");
            El(w, 0x0020, 0x0011, "IS", series.ToString());
            El(w, 0x0020, 0x0013, "IS", image.ToString());
            // Image position x\y\z, where z repeats the slice location.
            El(w, 0x0020, 0x0032, "DS", "-160\\-160\\" + sliceLocation);
            El(w, 0x0020, 0x1041, "DS", sliceLocation.ToString());
            El(w, 0x0028, 0x0004, "CS", rgb != null ? "RGB" : "MONOCHROME2");
            US(w, 0x0028, 0x0010, n);
            US(w, 0x0028, 0x0011, n);
            El(w, 0x0028, 0x0030, "DS", "2.5\\2.5");
            US(w, 0x0028, 0x0100, rgb != null ? 8 : 16);
            // El pads "-1024" to "-1024 ". GdiPlusPicture_ShowsImagePixels searches for exactly
            // that six-byte value to patch the intercept.
            if (modality == "CT") { El(w, 0x0028, 0x1050, "DS", "40"); El(w, 0x0028, 0x1051, "DS", "400"); El(w, 0x0028, 0x1052, "DS", "-1024"); El(w, 0x0028, 0x1053, "DS", "1"); }
            if (modality == "MR") { El(w, 0x0028, 0x1050, "DS", "500"); El(w, 0x0028, 0x1051, "DS", "1000"); }
            // Explicit-VR SQ carries two reserved bytes and then a four-byte length. The -1 is
            // written as 0xFFFFFFFF, meaning undefined length, so a reader must find the
            // delimiters below.
            if (icon)
            {
                // (0088,0200) SQ, one item (FFFE,E000) holding a 4x4 image, item and sequence delimiters
                w.Write((ushort)0x0088); w.Write((ushort)0x0200); w.Write(Encoding.ASCII.GetBytes("SQ")); w.Write((ushort)0); w.Write(-1);
                w.Write((ushort)0xFFFE); w.Write((ushort)0xE000); w.Write(-1);
                US(w, 0x0028, 0x0010, 4); US(w, 0x0028, 0x0011, 4);
                // Inner pixel data of the 4x4 icon: 16 zero bytes as OB.
                w.Write((ushort)0x7FE0); w.Write((ushort)0x0010); w.Write(Encoding.ASCII.GetBytes("OB")); w.Write((ushort)0); w.Write(16); w.Write(new byte[16]);
                // Item delimiter, then sequence delimiter, each with length 0; they close the
                // undefined-length item and sequence opened above.
                w.Write((ushort)0xFFFE); w.Write((ushort)0xE00D); w.Write(0);
                w.Write((ushort)0xFFFE); w.Write((ushort)0xE0DD); w.Write(0);
            }
            byte[] px = rgb;
            // BlockCopy copies the shorts in memory order, so the bytes follow the machine's byte
            // order.
            if (gray != null) { px = new byte[gray.Length * 2]; Buffer.BlockCopy(gray, 0, px, 0, px.Length); }
            // OB and OW use the long form: two reserved bytes, then a four-byte length.
            w.Write((ushort)0x7FE0); w.Write((ushort)0x0010); w.Write(Encoding.ASCII.GetBytes(rgb != null ? "OB" : "OW")); w.Write((ushort)0); w.Write(px.Length); w.Write(px);

            MemoryStream meta = new MemoryStream();
            BinaryWriter m = new BinaryWriter(meta);
            // (0002,0001) file meta version: OB, length 2, bytes 00 01.
            m.Write((ushort)2); m.Write((ushort)1); m.Write(Encoding.ASCII.GetBytes("OB")); m.Write((ushort)0); m.Write(2); m.Write((byte)0); m.Write((byte)1);
            // Transfer syntax UID, padded with a null to an even 20 bytes, so El adds no space.
            El(m, 0x0002, 0x0010, "UI", "1.2.840.10008.1.2.1\0");
            using (BinaryWriter f = new BinaryWriter(File.Create(path)))
            {
                f.Write(new byte[128]); f.Write(Encoding.ASCII.GetBytes("DICM"));
                // (0002,0000) group length is the byte count of the finished meta stream, which is
                // why that stream is built first.
                f.Write((ushort)2); f.Write((ushort)0); f.Write(Encoding.ASCII.GetBytes("UL")); f.Write((ushort)4); f.Write((int)meta.Length);
                f.Write(meta.ToArray()); f.Write(ds.ToArray());
            }
        }

        static void El(BinaryWriter w, int g, int e, string vr, string v)
        {
            // Odd values get a trailing space to reach even length; the length field is two bytes,
            // so only short-form VRs fit here.
            if (v.Length % 2 == 1) v += " ";
            w.Write((ushort)g); w.Write((ushort)e); w.Write(Encoding.ASCII.GetBytes(vr)); w.Write((ushort)v.Length); w.Write(Encoding.ASCII.GetBytes(v));
        }

        static void US(BinaryWriter w, int g, int e, int v)
        {
            // US values are always two bytes, so the length field is fixed at 2.
            w.Write((ushort)g); w.Write((ushort)e); w.Write(Encoding.ASCII.GetBytes("US")); w.Write((ushort)2); w.Write((ushort)v);
        }
    }
}
