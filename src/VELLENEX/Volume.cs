/*
 * Holds a four-dimensional float image (x, y, z, frame) with its patient, study and frame-timing
 * metadata. It loads the image from several binary and text formats, choosing the format from the
 * file name and header bytes, and writes it back out in several formats. It also offers voxel
 * access, interpolation, resampling, filtering and geometric operations, most of which return a
 * new Volume. Readers and writers share the raw byte buffer BA and the BigEndian flag through the
 * private get/put helpers, so BA must be filled or allocated and BigEndian set before any of those
 * helpers run. Most derived volumes come from CloneWithoutVd or XyzfLoop, which copy the metadata
 * into a fresh zeroed buffer that is then filled voxel by voxel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using VELLENEX;

namespace VELLENEX
{
    /// <summary>
    /// Voxel data lives in the flat array Vd with x varying fastest, then y, z and frame. Voxel
    /// sizes are in mm, and frame times are in milliseconds, matching the "(msec)" keys of the PRA
    /// header and the division by 1000 in ToString.
    /// </summary>
    public class Volume
    {
        /// <summary>
        /// Raw file bytes are used as scratch by every reader and writer. read() releases them when
        /// it finishes, but each writer allocates a new buffer and leaves it assigned.
        /// </summary>
        private byte[] BA;

        //file
        public string Fullpath;
        /// <summary>
        /// Picks the byte order of getShort/getInt/getFloat and of every put overload. Readers set
        /// it from the format, and writers set it before their first put.
        /// </summary>
        public bool BigEndian;

        //patient
        public string PatientID = "UnknownID";
        public string PatientName = "Anonymous";
        public string PatientSex = "O";
        public string PatientAge = "";
        /// <summary>
        /// Seconds on the same integer scale as ScanStartTime. readEcat7 subtracts one from the
        /// other to derive PatientAge.
        /// </summary>
        public int BirthDate;

        public float BodyWeight;

        //study
        public string Scanner;
        /// <summary>
        /// Seconds added to 1970-01-01 09:00 by DoseDateTime. GetCorrectedDosage subtracts it from
        /// ScanStartTime.
        /// </summary>
        public int DoseStartTime;
        /// <summary>
        /// Seconds added to 1970-01-01 09:00 by StudyDateTime, which feeds the dates shown by
        /// ToString and written by SaveAsPRAformat.
        /// </summary>
        public int ScanStartTime;
        public string IsotopeName = "Radioisotope";
        public float IsotopeHalflife;
        public string Tracer = "";
        public float Dosage;
        public string StudyDescription = "";
        public string Nickname = "";
        /// <summary>
        /// <para>count, counts/sec/ml, iodine pixel</para>
        /// </summary>
        public string Unit = "count";//count, bqperml, iodinepixel
        /// <summary>
        /// GetCorrectedDosage compares this after Trim(). Any other value makes it throw when
        /// IsotopeHalflife is non-zero.
        /// </summary>
        public string DecayCorrection = "START";//START, ADMIN

        //volume
        public int Nx;
        public int Ny;
        public int Nz;
        /// <summary>
        /// Frame count. It is the outermost dimension of Vd, so CreateBlankVd multiplies it in, and
        /// FrameDuration and FrameStartTime are expected to hold Nf entries.
        /// </summary>
        public int Nf = 1;

        /// <summary>
        /// Voxel sizes in mm. Reslice and the Median methods scale them together with the matrix
        /// sizes, and Transform divides mm shifts by them to get voxel shifts.
        /// </summary>
        public float Px;
        public float Py;
        public float Pz;

        /// <summary>
        /// Length is Nx*Ny*Nz*Nf. Voxel (x,y,z,f) sits at Nx*(Ny*(Nz*f+z)+y)+x, as computed by
        /// GetVAddress.
        /// </summary>
        public float[] Vd;

        //frame
        public double[] FrameDuration = new double[1];
        /// <summary>
        /// Start of each frame in milliseconds. readDrView fills it as a running sum of durations.
        /// </summary>
        public double[] FrameStartTime = new double[1];

        /// <summary>
        /// Every string read from or written to BA goes through this encoding, and byte offsets
        /// such as the PRA pixel-data start are counted with it.
        /// </summary>
        public Encoding Enc = Encoding.GetEncoding(932);//shift-jis

        /// <summary>
        /// Counts every voxel of every frame, not one frame.
        /// </summary>
        public int Length { get { return Vd.Length; } }

        /// <summary>
        /// The constructor allocates a zeroed Vd of the current size, so callers may write into
        /// ret.Vd at once or change Nx..Nf and call CreateBlankVd again. Scanner, BirthDate and Enc
        /// are not copied and keep their defaults. The frame arrays are cloned, so edits to the
        /// copy do not reach this volume.
        /// </summary>
        public Volume CloneWithoutVd()
        {
            Volume ret = new Volume(Nx, Ny, Nz, Nf)
            {
                BigEndian = this.BigEndian,
                BodyWeight = this.BodyWeight,
                DecayCorrection = this.DecayCorrection,
                Dosage = this.Dosage,
                DoseStartTime = this.DoseStartTime,
                Fullpath = this.Fullpath,
                FrameDuration = (double[])this.FrameDuration.Clone(),
                FrameStartTime = (double[])this.FrameStartTime.Clone(),
                IsotopeHalflife = this.IsotopeHalflife,
                IsotopeName = this.IsotopeName,
                Nickname = this.Nickname,
                PatientID = this.PatientID,
                PatientName = this.PatientName,
                PatientSex = this.PatientSex,
                PatientAge = this.PatientAge,
                Px = this.Px,
                Py = this.Py,
                Pz = this.Pz,
                Tracer = this.Tracer,
                ScanStartTime = this.ScanStartTime,
                StudyDescription = this.StudyDescription,
                Unit = this.Unit
            };

            return ret;
        }

        /// <summary>
        /// Builds a multi-section text report. Times are shown in seconds by dividing the
        /// millisecond fields by 1000, and there is one row per frame.
        /// </summary>
        public override string ToString()
        {
            StringBuilder ret = new StringBuilder();
            ret.Append("-" + "File Information");
            ret.Append("\r\n" + "Filename: " + Fullpath);
            ret.Append("\r\n" + "Endian: " + (BigEndian ? "BIGENDIAN" : "LITTLEENDIAN"));

            ret.Append("\r\n\r\n-" + "Patient Information");
            ret.Append("\r\n" + "Patient Name: " + PatientName);
            ret.Append("\r\n" + "Patient ID: " + PatientID);
            ret.Append("\r\n" + "Patient Age: " + PatientAge);
            ret.Append("\r\n" + "Patient Sex: " + PatientSex);
            ret.Append("\r\n" + "Body Weight: " + BodyWeight);

            ret.Append("\r\n\r\n-" + "Study Information");
            ret.Append("\r\n" + "Scanner: " + Scanner);
            // The date comes from ScanStartTime through StudyDateTime, so a volume whose reader
            // never set it shows 1970/01/01.
            ret.Append("\r\n" + "Study Date: " + this.StudyDateTime.ToString("yyyy/MM/dd") + " (y/m/d)");
            ret.Append("\r\n" + "Injection Time: " + this.DoseDateTime.ToString("HH:mm:ss") + " (h:m:s)");
            ret.Append("\r\n" + "Scan Time: " + this.StudyDateTime.ToString("HH:mm:ss") + " (h:m:s)");
            ret.Append("\r\n" + "Study Description: " + StudyDescription);
            ret.Append("\r\n" + "Tracer: " + Tracer);
            ret.Append("\r\n" + "Isotope Name: " + IsotopeName);
            ret.Append("\r\n" + "Isotope Halflife: " + IsotopeHalflife + " sec");
            ret.Append("\r\n" + "Dosage: " + Dosage);
            ret.Append("\r\n" + "Unit of Pixel Data: " + Unit);
            ret.Append(string.Format("\r\nMatrix: {0}x{1}x{2}", Nx, Ny, Nz));
            ret.Append(string.Format("\r\nVoxel: {0:0.000}x{1:0.000}x{2:0.000}mm", Px, Py, Pz));

            ret.Append("\r\n\r\n-" + "Frame Information");
            ret.Append("\r\n" + "Number of Frames: " + Nf.ToString());
            // Sums every entry of FrameDuration. With 3 frames of 60000 ms this prints 180sec.
            ret.Append("\r\n" + "Total Scanning Time: " + (ValvivioLib.Sum(FrameDuration) / 1000.0).ToString() + "sec");
            ret.Append("\r\nFrame#\tStart_Time(sec)\tDuration(sec)\tConstant_Factor");
            for (int i = 0; i < Nf; i++)
            {
                // Reads FrameStartTime and FrameDuration at indices 0..Nf-1, so both arrays need
                // at least Nf entries.
                ret.Append(string.Format("\r\n#{0}\t{1}\t{2}", i, FrameStartTime[i] / 1000.0, FrameDuration[i] / 1000.0));
            }

            return ret.ToString();
        }

        /// <summary>
        /// Compact subset of ToString: file, patient name and ID, study date and description, each
        /// line starting with CRLF.
        /// </summary>
        public string ToShortString()
        {
            StringBuilder ret = new StringBuilder();
            ret.Append("\r\n" + "Filename: " + Fullpath);
            ret.Append("\r\n" + "Patient Name: " + PatientName);
            ret.Append("\r\n" + "Patient ID: " + PatientID);
            ret.Append("\r\n" + "Study Date: " + this.StudyDateTime.ToString("yyyy/MM/dd") + " (y/m/d)");
            ret.Append("\r\n" + "Study Description: " + StudyDescription);

            return ret.ToString();
        }

        #region constructors

        /// <summary>
        /// Sizes the frame arrays to nf (all zero) and allocates a zeroed Vd of nx*ny*nz*nf voxels.
        /// </summary>
        public Volume(int nx, int ny, int nz, int nf = 1, float px = 1.0f, float py = 1.0f, float pz = 1.0f)
        {
            this.Nx = nx;
            this.Ny = ny;
            this.Nz = nz;
            this.Nf = nf;
            this.FrameDuration = new double[nf];
            this.FrameStartTime = new double[nf];
            this.Px = px;
            this.Py = py;
            this.Pz = pz;
            CreateBlankVd();
        }

        /// <summary>
        /// Reallocates Vd from the current Nx, Ny, Nz and Nf, discarding any previous data. Callers
        /// change the dimensions first, then call this.
        /// </summary>
        public void CreateBlankVd()
        {
            try
            {
                // The product is computed in int. For example, 256*256*256*16 is about 268 million
                // floats, roughly 1 GB.
                Vd = new float[Nx * Ny * Nz * Nf];
            }
            catch (OutOfMemoryException e)
            {
                MainForm.Report("Out of Memory Exception Occured.");
                throw e;
            }
        }

        /// <summary>
        /// Loads the whole file immediately. On return every field has been filled by whichever
        /// reader matched the file.
        /// </summary>
        public Volume(string filename)
        {
            Fullpath = filename;
            read();
        }

        #endregion constructors

        #region readers

        /// <summary>
        /// Reads the entire file into BA, then sends it to one reader, testing the checks in order:
        /// the Jalvotec rule table on the file name, a .hdr extension, the text at offset 402,
        /// "DICM" at offset 128, four zero leading bytes, and "MATRIX7" at offset 0. PRA is the
        /// fallback.
        /// </summary>
        private void read()
        {
            MainForm.Report("Loading file to RAM: " + Fullpath);

            using (FileStream fs = new FileStream(Fullpath, FileMode.Open, FileAccess.Read))
            {
                // Chunk size of 10,000,000 bytes, so a progress line is reported after each 10 MB.
                int len = 10000000;
                BA = new byte[fs.Length];
                // Each pass fills BA from offset i. For a 25,000,000-byte file the passes read 10
                // MB, 10 MB and then 5 MB.
                for (int i = 0; i < fs.Length; i += len)
                {
                    int readsize = Math.Min(len, (int)fs.Length - i);
                    fs.Read(BA, i, readsize);
                    MainForm.Report(string.Format("{0:0.0}/{1:0.0} MBytes loaded.", (i + readsize) / 1000000.0, fs.Length / 1000000.0));
                }
            }

            //読み取り開始
            MainForm.Report("Interpretating file.");

            string core = Path.GetFileNameWithoutExtension(Fullpath);
            string ext = Path.GetExtension(Fullpath);
            string coreext = Path.GetFileName(Fullpath);

            // Each CSV row's first column is a regular expression, tested against the file name
            // with its extension. The first row to match wins.
            if (ValvivioLib.ReadTextTable(Constants.JalvotecFileRuleCsv, ',').Exists(x => new Regex(x[0]).IsMatch(coreext)))
            {
                readJalvotecFile(core);
            }
            else if (ext == ".hdr")
            {
                // Any .hdr file goes here regardless of content. readHdrImg then tells Analyze
                // from Neurostat.
                readHdrImg();
            }
            else if (getString(402, 12) == "GCA-9300A/DI")
            {
                // Fixed-geometry format identified by a 12-character marker at byte 402.
                readGca();
            }
            else if (BA.Length >= 132 && getString(128, 4) == "DICM")
            {
                // The length test keeps getString from reading past the end of a short file.
                readDicom();
            }
            else if (BA[0] + BA[1] + BA[2] + BA[3] == 0)
            {
                // Four zero leading bytes select the Dr. View reader. SaveAsDrView writes an int 0
                // first, so its output is routed back here.
                readDrView();
            }
            else if (getString(0, 7) == "MATRIX7")
            {
                // The "MATRIX7" text at the start of the file marks the ECAT 7 layout parsed by
                // readEcat7.
                readEcat7();
            }
            else
            {
                // Anything unmatched is parsed as the program's own PRA format, which throws if no
                // HEADER_END marker is found.
                readPRAfile();
            }

            // Releases the file bytes once the reader has copied everything into fields and Vd.
            BA = null;
        }

        /// <summary>
        /// Only shows a message box. Vd, the dimensions and the other fields are left as they are.
        /// </summary>
        private void readDicom()
        {
            MessageBox.Show("Direct opening single DICOM file is still under construction. Please open the folder containing the DICOM file.");
        }

        /// <summary>
        /// An Analyze header starts with its own length, 348, so the byte order is the one in which
        /// that field reads 348. Anything else is taken as Neurostat text.
        /// </summary>
        private void readHdrImg()
        {
            // Read big-endian first. A little-endian header yields a different number here and is
            // caught by the next test.
            if (_getIntBE(0) == 348)
            {
                BigEndian = true;
                readAnalyze();
            }
            else if (_getIntLE(0) == 348)
            {
                BigEndian = false;
                readAnalyze();
            }
            else
            {
                readNeurostat();
            }
        }

        /// <summary>
        /// Parses a "key :=value" text header line by line, then reads the pixel data from the
        /// matching .img file.
        /// </summary>
        private void readNeurostat()
        {
            MainForm.Report("NEUROSTAT format");
            bool isShort = true;
            // If the header has no pixel scaling value line, this initial 32700 is used as the
            // multiplier unchanged.
            float scalefactor = 32700f;
            using (var sr = new StreamReader(Fullpath))
            {
                while (!sr.EndOfStream)
                {
                    // The ":=" separator is turned into '$' so a single-character Split can be
                    // used. ss[1] is the value part.
                    string[] ss = sr.ReadLine().Replace(":=", "$").Split('$');
                    string key = ss[0].Trim();
                    string val = ss[1].Trim();
                    if (key.Contains("imagedata byte order"))
                        BigEndian = (val == "BIGENDIAN");
                    if (key.Contains("matrix size [1]"))
                        Nx = int.Parse(val);
                    if (key.Contains("matrix size [2]"))
                        Ny = int.Parse(val);
                    if (key.Contains("number of slices"))
                        Nz = int.Parse(val);
                    if (key.Contains("number format"))
                        isShort = (val == "signed integer");
                    if (key.Contains("scaling factor (mm/pixel) [1]"))
                        Px = float.Parse(val);
                    if (key.Contains("scaling factor (mm/pixel) [2]"))
                        Py = float.Parse(val);
                    // A header value of 65400 gives scalefactor 2.0, so a stored short of 100
                    // becomes 200. SaveAsNeurostat writes its scale multiplied by 32700, so the
                    // round trip restores it.
                    if (key.Contains("pixel scaling value"))//32700 = scalefactor
                        scalefactor = float.Parse(val) / 32700f;
                    if (key.Contains("slice thickness (mm/pixel)"))
                        Pz = float.Parse(val);
                }
                // This format is read as one frame. FrameDuration and FrameStartTime are not
                // resized.
                Nf = 1;
            }

            // isShort is true only for "signed integer"; any other number format is read as 4-byte
            // floats.
            readImg(isShort, scalefactor);
        }

        /// <summary>
        /// Reads the dimensions, voxel sizes, scale and data type from fixed header offsets, loads
        /// the .img pixels, then flips Y and Z.
        /// </summary>
        private void readAnalyze()
        {
            MainForm.Report("Analyze format");
            // Offsets 42 to 48 hold the x, y, z and frame counts as shorts, in the byte order
            // detected by readHdrImg.
            Nx = getShort(42);
            Ny = getShort(44);
            Nz = getShort(46);
            Nf = getShort(48);
            FrameDuration = new double[Nf];
            FrameStartTime = new double[Nf];
            Px = getFloat(80);
            Py = getFloat(84);
            Pz = getFloat(88);
            // A zero scale would wipe out every voxel, so it is treated as 1.0.
            float scalefactor = getFloat(112);
            if (scalefactor == 0)
                scalefactor = 1.0f;
            // Only data type 4 (int16) and 16 (float32) are read. Any other type only gets a
            // report and leaves Vd unset.
            int datatype = getShort(70);
            if (datatype == 4)
                readImg(true, scalefactor);
            else if (datatype == 16)
                readImg(false, scalefactor);
            else
                MainForm.Report("Analyze format neither int16 nor float32 cannot be read.");

            // Flips Y and Z to this program's orientation. SaveAsAnalyze applies the same flips
            // before writing, so the two cancel.
            this.Vd = this.ReverseY().ReverseZ().Vd;
        }

        /// <summary>
        /// Shared pixel reader for Analyze and Neurostat. Each voxel is a scaled short or an
        /// unscaled float in BigEndian order, and voxels are filled in Vd order.
        /// </summary>
        private void readImg(bool isShort, float scalefactor)
        {
            // Swaps the last four characters of the path (".hdr") for ".img". A header named a.hdr
            // reads a.img.
            string imgname = Fullpath.Substring(0, Fullpath.Length - 4) + ".img";
            using (FileStream fs = new FileStream(imgname, FileMode.Open, FileAccess.Read))
            {
                BA = new byte[fs.Length];
                fs.Read(BA, 0, (int)fs.Length);
            }

            // The byte count is computed in double so large products do not overflow. For example,
            // 128x128x40x1 shorts need 1,310,720 bytes.
            checkImageSize(0, (double)Nx * Ny * Nz * Nf * (isShort ? 2 : 4), BA.Length);
            this.CreateBlankVd();
            int p = 0;
            for (int i = 0; i < Vd.Length; i++)
            {
                if (isShort)
                {
                    short tmp;
                    // Builds the short by hand from the high and low bytes. Bytes 0x01 0x02 give
                    // 258 big-endian and 513 little-endian.
                    if (BigEndian)
                        tmp = (short)((BA[p] << 8) | BA[p + 1]);
                    else
                        tmp = (short)((BA[p + 1] << 8) | BA[p]);

                    Vd[i] = tmp * scalefactor;
                    p += 2;
                }
                else
                {
                    // Reverses the four bytes for big-endian data, since BitConverter decodes in
                    // the machine's order.
                    if (BigEndian)
                    {
                        byte[] tmp = new byte[] { BA[p + 3], BA[p + 2], BA[p + 1], BA[p] };
                        Vd[i] = BitConverter.ToSingle(tmp, 0);
                    }
                    else
                    {
                        Vd[i] = BitConverter.ToSingle(BA, p);
                    }
                    p += 4;
                }
            }
        }

        /// <summary>
        /// Geometry is fixed: 128x128x40 voxels, 1.72 mm in-plane and 3.44 mm slices, one frame.
        /// </summary>
        private void readGca()
        {
            MainForm.Report("GCA9300 format");
            Nx = Ny = 128;
            Nz = 40;
            Nf = 1;
            Px = Py = 1.72f;
            Pz = 3.44f;

            CreateBlankVd();
            BigEndian = true;
            // Big-endian floats are read in Vd order starting at byte 0xC00, four bytes each.
            for (int i = 0; i < Vd.Length; i++)
                Vd[i] = getFloat(0xC00 + i * sizeof(float));
        }

        /// <summary>
        /// Parses the text header up to HEADER_END as ";;"-separated key=value pairs, then reads
        /// little-endian floats from the first byte after the header.
        /// </summary>
        private void readPRAfile()
        {
            MainForm.Report("VELLENEX format");
            //header
            BigEndian = false;
            string ret = "";

            // Only the first 10000 start positions are searched. A marker starting later is not
            // found, and the method throws.
            for (int i = 0; i < 10000; i++)
            {
                string tmp = getString(i, "HEADER_END".Length);
                if (tmp == "HEADER_END")
                {
                    ret = getString(0, i + "HEADER_END".Length);
                    break;
                }
            }
            // ret is still empty only when the loop never found the marker.
            if (ret == "")
                throw new Exception("No HEADER_END found in the file");

            // The header is split on ";;". Segments without exactly one '=' are skipped, such as
            // the leading "PRAFORMAT1" or a value that itself contains '='.
            foreach (string ss in ret.Split(new string[] { ";;" }, StringSplitOptions.None))
            {
                string[] pair = ss.Split('=');
                // Keys are matched exactly after Trim. Unknown keys such as PixelData are ignored.
                if (pair.Length == 2)
                {
                    string key = pair[0].Trim();
                    string val = pair[1].Trim();
                    if (key == "PatientID") this.PatientID = val;
                    if (key == "PatientName") this.PatientName = val;
                    if (key == "PatientSex") this.PatientSex = val;

                    if (key == "BodyWeight(kg)") this.BodyWeight = float.Parse(val);

                    if (key == "DoseStart")
                    {
                        string[] datetime = val.Split(' ');
                        this.DoseStartTime = ValvivioLib.GetOldStyleDatetime(datetime[0], datetime[1]);
                    }
                    if (key == "ScanStart")
                    {
                        string[] datetime = val.Split(' ');
                        this.ScanStartTime = ValvivioLib.GetOldStyleDatetime(datetime[0], datetime[1]);
                    }

                    if (key == "IsotopeName") this.IsotopeName = val;
                    if (key == "IsotopeHalflife(sec)") this.IsotopeHalflife = float.Parse(val);
                    if (key == "Tracer") this.Tracer = val;
                    if (key == "Dosage(Bq)") this.Dosage = float.Parse(val);
                    if (key == "StudyDescription") this.StudyDescription = val;
                    if (key == "Unit") Unit = val;

                    if (key == "Nx") Nx = int.Parse(val);
                    if (key == "Ny") Ny = int.Parse(val);
                    if (key == "Nz") Nz = int.Parse(val);
                    if (key == "Nf") Nf = int.Parse(val);
                    if (key == "Px(mm)") Px = float.Parse(val);
                    if (key == "Py(mm)") Py = float.Parse(val);
                    if (key == "Pz(mm)") Pz = float.Parse(val);
                    if (key == "FrameDuration(msec)")
                    {
                        string[] ss2 = val.Split(',');
                        // The frame list needs at least Nf entries; extra ones are ignored. Nf
                        // must appear before this key for the length to be right, as it does in
                        // files written by SaveAsPRAformat.
                        if (Nf > ss2.Length)
                            throw new Exception("Frame count exceeds the frame list in the file");
                        this.FrameDuration = new double[Nf];
                        for (int i = 0; i < Nf; i++)
                            this.FrameDuration[i] = double.Parse(ss2[i]);
                    }
                    if (key == "FrameStartTime(msec)")
                    {
                        string[] ss2 = val.Split(',');
                        if (Nf > ss2.Length)
                            throw new Exception("Frame count exceeds the frame list in the file");
                        this.FrameStartTime = new double[Nf];
                        for (int i = 0; i < Nf; i++)
                            this.FrameStartTime[i] = double.Parse(ss2[i]);
                    }
                }
            }

            //volume
            int p = Enc.GetByteCount(ret);
            // The pixel data begins at the encoded byte length of the header text, which ends with
            // HEADER_END, matching the hlen offset SaveAsPRAformat writes at.
            checkImageSize(p, (double)Nx * Ny * Nz * Nf * 4, BA.Length);
            CreateBlankVd();
            for (int i = 0; i < Length; i++)
                Vd[i] = BitConverter.ToSingle(BA, p + i * 4);
        }

        /// <summary>
        /// Reads metadata from the fixed-offset main header, then reads each frame: a 512-byte
        /// subheader followed by Nx*Ny*Nz big-endian shorts, starting at byte 1024.
        /// </summary>
        private void readEcat7()
        {
            MainForm.Report("ECAT7 format");
            BigEndian = true;

            // The shorts at offset 48 set Scanner for two known values only. Other values leave it
            // unset.
            int type = getShort(48);
            if (type == 962) Scanner = "EXACT HR+";//ECAT EXACT HR+
            if (type == 922) Scanner = "EXACT 47";//ECAT EXACT 47

            this.ScanStartTime = getInt(62);
            this.IsotopeName = getString(66, 8);
            this.IsotopeHalflife = getFloat(74);
            this.Tracer = getString(78, 32);

            this.PatientID = getString(166, 16);
            this.PatientName = eraseCapitalBeforeComma(getString(182, 32));
            this.PatientSex = getString(214, 1);
            this.BodyWeight = getFloat(224);
            this.BirthDate = getInt(228);
            // Age in whole years: the seconds between BirthDate and ScanStartTime are added to
            // 2000-01-01, and 2000 is subtracted from the resulting year. A gap of about 40.5
            // years of seconds yields "40".
            DateTime scandatetime = new DateTime(2000, 1, 1).AddSeconds((long)ScanStartTime - BirthDate);
            this.PatientAge = string.Format("{0:0}", scandatetime.Year - 2000);

            this.StudyDescription = getString(296, 32);
            // The frame count is the product of the two shorts. SaveAsEcat7 writes Nf and 1 there,
            // so it reads back as Nf.
            this.Nf = (short)(getShort(354) * getShort(356));
            this.DoseStartTime = getInt(454);
            this.Dosage = getFloat(458);
            this.FrameDuration = new double[Nf];
            this.FrameStartTime = new double[Nf];

            this.Nickname = getString(976, 16);
            this.Unit = getString(466, 32);

            Nx = getShort(1028);
            Ny = getShort(1030);
            Nz = getShort(1032);
            // The stored sizes are multiplied by 10 here. The writers divide by 10, so the round
            // trip restores the mm values.
            Px = getFloat(1058) * 10;
            Py = getFloat(1062) * 10;
            Pz = getFloat(1066) * 10;

            // Expected size: 1024 header bytes plus, for each frame, 512 subheader bytes and 2
            // bytes per voxel.
            checkImageSize(1024, (double)Nf * (512 + (double)Nx * Ny * Nz * 2), BA.Length);
            CreateBlankVd();

            // A global factor from the main header. The writers store 1.0 here, so only the
            // per-frame scale matters for files they produce.
            float factor = getFloat(144);
            int len = Nx * Ny * Nz;
            int p = 0;
            for (int f = 0; f < Nf; f++)
            {
                // Start of frame f. With Nx=Ny=128 and Nz=63 (1,032,192 voxels), frame 1 starts at
                // 1024 + 512 + 2,064,384 = 2,065,920.
                int foffset = 1024 + (512 + len * 2) * f;
                FrameDuration[f] = getInt(foffset + 46);
                FrameStartTime[f] = getInt(foffset + 50);
                // Every short in the frame is multiplied by its subheader scale at +26 times the
                // global factor.
                float scale = getFloat(foffset + 26) * factor;
                int startpos = foffset + 512;
                // Converts this frame's shorts into Vd[p..p+len). p then moves on one frame.
                ValvivioLib.ByteToShortToFloat(BA, startpos, Vd, p, len, scale, true);
                p += len;
                startpos += len * 2;
            }
        }

        /// <summary>
        /// Walks tagged elements, each with a 2-byte group, a 2-byte element and a 4-byte
        /// big-endian length. It takes the fields it knows, stops at the pixel-data group, reads
        /// all frames as shorts, then builds the frame timing.
        /// </summary>
        private void readDrView()
        {
            MainForm.Report("Dr. View format");
            long s_ = 0;
            long e_ = 0;
            long designator = 0;
            int p = 0;

            int pixeldataposition = 0;
            float scalefactor = 1;
            string framedurations = "";

            // The test runs after a whole element has been processed, so the element whose group
            // is 32736 is consumed before the loop ends.
            while (s_ != 32736)//exit loop at pixel data
            {
                s_ = BA[p] * 256 + BA[p + 1];
                e_ = BA[p + 2] * 256 + BA[p + 3];
                // Group and element are joined into one number. Bytes 00 10 00 10 give 16*65536 +
                // 16 = 1048592, the case that reads PatientName.
                designator = s_ * 65536 + e_;

                // The value length. p then skips the 8-byte tag, so each case reads its value at
                // p, and p += len moves to the next tag.
                int len = _getIntBE(p + 4);
                p += 8;

                switch (designator)
                {
                    case 590080:
                        pixeldataposition = _getIntBE(p);
                        break;
                    case 1048592:
                        PatientName = eraseCapitalBeforeComma(getString(p, len));
                        break;
                    case 2621456:
                        Nx = _getShortBE(p);
                        break;
                    case 2621457:
                        Ny = _getShortBE(p);
                        break;
                    case 2162944:
                        Nz = _getIntBE(p);
                        break;
                    case 2162960:
                        Nf = (short)_getIntBE(p);
                        break;
                    case 2621488:
                        string px = getString(p, len);
                        // Pixel spacing is "x\y". If there is no backslash, it is split on a space
                        // instead.
                        string[] sspx = px.Split('\\');
                        if (sspx.Length == 1) sspx = px.Split(' ');
                        Px = float.Parse(sspx[0]);
                        Py = float.Parse(sspx[1]);
                        break;
                    case 2687120:
                        framedurations = getString(p, len);
                        break;
                    case 2687232:
                        Pz = float.Parse(getString(p, len));
                        break;
                    case 2687264:
                        scalefactor = float.Parse(getString(p, len));
                        break;
                }

                p += len;
            }

            // pixeldataposition must have been found in the header; if it was not, it stays 0 and
            // the pixels are read from byte 0.
            checkImageSize(pixeldataposition, (double)Nx * Ny * Nz * Nf * 2, BA.Length);
            CreateBlankVd();

            int pVd = Nx * Ny * Nz;
            int spVd = 0;
            ValvivioLib.ByteToShortToFloat(BA, pixeldataposition, Vd, spVd, pVd * Nf, scalefactor, true);
            spVd += pVd;
            pixeldataposition += pVd * 2;

            // Reverses slice order. SaveAsDrView reverses Z before writing, so the two cancel.
            Vd = ReverseZ().Vd;

            FrameDuration = new double[Nf];
            FrameStartTime = new double[Nf];

            string[] frames;
            // Durations in seconds are either backslash-separated or packed as fixed 12-character
            // fields. A 36-character string gives three fields.
            if (framedurations.Contains('\\'))
            {
                frames = framedurations.Split('\\');
            }
            else
            {
                // With no duration element, the string is empty, frames has length 0, and all
                // durations and start times stay 0.
                frames = new string[framedurations.Length / 12];
                for (int i = 0; i < frames.Length; i++)
                    frames[i] = framedurations.Substring(i * 12, 12);
            }

            if (frames.Length > 0)
            {
                // Seconds become milliseconds, and each start is the previous start plus the
                // previous duration. "60\60\120" gives durations 60000, 60000, 120000 and starts
                // 0, 60000, 120000.
                for (int i = 0; i < Nf; i++)
                {
                    double df = double.Parse(frames[i]);
                    FrameDuration[i] = df * 1000;
                    // Frame 0 keeps start time 0 from the fresh array.
                    if (i >= 1)
                        FrameStartTime[i] = FrameStartTime[i - 1] + FrameDuration[i - 1];
                }
            }
        }

        /// <summary>
        /// Takes the dimensions, data offset, scale, description, unit, scatter offset and nickname
        /// from the CSV rule row whose regex matches the file name, reads one frame of shorts, then
        /// reads the patient files next to it.
        /// </summary>
        private void readJalvotecFile(string core)
        {
            MainForm.Report("Jalvotec format");
            int addr = 0;
            float elscale = 0;
            var ruletable = ValvivioLib.ReadTextTable(Constants.JalvotecFileRuleCsv, ',');
            // Find returns the first matching row. Columns 8 and 9 are not used.
            var rule = ruletable.Find(x => new Regex(x[0]).IsMatch(core));

            Nx = int.Parse(rule[1]);
            Ny = int.Parse(rule[2]);
            Nz = int.Parse(rule[3]);
            addr = int.Parse(rule[4]);
            elscale = float.Parse(rule[5]);
            StudyDescription = rule[6];
            Unit = rule[7];
            // A constant subtracted from every voxel after scaling, so values can go below zero.
            float scatter = float.Parse(rule[10]);
            Nickname = rule[11];

            CreateBlankVd();
            ValvivioLib.ByteToShortToFloat(BA, addr, Vd, 0, Nx * Ny * Nz, elscale, true);
            // Vd has one frame here, so this covers exactly the pixels read above.
            for (int i = 0; i < Vd.Length; i++) Vd[i] -= scatter;

            Px = Py = 3.432f;
            Pz = 4.85f;

            readJalvotecFileSub();

            // Slices are reversed after the pixels and sidecar fields are loaded.
            this.Vd = this.ReverseZ().Vd;
        }

        /// <summary>
        /// Fills PatientID, PatientName and ScanStartTime from the first line of small text files
        /// in the image's directory.
        /// </summary>
        private void readJalvotecFileSub()
        {
            string dir = Path.GetDirectoryName(Fullpath);
            // Returns "" when a file is absent, so a missing file leaves the field empty instead
            // of throwing.
            Func<string, string> readS = (s) =>
            {
                string ret;
                string FP = dir + "\\" + s;
                if (File.Exists(FP))
                    using (StreamReader sr = new StreamReader(FP))
                        ret = sr.ReadLine();
                else
                    return "";

                return ret;
            };
            PatientID = readS("patID.prn");
            PatientName = readS("patname.prn");
            string datestr = readS("patDATE.prn");
            DateTime tmpdate;
            if (datestr != "" && DateTime.TryParse(datestr, out tmpdate))
            {
                // Seconds from the same 1970-01-01 09:00 base that StudyDateTime adds to, so
                // StudyDateTime gives back the parsed date. An unparsable date leaves
                // ScanStartTime unchanged.
                TimeSpan ts = (tmpdate - new DateTime(1970, 1, 1, 9, 0, 0));
                this.ScanStartTime = (int)ts.TotalSeconds;
            }
        }

        #endregion readers

        #region writer
        /// <summary>
        /// Writes a ";;"-separated key=value text header ending in HEADER_END, then Nx*Ny*Nz*Nf
        /// floats. readPRAfile parses exactly this layout.
        /// </summary>
        public void SaveAsPRAformat(string filename)
        {
            // The float puts must match readPRAfile, which decodes the pixels with BitConverter
            // and no byte swap.
            this.BigEndian = false;

            const string D = ";;";
            // The leading marker has no '=', so the reader skips it.
            StringBuilder sb = new StringBuilder("PRAFORMAT1");
            sb.Append(D); sb.Append(string.Format("PatientID={0}", PatientID));
            sb.Append(D); sb.Append(string.Format("PatientName={0}", PatientName));
            sb.Append(D); sb.Append(string.Format("PatientSex={0}", PatientSex));
            sb.Append(D); sb.Append(string.Format("BodyWeight(kg)={0}", this.BodyWeight));
            sb.Append(D); sb.Append(string.Format("DoseStart={0}", this.DoseDateTime.ToString()));
            sb.Append(D); sb.Append(string.Format("ScanStart={0}", this.StudyDateTime.ToString()));
            sb.Append(D); sb.Append(string.Format("IsotopeName={0}", IsotopeName));
            sb.Append(D); sb.Append(string.Format("IsotopeHalflife(sec)={0}", IsotopeHalflife));
            sb.Append(D); sb.Append(string.Format("Tracer={0}", Tracer));
            sb.Append(D); sb.Append(string.Format("Dosage(Bq)={0}", Dosage));
            sb.Append(D); sb.Append(string.Format("StudyDescription={0}", StudyDescription));
            sb.Append(D); sb.Append(string.Format("Unit={0};", Unit));
            sb.Append(D); sb.Append(string.Format("Nickname={0}", this.Nickname));

            sb.Append(D); sb.Append(string.Format("Nx={0}", Nx));
            sb.Append(D); sb.Append(string.Format("Ny={0}", Ny));
            sb.Append(D); sb.Append(string.Format("Nz={0}", Nz));
            sb.Append(D); sb.Append(string.Format("Nf={0}", Nf));
            sb.Append(D); sb.Append(string.Format("Px(mm)={0}", Px));
            sb.Append(D); sb.Append(string.Format("Py(mm)={0}", Py));
            sb.Append(D); sb.Append(string.Format("Pz(mm)={0}", Pz));

            StringBuilder fd = new StringBuilder();
            StringBuilder fs = new StringBuilder();
            // Frame times are truncated to whole milliseconds. 1500.7 ms is written as 1500.
            for (int i = 0; i < Nf; i++)
            {
                fd.Append(string.Format("{0},", (int)this.FrameDuration[i]));
                fs.Append(string.Format("{0},", (int)this.FrameStartTime[i]));
            }
            sb.Append(D); sb.Append(string.Format("FrameDuration(msec)={0}", fd.ToString().Trim(',')));
            sb.Append(D); sb.Append(string.Format("FrameStartTime(msec)={0}", fs.ToString().Trim(',')));

            sb.Append(D); sb.Append("PixelData=Float");

            sb.Append(D); sb.Append("HEADER_END");
            string ss = sb.ToString();
            // Byte length of the header in Enc. Pixel data starts exactly there, and the reader
            // computes the same number.
            int hlen = Enc.GetByteCount(ss);

            // Exactly header plus 4 bytes per voxel, with no padding.
            BA = new byte[hlen + Nx * Ny * Nz * Nf * 4];

            // The header string is written with no terminator. The reader finds its end by the
            // HEADER_END text.
            put(0, ss);
            for (int i = 0; i < Length; i++)
                put(hlen + i * 4, Vd[i]);

            using (FileStream fs2 = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                fs2.Write(BA, 0, BA.Length);
            }
        }

        /// <summary>
        /// Copies the template main header and first subheader from samples\ecat.header, then
        /// writes each frame's geometry, scale and big-endian shorts. Patient and study fields stay
        /// as in the template.
        /// </summary>
        public void SaveAsEcat7old(string filename)
        {
            int volumesize = Nx * Ny * Nz;

            BigEndian = true;

            BA = new byte[1024 + (512 + volumesize * 2) * Nf];
            byte[] origBA = BA;

            // Reads only the first 1536 bytes (main header plus one subheader). Later subheaders
            // start zeroed apart from the fields put below.
            using (FileStream fs2 = new FileStream(Application.StartupPath + @"\samples\ecat.header", FileMode.Open, FileAccess.Read))
            {
                fs2.Read(BA, 0, 1536);
            }

            // Sets the global factor at offset 144 (0x90) to 1.0, so readEcat7 uses only the
            // per-frame scale.
            put(0x90, 1.0f);

            int addr = 0;

            // Converts the whole Vd to shorts with one shared Float, which is written into every
            // frame's scale field at +0x1A.
            ShortArrayAndFloat tmp = ValvivioLib.FloatArrayToShort(Vd, 32767);
            for (int t = 0; t < Nf; t++)
            {
                // Same frame layout that readEcat7 walks: 1024 bytes of main header, then per
                // frame a 512-byte subheader and 2 bytes per voxel.
                int subheaderpos = 1024 + (512 + Nx * Ny * Nz * 2) * t;
                put(subheaderpos + 0x04, (short)Nx);
                put(subheaderpos + 0x06, (short)Ny);
                put(subheaderpos + 0x08, (short)Nz);
                put(subheaderpos + 0x1A, tmp.Float);
                put(subheaderpos + 0x22, Px / 10.0f);
                put(subheaderpos + 0x26, Py / 10.0f);
                put(subheaderpos + 0x2A, Pz / 10.0f);

                subheaderpos += 512;
                for (int v = 0; v < volumesize; v++)
                {
                    short vox = tmp.Shortarray[addr++];
                    // The high byte goes first, giving big-endian shorts.
                    origBA[subheaderpos++] = (byte)(vox / 256);
                    origBA[subheaderpos++] = (byte)(vox % 256);
                }
            }

            using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                fs.Write(origBA, 0, origBA.Length);
            }
        }

        /// <summary>
        /// Like SaveAsEcat7old, but it also writes the patient, study, dose and frame-count fields
        /// at the offsets readEcat7 reads, so those fields survive a round trip.
        /// </summary>
        public void SaveAsEcat7(string filename)
        {
            int volumesize = Nx * Ny * Nz;

            BigEndian = true;

            // origBA refers to the same array as BA, so puts and direct byte writes land in one
            // buffer.
            BA = new byte[1024 + (512 + volumesize * 2) * Nf];
            byte[] origBA = BA;

            // The template supplies every header byte not written below.
            using (FileStream fs0 = new FileStream(Application.StartupPath + @"\samples\ecat.header", FileMode.Open, FileAccess.Read))
                fs0.Read(BA, 0, 1536);

            // Pads with '\0' or truncates to exactly y characters: ("ABC", 5) gives "ABC\0\0", and
            // ("ABCDEF", 3) gives "ABC". getString trims the padding back off on reading.
            Func<string, int, string> topack = (x, y) => { return (x + new string('\0', y)).Substring(0, y); };
            put(62, ScanStartTime);
            put(66, topack(IsotopeName, 8));
            put(74, IsotopeHalflife);
            put(78, topack(Tracer, 32));

            //patient data
            put(0x90, 1.0f);
            put(166, topack(PatientID, 16));
            put(182, topack(PatientName, 32));
            put(214, topack(PatientSex, 1));
            put(224, BodyWeight);
            put(228, BirthDate);
            put(296, topack(StudyDescription, 32));
            put(454, DoseStartTime);
            put(458, Dosage);
            put(466, topack(Unit, 32));

            // readEcat7 multiplies the shorts at 354 and 356, so Nf times 1 reads back as Nf.
            put(354, (short)Nf);
            put(356, (short)1);

            int addr = 0;

            ShortArrayAndFloat tmp = ValvivioLib.FloatArrayToShort(Vd, 32767);
            for (int t = 0; t < Nf; t++)
            {
                int subheaderpos = 1024 + (512 + Nx * Ny * Nz * 2) * t;
                put(subheaderpos + 0x04, (short)Nx);
                put(subheaderpos + 0x06, (short)Ny);
                put(subheaderpos + 0x08, (short)Nz);
                put(subheaderpos + 0x1A, tmp.Float);
                put(subheaderpos + 0x22, Px / 10.0f);
                put(subheaderpos + 0x26, Py / 10.0f);
                put(subheaderpos + 0x2A, Pz / 10.0f);

                subheaderpos += 512;
                for (int v = 0; v < volumesize; v++)
                {
                    // BitConverter gives the bytes in machine order. Writing x[1] then x[0] stores
                    // them big-endian.
                    var x = BitConverter.GetBytes(tmp.Shortarray[addr++]);
                    origBA[subheaderpos++] = x[1];
                    origBA[subheaderpos++] = x[0];
                }
            }

            using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                fs.Write(origBA, 0, origBA.Length);
            }
        }

        /// <summary>
        /// Writes the tagged-element layout readDrView parses: a leading int 0, the tags for pixel
        /// position, name, Nz, Nf, Nx, Ny, spacing, slice thickness and scale, and a pixel-data
        /// tag, followed by all frames as big-endian shorts.
        /// </summary>
        public void SaveAsDrView(string filename)
        {
            this.BigEndian = true;

            // Z is reversed before conversion to match the reversal in readDrView. The conversion
            // also supplies the scale written below.
            var sa = ValvivioLib.FloatArrayToShort(ReverseZ().Vd, 32767);
            // A temporary header buffer. It is trimmed to the real header length at the end.
            BA = new byte[1000];

            int p = 0;
            // An int 0 first makes read() route the file to readDrView. The next two ints are
            // fixed.
            put(p, 0); p += 4;
            put(p, 4); p += 4;
            put(p, 42); p += 4;

            put(p, 590080); p += 4;//designator
            put(p, 4); p += 4;//vr & length
            // The pixel position is unknown until the header ends. This slot is left empty here
            // and filled once the header length is known.
            int pixdatap = p; p += 4;//pixeldata position

            put(p, 1048592); p += 4;
            put(p, Enc.GetByteCount(PatientName)); p += 4;
            put(p, PatientName); p += Enc.GetByteCount(PatientName);

            put(p, 2162944); p += 4;
            put(p, 4); p += 4;
            put(p, Nz); p += 4;

            put(p, 2162960); p += 4;
            put(p, 4); p += 4;
            put(p, Nf); p += 4;

            put(p, 2621456); p += 4;
            put(p, 2); p += 4;
            put(p, (short)Nx); p += 2;

            put(p, 2621457); p += 4;
            put(p, 2); p += 4;
            put(p, (short)Ny); p += 2;

            put(p, 2621488); p += 4;
            // Written with a backslash separator, matching the first split readDrView tries. The
            // length is the character count, which equals the byte count for these digits.
            string datastr = string.Format("{0:0.0000000000}\\{1:0.0000000000}\0", Px, Py);
            put(p, datastr.Length); p += 4;
            put(p, datastr); p += datastr.Length;

            put(p, 2687232); p += 4;
            datastr = string.Format("{0:0.0000000000}", Pz);
            put(p, datastr.Length); p += 4;
            put(p, datastr); p += datastr.Length;

            put(p, 2687264); p += 4;
            datastr = string.Format("{0:0.0000000000}", sa.Float);
            put(p, datastr.Length); p += 4;
            put(p, datastr); p += datastr.Length;

            put(p, 2145386496); p += 4;
            put(p, 4); p += 4;
            put(p, 140378120); p += 4;

            // Byte count of all frames' shorts. It is written as the length of the last element,
            // so the pixel data follows it directly.
            int vlen = Nx * Ny * Nz * 2 * Nf;
            put(p, 2145386512); p += 4;
            put(p, vlen); p += 4;

            // The pixel data starts right after the header, at offset p.
            put(pixdatap, p);

            // Copies the header out and reallocates BA at header size plus pixel bytes, so the
            // saved file has no spare bytes.
            byte[] BA2 = new byte[p];
            Array.Copy(BA, BA2, p);
            BA = new byte[p + vlen];
            Array.Copy(BA2, BA, p);

            // Every frame's shorts are written in order, big-endian through put.
            foreach (var i in sa.Shortarray)
            {
                put(p, i);
                p += 2;
            }


            using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                fs.Write(BA, 0, BA.Length);
            }
        }

        /// <summary>
        /// Writes a Neurostat text header to name.hdr and little-endian pixels to name.img. The
        /// shorts are scaled into the range ±32700 unless isFloat is set.
        /// </summary>
        public void SaveAsNeurostat(string filenameWithoutExt, bool isFloat = false)
        {
            ShortArrayAndFloat sa = null;
            // sa stays null in float mode. Every later use of it is guarded by isFloat.
            if (!isFloat)
                sa = ValvivioLib.FloatArrayToShort(Vd, 32700);

            using (StreamWriter sw = new StreamWriter(filenameWithoutExt + ".hdr", false))
            {
                sw.WriteLine(@"!data offset in bytes :=0");
                sw.WriteLine(@"!imagedata byte order :=LITTLEENDIAN");
                sw.WriteLine(@"!matrix size [1] :=" + Nx.ToString());
                sw.WriteLine(@"!matrix size [2] :=" + Ny.ToString());
                if (isFloat)
                    sw.WriteLine(@"!data format :=3");
                sw.WriteLine(@"!number format :=" + (isFloat ? "floating point" : "signed integer"));
                sw.WriteLine(@"!number of bytes per pixel :=" + (isFloat ? "4" : "2"));
                sw.WriteLine(@"scaling factor (mm/pixel) [1] :=" + Px.ToString());
                sw.WriteLine(@"scaling factor (mm/pixel) [2] :=" + Py.ToString());
                // The short scale is multiplied by 32700 because readNeurostat divides this value
                // by 32700. In float mode 32700 is written, which reads back as 1.0.
                sw.WriteLine(@"!pixel scaling value :=" + (isFloat ? "32700" : (sa.Float * 32700).ToString()));
                sw.WriteLine(@"!number of slices :=" + Nz.ToString());
                sw.WriteLine(@"!slice thickness (mm/pixel) :=" + Pz.ToString());
                sw.WriteLine(@"!the right brain on the left   :=1");
                sw.WriteLine(@"!the anterior to the posterior :=1");
                sw.WriteLine(@"!the superior to the inferior  :=1");
                sw.WriteLine(@"!END OF HEADER:=");
            }
            using (FileStream fs = new FileStream(filenameWithoutExt + ".img", FileMode.Create, FileAccess.Write))
            {
                if (!isFloat)
                {

                    foreach (short vox in sa.Shortarray)
                    {
                        // Low byte then high byte, which is the LITTLEENDIAN order declared in the
                        // header.
                        fs.WriteByte((byte)(vox & 255));
                        fs.WriteByte((byte)(vox >> 8));
                    }
                }
                else
                {
                    // BinaryWriter always writes floats little-endian, matching the header line.
                    using (BinaryWriter writer = new BinaryWriter(fs))
                        foreach (var vox in Vd)
                        {
                            writer.Write(vox);
                        }
                }
            }
        }

        /// <summary>
        /// Writes a 348-byte big-endian Analyze header and int16 pixels scaled to ±32767, after
        /// flipping Y and Z to match the reversal readAnalyze applies.
        /// </summary>
        public void SaveAsAnalyze(string filenameWithoutExt)
        {
            // The conversion uses the flipped copy, and its Float becomes the header scale at
            // offset 112, which readAnalyze multiplies back in.
            ShortArrayAndFloat sa = ValvivioLib.FloatArrayToShort(ReverseY().ReverseZ().Vd, 32767);

            // Header fields and pixels are both written big-endian, and readHdrImg detects that
            // from the 348 at offset 0.
            BigEndian = true;
            BA = new byte[348];
            put(0, 348);
            BA[38] = 0x72;
            put(40, (short)4);
            put(42, (short)Nx);
            put(44, (short)Ny);
            put(46, (short)Nz);
            put(48, (short)Nf);
            put(70, (short)4);
            put(72, (short)16);//16bit
            put(76, 0.0f);
            put(80, Px);
            put(84, Py);
            put(88, Pz);
            // Offset 112 is where readAnalyze reads the scale; a stored 0 would be read as 1.
            put(112, sa.Float);
            put(140, Vd.Max());

            using (FileStream fs = new FileStream(filenameWithoutExt + ".hdr", FileMode.Create, FileAccess.Write))
                fs.Write(BA, 0, BA.Length);

            using (FileStream fs = new FileStream(filenameWithoutExt + ".img", FileMode.Create, FileAccess.Write))
            {
                // The high byte is written first, matching the header's big-endian order.
                foreach (short vox in sa.Shortarray)
                {
                    fs.WriteByte((byte)(vox >> 8));
                    fs.WriteByte((byte)(vox & 255));
                }
            }
        }

        /// <summary>
        /// Writes a little-endian Analyze header with data type 16 (float) and raw floats of the Y-
        /// and Z-flipped image, with scale 1.0.
        /// </summary>
        public void SaveAsAnalyzeFloat(string filenameWithoutExt)
        {
            // The flip happens on a copy. This volume's Vd is not changed.
            Volume image = ReverseY().ReverseZ();

            // Little-endian here, so readHdrImg takes the second branch on reading back.
            BigEndian = false;
            BA = new byte[348];
            put(0, 348);
            BA[38] = 0x72;
            put(40, (short)4);
            put(42, (short)Nx);
            put(44, (short)Ny);
            put(46, (short)Nz);
            put(48, (short)Nf);
            put(70, (short)16);
            put(72, (short)16);
            put(76, 0.0f);
            put(80, Px);
            put(84, Py);
            put(88, Pz);
            // Floats are stored unscaled, so the scale is 1.
            put(112, 1.0f);
            put(140, Vd.Max());

            using (FileStream fs = new FileStream(filenameWithoutExt + ".hdr", FileMode.Create, FileAccess.Write))
                fs.Write(BA, 0, BA.Length);

            using (FileStream fs = new FileStream(filenameWithoutExt + ".img", FileMode.Create, FileAccess.Write))
            {
                BinaryWriter bw = new BinaryWriter(fs);
                foreach (var vox in image.Vd)
                {
                    bw.Write(vox);
                }
            }
        }
        #endregion writer

        #region methods
        /// <summary>
        /// <para>Gets a value from 1D address.</para>
        /// </summary>
        /// <param name="address">address</param>
        /// <returns>value at address</returns>
        public float GetFloatValue(int address)
        {
            return Vd[address];
        }
        /// <summary>
        /// <para>Gets a value from 3D+f address.</para>
        /// </summary>
        /// <param name="x">x position</param>
        /// <param name="y">y position</param>
        /// <param name="z">z position</param>
        /// <param name="frame">#frame</param>
        /// <returns>value at the location</returns>
        public float GetFloatValue(int x, int y, int z, int frame)
        {
            return Vd[GetVAddress(x, y, z, frame)];
        }
        /// <summary>
        /// <para>Gets a value from (x,y,z,+#frame) position within the Volume.</para>
        /// </summary>
        /// <param name="p3">x,y,z position</param>
        /// <param name="frame">#frame</param>
        /// <returns>value at the frame</returns>
        public float GetFloatValue(Point3D p3, int frame)
        {
            return GetFloatValue(p3.X, p3.Y, p3.Z, frame);
        }
        /// <summary>
        /// <para>Gets values in the ROI as single flattened array.
        /// </para>
        /// </summary>
        /// <param name="r">Roi to be extracted.</param>
        /// <param name="frame">#frame</param>
        /// <returns>A flattened array of the voxel values in the ROI.</returns>
        public float[] GetFloatValues(Roi r, int frame)
        {
            List<float> ret = new List<float>();
            foreach (var p in r.GetAllPoint())
                ret.Add(GetFloatValue(p.X, p.Y, p.Z, frame));
            return ret.ToArray();
        }
        // Frame-less forms used by the viewer: frame 0 (GetGravityCenter: the middle frame, as Trim2).
        public float[] GetFloatValues(Roi r)
        {
            return GetFloatValues(r, 0);
        }
        public float GetFloatValue(Point3D p3)
        {
            return GetFloatValue(p3, 0);
        }
        public int GetVAddress(int x, int y, int z)
        {
            return GetVAddress(x, y, z, 0);
        }
        public byte[] RegionGrowing2(int seed_ad, double thresh)
        {
            // Default cap of 1000 growth iterations.
            return RegionGrowing2(seed_ad, thresh, 1000);
        }
        public Point3D GetGravityCenter()
        {
            return GetGravityCenter(Nf / 2);
        }
        public float GetInterpolatedFloatValue_Standard(float x, float y, float z)
        {
            return GetInterpolatedFloatValue_Standard(x, y, z, 0);
        }
        public float GetInterpolatedFloatValue_Fastest(float x, float y, float z)
        {
            return GetInterpolatedFloatValue_Fastest(x, y, z, 0);
        }
        public float GetMaxFloat()
        {
            // Maximum over all frames, not only frame 0.
            float ret = ValvivioLib.Max(Vd);
            return ret;
        }

        public void SetFloatValue(int frame, int x, int y, int z, float data)
        {
            SetFloatValue(GetVAddress(x, y, z, frame), data);
        }

        public void SetFloatValue(int address, float data)
        {
            Vd[address] = data;
        }

        /// <summary>
        /// Same formula as GetVAddress with no clamping. Out-of-range inputs give an index in a
        /// different row, slice or frame, or outside Vd.
        /// </summary>
        public int GetVAddressBoarderCheckless(int x, int y, int z, int f)
        {
            return Nx * (Ny * (Nz * f + z) + y) + x;
        }

        /// <summary>
        /// Clamps every coordinate into range, so border voxels are repeated outside the volume.
        /// With Nx=Ny=128 and Nz=40, (10,2,1,0) gives 128*(128*1+2)+10 = 16650, and x=-5 reads as
        /// x=0.
        /// </summary>
        public int GetVAddress(int x, int y, int z, int f)
        {
            if (f < 0) f = 0; else if (f >= Nf) f = Nf - 1;
            if (x < 0) x = 0; else if (x >= Nx) x = Nx - 1;
            if (y < 0) y = 0; else if (y >= Ny) y = Ny - 1;
            if (z < 0) z = 0; else if (z >= Nz) z = Nz - 1;
            // Nf, Nx, Ny and Nz must be at least 1, or the clamp yields -1 and a negative index.
            return Nx * (Ny * (Nz * f + z) + y) + x;
        }
        /// <summary>
        /// Same clamping as above, and also reports through illegal whether any coordinate had to
        /// be moved.
        /// </summary>
        public int GetVAddress(int x, int y, int z, int f, out bool illegal)
        {
            illegal = false;
            if (f < 0) { f = 0; illegal = true; }
            else if (f >= Nf) { f = Nf - 1; illegal = true; }
            if (x < 0) { x = 0; illegal = true; }
            else if (x >= Nx) { x = Nx - 1; illegal = true; }
            if (y < 0) { y = 0; illegal = true; }
            else if (y >= Ny) { y = Ny - 1; illegal = true; }
            if (z < 0) { z = 0; illegal = true; }
            else if (z >= Nz) { z = Nz - 1; illegal = true; }
            // The address is computed after clamping, so it is always in range when every
            // dimension is at least 1.
            return Nx * (Ny * (Nz * f + z) + y) + x;
        }

        /// <summary>
        /// Returns -1 unless x, y and z each have a following voxel (they must be below N-1), so
        /// callers can read the +1 neighbours safely. With Nx=128, x=127 returns -1.
        /// </summary>
        public int GetVAddress2(int x, int y, int z, int f)
        {
            // f only has to be a valid frame, since no frame neighbour is read.
            if (x < 0 || x >= Nx - 1 || y < 0 || y >= Ny - 1 || z < 0 || z >= Nz - 1 || f < 0 || f >= Nf) return -1;
            return Nx * (Ny * (Nz * f + z) + y) + x;
        }

        /// <summary>
        /// Trilinear interpolation that returns 0 instead of sampling outside the volume. Transform
        /// relies on this, so samples mapped outside become 0.
        /// </summary>
        public float GetInterpolatedFloatValue_Fastest(float x, float y, float z, int f)
        {
            int intx = (int)x;
            float Dx = x - intx;
            int inty = (int)y;
            float Dy = y - inty;
            int intz = (int)z;
            float Dz = z - intz;

            // Casting to int truncates toward zero, so -0.5 becomes 0 and passes this check with a
            // negative fraction.
            int adr = GetVAddress2(intx, inty, intz, f);
            if (adr < 0) return 0.0f;
            const int h = 1;
            int w = Nx;
            // Strides for one step in x, y and z. Adding them to adr reaches the seven other
            // corners of the cell.
            int d = Nx * Ny;

            float p000 = Vd[adr + 0 * h + 0 * w + 0 * d];
            float p100 = Vd[adr + 1 * h + 0 * w + 0 * d];
            float p010 = Vd[adr + 0 * h + 1 * w + 0 * d];
            float p110 = Vd[adr + 1 * h + 1 * w + 0 * d];
            float p001 = Vd[adr + 0 * h + 0 * w + 1 * d];
            float p101 = Vd[adr + 1 * h + 0 * w + 1 * d];
            float p011 = Vd[adr + 0 * h + 1 * w + 1 * d];
            float p111 = Vd[adr + 1 * h + 1 * w + 1 * d];
            // Interpolates along x on the four cell edges. With Dx=0.25, p000=10 and p100=20, p00
            // is 12.5.
            float p00 = Dx * (p100 - p000) + p000;
            float p10 = Dx * (p110 - p010) + p010;
            float p01 = Dx * (p101 - p001) + p001;
            float p11 = Dx * (p111 - p011) + p011;
            // p00 and p11 are reused to hold the y-interpolated values of the lower and upper
            // slices.
            p00 = Dy * (p10 - p00) + p00;
            p11 = Dy * (p11 - p01) + p01;

            // Finally blends the two slices by Dz.
            return Dz * (p11 - p00) + p00;
        }

        /// <summary>
        /// Bilinear version for an integer slice z. It also returns 0 whenever the point's cell
        /// lacks a +1 neighbour in x, y or z.
        /// </summary>
        public float GetInterpolatedFloatValue_Fastest(float x, float y, int z, int f)
        {
            int intx = (int)x;
            float Dx = x - intx;
            int inty = (int)y;
            float Dy = y - inty;

            int adr = GetVAddress2(intx, inty, z, f);
            if (adr < 0) return 0.0f;

            const int h = 1;
            int w = Nx;

            float p00 = Vd[adr + 0 * h + 0 * w];
            float p10 = Vd[adr + 1 * h + 0 * w];
            float p01 = Vd[adr + 0 * h + 1 * w];
            float p11 = Vd[adr + 1 * h + 1 * w];

            p00 = Dx * (p10 - p00) + p00;
            p11 = Dx * (p11 - p01) + p01;

            return Dy * (p11 - p00) + p00;
        }

        /// <summary>
        /// Trilinear interpolation through the clamping GetFloatValue, so points outside the volume
        /// take edge values instead of 0. It is slower because it computes eight addresses with
        /// clamping.
        /// </summary>
        public float GetInterpolatedFloatValue_Standard(float x, float y, float z, int f)
        {
            int xdown = (int)x;
            int xup = xdown + 1;
            float Dx = x - xdown;
            int ydown = (int)y;
            int yup = ydown + 1;
            float Dy = y - ydown;
            int zdown = (int)z;
            int zup = zdown + 1;
            float Dz = z - zdown;
            // Each corner is weighted by the product of its distances along the three axes, and
            // the eight weights add up to 1.
            float ret = (1 - Dx) * (1 - Dy) * (1 - Dz) * GetFloatValue(xdown, ydown, zdown, f)
                      + (1 - Dx) * (1 - Dy) * (Dz) * GetFloatValue(xdown, ydown, zup, f)
                      + (1 - Dx) * (Dy) * (1 - Dz) * GetFloatValue(xdown, yup, zdown, f)
                      + (1 - Dx) * (Dy) * (Dz) * GetFloatValue(xdown, yup, zup, f)
                      + (Dx) * (1 - Dy) * (1 - Dz) * GetFloatValue(xup, ydown, zdown, f)
                      + (Dx) * (1 - Dy) * (Dz) * GetFloatValue(xup, ydown, zup, f)
                      + (Dx) * (Dy) * (1 - Dz) * GetFloatValue(xup, yup, zdown, f)
                      + (Dx) * (Dy) * (Dz) * GetFloatValue(xup, yup, zup, f);
            return ret;
        }

        /// <summary>
        /// DateTime built from ScanStartTime seconds. SaveAsPRAformat and the text reports format
        /// this value.
        /// </summary>
        public DateTime StudyDateTime
        {
            get
            {
                // readJalvotecFileSub converts dates back to seconds from this same base.
                DateTime dt = new DateTime(1970, 1, 1, 9, 0, 0);
                return dt.AddSeconds(ScanStartTime);
            }
        }

        public DateTime DoseDateTime
        {
            get
            {
                DateTime dt = new DateTime(1970, 1, 1, 9, 0, 0);
                return dt.AddSeconds(DoseStartTime);
            }
        }

        /// <summary>
        /// Intensity-weighted centroid of one frame, rounded to the nearest voxel. With weights 1
        /// at x=2 and 3 at x=6, sx/m = 20/4 = 5.
        /// </summary>
        public Point3D GetGravityCenter(int frame)
        {
            float sx = 0;
            float sy = 0;
            float sz = 0;
            float m = 0;

            int p = 0;
            for (int z = 0; z < Nz; z++)
            {
                for (int y = 0; y < Ny; y++)
                {
                    for (int x = 0; x < Nx; x++)
                    {
                        // p counts voxels within the frame, and the frame's base offset is added
                        // to it.
                        float v = Vd[frame * Nx * Ny * Nz + p];
                        p++;
                        sx += (float)x * v;
                        sy += (float)y * v;
                        sz += (float)z * v;
                        m += v;
                    }
                }
            }

            // Adding 0.5 before the int cast rounds non-negative coordinates to the nearest
            // integer.
            Point3D ret = new Point3D((int)(sx / m + 0.5), (int)(sy / m + 0.5), (int)(sz / m + 0.5));
            return ret;
        }

        /// <summary>
        /// Returns Dosage decayed from dose time to scan start when DecayCorrection is START,
        /// Dosage unchanged when ADMIN, and 0 when no half-life is set.
        /// </summary>
        public double GetCorrectedDosage()
        {
            if (IsotopeHalflife != 0)
            {
                double ret;
                // For START with a half-life of 6000 s and 6000 s between dose and scan, the
                // result is Dosage*0.5.
                if (DecayCorrection.Trim() == "ADMIN") ret = Dosage;
                else if (DecayCorrection.Trim() == "START") ret = Dosage * Math.Pow(0.5, (ScanStartTime - DoseStartTime) / IsotopeHalflife);
                else throw new UnknownDosageCorrectionException("Neither START nor ADMIN for (0054,1102)");
                return ret;
            }
            else return 0;
        }

        #endregion methods

        #region privates

        /// <summary>
        /// The BigEndian flag picks the byte order for every multi-byte read from BA.
        /// </summary>
        private short getShort(int pos)
        {
            if (BigEndian) return _getShortBE(pos);
            else return _getShortLE(pos);
        }

        /// <summary>
        /// Swaps the two bytes into a new array, since BitConverter decodes in the machine's order.
        /// </summary>
        private short _getShortBE(int pos)
        {
            return BitConverter.ToInt16(new byte[] { BA[pos + 1], BA[pos] }, 0);
        }

        /// <summary>
        /// Little-endian reads decode directly from BA without copying.
        /// </summary>
        private short _getShortLE(int pos)
        {
            return BitConverter.ToInt16(BA, pos);
        }

        private int getInt(int pos)
        {
            if (BigEndian) return _getIntBE(pos);
            else return _getIntLE(pos);
        }

        private int _getIntBE(int pos)
        {
            return BitConverter.ToInt32(new byte[] { BA[pos + 3], BA[pos + 2], BA[pos + 1], BA[pos] }, 0);
        }

        private int _getIntLE(int pos)
        {
            return BitConverter.ToInt32(BA, pos);
        }

        private float getFloat(int pos)
        {
            if (BigEndian) return _getFloatBE(pos);
            else return _getFloatLE(pos);
        }

        private float _getFloatBE(int pos)
        {
            return BitConverter.ToSingle(new byte[] { BA[pos + 3], BA[pos + 2], BA[pos + 1], BA[pos] }, 0);
        }

        private float _getFloatLE(int pos)
        {
            return BitConverter.ToSingle(BA, pos);
        }

        /// <summary>
        /// Decodes len bytes with Enc and strips NUL padding from both ends. "ABC\0\0" becomes
        /// "ABC".
        /// </summary>
        private string getString(int pos, int len)
        {
            return Enc.GetString(BA, pos, len).Trim('\0');
        }

        /// <summary>
        /// Copies the encoded bytes with no terminator or length prefix. Callers pad fixed-width
        /// fields themselves.
        /// </summary>
        private void put(int pos, string val)
        {
            if (val == null) val = "";
            byte[] byt = Enc.GetBytes(val);
            for (int i = 0; i < byt.Length; i++)
                BA[pos + i] = byt[i];
        }

        /// <summary>
        /// Like the other numeric put overloads, it reverses the bytes when BigEndian is set, so
        /// writers must set the flag before their first put.
        /// </summary>
        private void put(int pos, short val)
        {
            byte[] tmp = BitConverter.GetBytes(val);
            if (BigEndian) Array.Reverse(tmp);
            BA[pos] = tmp[0];
            BA[pos + 1] = tmp[1];
        }

        private void put(int pos, int val)
        {
            byte[] tmp = BitConverter.GetBytes(val);
            if (BigEndian) Array.Reverse(tmp);
            BA[pos] = tmp[0];
            BA[pos + 1] = tmp[1];
            BA[pos + 2] = tmp[2];
            BA[pos + 3] = tmp[3];
        }

        private void put(int pos, float val)
        {
            byte[] tmp = BitConverter.GetBytes(val);
            if (BigEndian) Array.Reverse(tmp);
            BA[pos] = tmp[0];
            BA[pos + 1] = tmp[1];
            BA[pos + 2] = tmp[2];
            BA[pos + 3] = tmp[3];
        }

        /// <summary>
        /// Throws before any pixels are read if a dimension or offset is negative, or if offset
        /// plus pixel bytes runs past the file. Doubles keep the product from overflowing.
        /// </summary>
        private void checkImageSize(double offset, double pixelBytes, long available)
        {
            // For example, offset 1024 plus 2,064,896 bytes for one frame needs a file of at least
            // 2,065,920 bytes.
            if (Nx < 0 || Ny < 0 || Nz < 0 || Nf < 0 || offset < 0 || offset + pixelBytes > available)
                throw new Exception("Image dimensions exceed the size of the file");
        }

        /// <summary>
        /// Removes the first uppercase letter that sits just before a comma, and only that one:
        /// "ABC,DEF" becomes "AB,DEF". A string with no such pair is returned unchanged.
        /// </summary>
        private string eraseCapitalBeforeComma(string s)
        {
            for (int i = 1; i < s.Length; i++)
            {
                if (s[i] == ',' && 'A' <= s[i - 1] && s[i - 1] <= 'Z')
                {
                    s = s.Remove(i - 1, 1);
                    break;
                }
            }
            return s;
        }
        #endregion privates

        #region public functions
        /// <summary>
        /// <para>Core function for processing 4D Volume.</para>
        /// <para>Using a given function, this outputs a new Volume.</para>
        /// <para>Input parameters are for input Volume, while output dimensions are determined by the function.</para>
        /// </summary>
        /// <example>
        /// <code>
        /// Volume Trim(Volume vol, int nx, int ny, int nz, int nf)
        /// {
        ///     return vol.XyzfLoop((x, y, z, f) => vol.GetFloatValue((x + vol.Nx / 2 - nx / 2, y + vol.Ny / 2 - ny / 2, z, f)), nx, ny, nz, nf);
        /// }
        /// </code>
        /// </example>
        /// <param name="func">func(x,y,z,f)</param>
        /// <param name="newNx">New x length</param>
        /// <param name="newNy">New y length</param>
        /// <param name="newNz">New z length</param>
        /// <param name="newNf">New f length</param>
        /// <returns></returns>
        public Volume XyzfLoop(Func<int, int, int, int, float> func, int newNx, int newNy, int newNz, int newNf,
            int startX, int startY, int startZ, int startF, int endX, int endY, int endZ, int endF)
        {
            // The clone's constructor allocates at the old size. The dimensions are then
            // overwritten and CreateBlankVd reallocates to match them.
            Volume ret = CloneWithoutVd();
            ret.Nx = newNx;
            ret.Ny = newNy;
            ret.Nz = newNz;
            // The new buffer is sized from newNx, newNy, newNz and the cloned Nf.
            ret.CreateBlankVd();

            for (int f = startF; f <= endF; f++)
                for (int z = startZ; z <= endZ; z++)
                    for (int y = startY; y <= endY; y++)
                    {
                        // Rows are contiguous, so the address is computed once per row and then
                        // incremented along x.
                        int p = ret.GetVAddress(startX, y, z, f);
                        for (int x = startX; x <= endX; x++)
                        {
                            ret.Vd[p++] = func(x, y, z, f);
                        }
                    }
            return ret;
        }
        /// <summary>
        /// <para>Core function for processing 4D Volume.</para>
        /// <para>Using a given function, this outputs a new Volume.</para>
        /// <para>Input parameters are for input Volume, while output dimensions are determined by the function.</para>
        /// </summary>
        /// <example>
        /// <code>
        /// Volume Trim(Volume vol, int nx, int ny, int nz, int nf)
        /// {
        ///     return vol.XyzfLoop((x, y, z, f) => vol.GetFloatValue((x + vol.Nx / 2 - nx / 2, y + vol.Ny / 2 - ny / 2, z, f)), nx, ny, nz, nf);
        /// }
        /// </code>
        /// </example>
        /// <param name="func">func(x,y,z,f)</param>
        /// <param name="newNx">New x length</param>
        /// <param name="newNy">New y length</param>
        /// <param name="newNz">New z length</param>
        /// <param name="newNf">New f length</param>
        /// <returns></returns>
        public Volume XyzfLoop(Func<int, int, int, int, float> func, int newNx, int newNy, int newNz, int newNf)
        {
            // Covers the whole output box, from 0 to each size minus 1.
            return XyzfLoop(func, newNx, newNy, newNz, newNf,
                0, 0, 0, 0, newNx - 1, newNy - 1, newNz - 1, newNf - 1);
        }
        /// <summary>
        /// <para>Core function for processing 4D Volume.</para>
        /// <para>Using a given function, this outputs a new Volume.</para>
        /// <para>Input parameters are for input Volume, while output dimensions are determined by the function.</para>
        /// </summary>
        /// <example>
        /// <code>
        /// Volume Trim(Volume vol, int nx, int ny, int nz, int nf)
        /// {
        ///     return vol.XyzfLoop((x, y, z, f) => vol.GetFloatValue((x + vol.Nx / 2 - nx / 2, y + vol.Ny / 2 - ny / 2, z, f)), nx, ny, nz, nf);
        /// }
        /// </code>
        /// </example>
        /// <param name="func">func(x,y,z,f)</param>
        /// <returns></returns>
        public Volume XyzfLoop(Func<int, int, int, int, float> func)
        {
            return XyzfLoop(func, Nx, Ny, Nz, Nf);
        }

        /// <summary>
        /// <para>Returns an array from middle of this Volume.</para>
        /// </summary>
        /// <param name="n">Array size</param>
        /// <returns></returns>
        public Volume Trim(int n)
        {
            // Crops an n-by-n square around the image centre in x and y, keeping every slice and
            // frame.
            return Trim(n, Nx / 2, Ny / 2);
        }
        /// <summary>
        /// <para>Returns an array with central of gravity at the center of output Volume.</para>
        /// </summary>
        /// <param name="n">Array size</param>
        /// <returns></returns>
        public Volume Trim2(int n)
        {
            // The centre is taken from the middle frame's centroid. Nf=5 uses frame 2.
            Point3D p = GetGravityCenter(Nf / 2);

            return Trim(n, p.X, p.Y);
        }
        /// <summary>
        /// Output voxel (x,y) reads source (x+gx-n/2, y+gy-n/2), clamped at the edges. With n=64
        /// and gx=64, output x=0 reads source x=32.
        /// </summary>
        public Volume Trim(int n, int gx, int gy)
        {
            return XyzfLoop((x, y, z, f) => GetFloatValue(x + gx - n / 2, y + gy - n / 2, z, f), n, n, Nz, Nf);
        }
        /// <summary>
        /// Keeps the first nz slices. If nz exceeds Nz, the extra slices repeat the last slice
        /// through clamping.
        /// </summary>
        public Volume TrimZ(int nz)//Width Center
        {
            return XyzfLoop((x, y, z, f) => GetFloatValue(x, y, z, f), Nx, Ny, nz, Nf);
        }
        /// <summary>
        /// Keeps the last nz slices. With Nz=40 and nz=30, output z=0 reads source z=10.
        /// </summary>
        public Volume TrimZ2(int nz)//Equal Slice Size
        {
            return XyzfLoop((x, y, z, f) => GetFloatValue(x, y, z + Nz - nz, f), Nx, Ny, nz, Nf);
        }
        /// <summary>
        /// Centres the slices. When enlarging, only the middle range is filled and the extra slices
        /// stay 0.
        /// </summary>
        public Volume TrimZ3(int nz)//Share Cereblum
        {
            // With Nz=40 and nz=64, z runs 12..51 and reads source z-12, that is 0..39. With Nz=64
            // and nz=40, z runs 0..39 and reads z+12.
            return XyzfLoop((x, y, z, f) => GetFloatValue(x, y, z + (Nz - nz) / 2, f), Nx, Ny, nz, Nf, 0, 0, Math.Max(0, (nz - Nz) / 2), 0, Nx - 1, Ny - 1, Math.Min(nz, (nz + Nz) / 2) - 1, Nf - 1);
        }
        /// <summary>
        /// Copies frames start..start+newNf-1 with their timing into a new volume.
        /// </summary>
        public Volume TrimF(int start, int newNf)
        {
            Volume ret = CloneWithoutVd();

            // An out-of-range start falls back to frame 0.
            if (start < 0 || start >= Nf) start = 0;
            if (newNf < 0) newNf = 1;
            // The count is cut to the frames available. With Nf=10, start=8 and newNf=5, newNf
            // becomes 2.
            if (start + newNf > Nf) newNf = Nf - start;
            // Nf is set before CreateBlankVd so the buffer holds exactly the kept frames. The
            // cloned frame arrays keep their old length.
            ret.Nf = (short)newNf;

            ret.CreateBlankVd();
            for (int f = 0; f < newNf; f++)
            {
                MainForm.Report(string.Format("Processing Frame#{0}/{1}...", f, newNf));
                ret.FrameDuration[f] = this.FrameDuration[start + f];
                ret.FrameStartTime[f] = this.FrameStartTime[start + f];

                for (int z = 0; z < Nz; z++)
                {
                    for (int y = 0; y < Ny; y++)
                    {
                        for (int x = 0; x < Nx; x++)
                        {
                            ret.SetFloatValue((f), x, y, z, this.GetFloatValue(x, y, z, (start + f)));
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Mirrors x: output x reads Nx-1-x. ReverseY and ReverseZ do the same along their axes.
        /// </summary>
        public Volume ReverseX()
        {
            return XyzfLoop((x, y, z, f) => GetFloatValue(Nx - x - 1, y, z, f));
        }
        public Volume ReverseY()
        {
            return XyzfLoop((x, y, z, f) => GetFloatValue(x, Ny - y - 1, z, f));
        }
        public Volume ReverseZ()
        {
            return XyzfLoop((x, y, z, f) => GetFloatValue(x, y, Nz - z - 1, f));
        }
        /// <summary>
        /// Swaps the x and y axes, so the output is Ny by Nx.
        /// </summary>
        public Volume ChangeXY()
        {
            return XyzfLoop((x, y, z, f) => GetFloatValue(y, x, z, f), Ny, Nx, Nz, Nf);
        }
        /// <summary>
        /// Swaps y and z, so the output has Nz rows and Ny slices.
        /// </summary>
        public Volume ChangeYZ()
        {
            return XyzfLoop((x, y, z, f) => GetFloatValue(x, z, y, f), Nx, Nz, Ny, Nf);
        }

        public Volume Reslice(int newNx, int newNy, int newNz)
        {
            return this;
        }
        public Volume Reslice(float newPx, float newPy, float newPz)
        {
            return this;
        }
        /// <summary>
        /// Converts a target spacing into the ratio Reslice expects. Going from 3.44 mm to 1.72 mm
        /// gives ratio 0.5, which doubles the slice count.
        /// </summary>
        public Volume Reslice2(int axis, double newPixelSpacing)
        {
            double ratio;

            // Axis 0 is x and 1 is y. Any other value is treated as z.
            if (axis == 0) ratio = newPixelSpacing / Px;
            else if (axis == 1) ratio = newPixelSpacing / Py;
            else ratio = newPixelSpacing / Pz;

            return Reslice(axis, ratio);
        }
        /// <summary>
        /// Resamples one axis, one line of voxels at a time, using ValvivioLib.Resample. The new
        /// count is N/ratio rounded, and the spacing is multiplied by ratio. Other axes and every
        /// frame are kept.
        /// </summary>
        public Volume Reslice(int axis, double ratio)
        {
            MainForm.Report("Started reslicing (" + "xyz"[axis] + "axis).");
            Volume ret = CloneWithoutVd();
            float[] tmp;
            float[] samples;
            int i;

            switch (axis)
            {
                default:
                    tmp = new float[1];
                    break;
                case 0:
                    // With Nx=128 and ratio 2, i is 64 and Px doubles.
                    i = (int)(Nx / ratio + 0.5);
                    samples = new float[Nx];
                    tmp = new float[Nf * i * Ny * Nz];

                    for (int f = 0; f < Nf; f++)
                    {
                        MainForm.Report(string.Format("Processing Frame#{0}/{1}...", f, Nf));
                        for (int z = 0; z < Nz; z++)
                        {
                            for (int y = 0; y < Ny; y++)
                            {
                                for (int x = 0; x < Nx; x++)
                                {
                                    // Collects one x line of frame f from Vd.
                                    samples[x] = Vd[f * Nx * Ny * Nz + x + y * Nx + z * Nx * Ny];
                                }
                                float[] s2 = ValvivioLib.Resample(samples, ratio);
                                // Each resampled line is written into the new width i.
                                for (int x = 0; x < s2.Length; x++)
                                    tmp[f * i * Ny * Nz + x + y * i + z * i * Ny] = s2[x];
                            }
                        }
                    }

                    // Only the resliced axis's count and spacing change. The other metadata comes
                    // from the clone.
                    ret.Nx = i;
                    ret.Px = (float)(this.Px * ratio);
                    break;
                case 1:
                    // The same rounding is used for y, and each column is gathered along y.
                    int j = (int)(Ny / ratio + 0.5);
                    samples = new float[Ny];
                    tmp = new float[Nf * Nx * j * Nz];

                    for (int f = 0; f < Nf; f++)
                    {
                        MainForm.Report(string.Format("Processing Frame#{0}/{1}...", f, Nf));
                        for (int z = 0; z < Nz; z++)
                        {
                            for (int x = 0; x < Nx; x++)
                            {
                                for (int y = 0; y < Ny; y++)
                                {
                                    samples[y] = Vd[f * Nx * Ny * Nz + x + y * Nx + z * Nx * Ny];
                                }
                                float[] s2 = ValvivioLib.Resample(samples, ratio);
                                for (int y = 0; y < s2.Length; y++)
                                    tmp[f * Nx * j * Nz + x + y * Nx + z * Nx * j] = s2[y];
                            }
                        }
                    }

                    ret.Ny = j;
                    ret.Py = (float)(this.Py * ratio);
                    break;
                case 2:
                    // For z, one voxel column is gathered across slices. With Nz=40 and ratio 0.5,
                    // k is 80.
                    int k = (int)(Nz / ratio + 0.5);
                    samples = new float[Nz];
                    tmp = new float[Nf * Nx * Ny * k];

                    for (int f = 0; f < Nf; f++)
                    {
                        MainForm.Report(string.Format("Processing Frame#{0}/{1}...", f, Nf));
                        for (int y = 0; y < Ny; y++)
                        {
                            for (int x = 0; x < Nx; x++)
                            {
                                for (int z = 0; z < Nz; z++)
                                {
                                    samples[z] = Vd[f * Nx * Ny * Nz + x + y * Nx + z * Nx * Ny];
                                }
                                float[] s2 = ValvivioLib.Resample(samples, ratio);
                                for (int z = 0; z < s2.Length; z++)
                                    tmp[f * Nx * Ny * k + x + y * Nx + z * Nx * Ny] = s2[z];
                            }
                        }
                    }

                    ret.Nz = k;
                    ret.Pz = (float)(this.Pz * ratio);
                    break;
            }

            ret.Vd = tmp;
            MainForm.Report("Finished reslicing.");
            return ret;
        }

        /// <summary>
        /// Brings Py and Pz to Px. With Px=Py=1.72 and Pz=3.44, the z ratio 0.5 gives twice the
        /// slices at 1.72 mm.
        /// </summary>
        public Volume ResliceIntoIsotropic()
        {
            // Ratio Px/Py makes the new Py equal Py*(Px/Py) = Px. The same applies for z.
            return this.Reslice(1, this.Px / this.Py).Reslice(2, this.Px / this.Pz);
        }

        /// <summary>
        /// Rotates about x by alpha degrees around the volume centre. RotateY and RotateZ work the
        /// same way.
        /// </summary>
        public Volume RotateX(double alpha)
        {
            return Transform(0, 0, 0, alpha, 0, 0);
        }
        public Volume RotateY(double alpha)
        {
            return Transform(0, 0, 0, 0, alpha, 0);
        }
        public Volume RotateZ(double alpha)
        {
            return Transform(0, 0, 0, 0, 0, alpha);
        }

        /// <summary>
        /// Applies the shift (mm) and rotations (degrees) to every voxel of every frame.
        /// </summary>
        public Volume Transform(double shiftX, double shiftY, double shiftZ, double rotX, double rotY, double rotZ)
        {
            return Transform(shiftX, shiftY, shiftZ, rotX, rotY, rotZ, 0, 0, 0, 0, Nf - 1, Nx - 1, Ny - 1, Nz - 1);
        }

        public Volume Transform(double shiftX, double shiftY, double shiftZ, double rotX, double rotY, double rotZ,
            int startf, int startx, int starty, int startz, int endf, int endx, int endy, int endz)
        {
            // Degrees per radian. The angles are divided by it to get radians.
            const double rad2deg = 360.0 / 2.0 / Math.PI;

            // Built around the centre voxel (Nx/2, Ny/2, Nz/2). The mm shifts are divided by the
            // voxel size, so a 3.44 mm shift along z with Pz=3.44 moves one slice.
            TMatrix tm = TMatrix.Move((float)(Nx / 2), (float)(Ny / 2), (float)(Nz / 2)) * TMatrix.RotateZ(rotZ / rad2deg) *
                TMatrix.RotateY(-rotY / rad2deg) * TMatrix.RotateX(-rotX / rad2deg) *
                TMatrix.Move(-(float)(Nx / 2), -(float)(Ny / 2), -(float)(Nz / 2)) * TMatrix.Move((float)-shiftX / Px, (float)-shiftY / Py, (float)shiftZ / Pz);

            Point3D start = new Point3D(startx, starty, startz);
            Point3D end = new Point3D(endx, endy, endz);

            return Transform(tm, startf, start, endf, end);
        }

        public Volume Transform(TMatrix tm)
        {
            return Transform(tm, 0, new Point3D(0, 0, 0), Nf - 1, new Point3D(Nx - 1, Ny - 1, Nz - 1));
        }

        /// <summary>
        /// Same result as Transform(TMatrix, ...) using SetFloatValue per voxel. Voxels outside the
        /// start..end box stay 0.
        /// </summary>
        public Volume Transform_singlethread(TMatrix tm, int startf, Point3D start, int endf, Point3D end)
        {
            Volume ret = CloneWithoutVd();

            for (int f = startf; f <= endf; f++)
            {
                for (int z = start.Z; z <= end.Z; z++)
                {
                    for (int y = start.Y; y <= end.Y; y++)
                    {
                        for (int x = start.X; x <= end.X; x++)
                        {
                            float newx, newy, newz;
                            // Maps each output voxel to the source position it samples from, which
                            // is then interpolated. Positions that fall outside give 0.
                            tm.MovePoint(x, y, z, out newx, out newy, out newz);
                            ret.SetFloatValue(f, x, y, z, GetInterpolatedFloatValue_Fastest(newx, newy, newz, f));
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Fills only the given frame and voxel box of a zeroed copy, writing straight into ret.Vd
        /// row by row.
        /// </summary>
        public Volume Transform(TMatrix tm, int startf, Point3D start, int endf, Point3D end)
        {
            Volume ret = CloneWithoutVd();

            for (int f = startf; f <= endf; f++)
            {
                for (int z = start.Z; z <= end.Z; z++)
                {
                    for (int y = start.Y; y <= end.Y; y++)
                    {
                        // Row start address. The x loop then writes consecutive voxels.
                        int p = ret.GetVAddress(start.X, y, z, f);
                        for (int x = start.X; x <= end.X; x++)
                        {
                            float newx, newy, newz;
                            tm.MovePoint(x, y, z, out newx, out newy, out newz);
                            // A source point too close to or beyond the far edge makes the Fastest
                            // interpolation return 0.
                            float v = GetInterpolatedFloatValue_Fastest(newx, newy, newz, f);
                            ret.Vd[p++] = v;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Halves x, y and z by taking the median of each 2x2x2 block. An odd size drops its last
        /// plane, so Nx=129 gives 64.
        /// </summary>
        public Volume MedianXYZ()
        {
            Volume ret = XyzfLoop((x, y, z, f) =>
            {
                // Output (x,y,z) reads source voxels 2x..2x+1, 2y..2y+1 and 2z..2z+1.
                float[] q = {GetFloatValue(x * 2, y * 2, z * 2, f),GetFloatValue(x * 2, y * 2, z * 2+1, f),GetFloatValue(x * 2, y * 2+1, z * 2, f),GetFloatValue(x * 2, y * 2+1, z * 2+1, f),
                    GetFloatValue(x * 2+1, y * 2, z * 2, f),GetFloatValue(x * 2+1, y * 2, z * 2+1, f),GetFloatValue(x * 2+1, y * 2+1, z * 2, f),GetFloatValue(x * 2+1, y * 2+1, z * 2+1, f) };
                Array.Sort(q);
                // With eight values, the median is the mean of the two middle sorted values.
                return (q[3] + q[4]) / 2;
            }, Nx / 2, Ny / 2, Nz / 2, Nf);
            // Each output voxel covers two source voxels per axis, so the sizes double.
            ret.Px *= 2;
            ret.Py *= 2;
            ret.Pz *= 2;
            return ret;
        }
        /// <summary>
        /// Halves x and y with a 2x2 median, keeping slices. The median of four values is the mean
        /// of the middle two.
        /// </summary>
        public Volume MedianXY()
        {
            Volume ret = XyzfLoop((x, y, z, f) =>
            {
                float[] q = {GetFloatValue(x * 2, y * 2, z, f),GetFloatValue(x * 2+1, y * 2, z, f),GetFloatValue(x * 2, y * 2+1, z, f),GetFloatValue(x * 2+1, y * 2+1, z, f) };
                Array.Sort(q);
                return (q[1] + q[2]) / 2;
            }, Nx / 2, Ny / 2, Nz, Nf);
            ret.Px *= 2;
            ret.Py *= 2;
            return ret;
        }

        /// <summary>
        /// Single-frame ratio image: frame 25 divided by frame 14, times 100, set to 0 where frame
        /// 25 is below 1000. Frame indices beyond Nf clamp to the last frame.
        /// </summary>
        public Volume Subtract()
        {
            Volume ret = CloneWithoutVd();
            ret.Nf = 1;
            ret.CreateBlankVd();
            for (int z = 0; z < Nz; z++)
            {
                for (int y = 0; y < Ny; y++)
                {
                    for (int x = 0; x < Nx; x++)
                    {
                        // A zero in frame 14 gives infinity or NaN unless the threshold below
                        // replaces it.
                        float d = GetFloatValue(x, y, z, 25) / GetFloatValue(x, y, z, 14) * 100.0f;
                        if (GetFloatValue(x, y, z, 25) < 1000)
                            d = 0;
                        ret.SetFloatValue(0, x, y, z, d);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Averages frame 0 over all slices into a single-slice, single-frame volume.
        /// </summary>
        public Volume Average()
        {
            Volume ret = CloneWithoutVd();
            ret.Nf = 1;
            ret.Nz = 1;
            ret.CreateBlankVd();
            for (int y = 0; y < Ny; y++)
            {
                for (int x = 0; x < Nx; x++)
                {
                    float d = 0;
                    for (int z = 0; z < Nz; z++)
                    {
                        d += GetFloatValue(x, y, z, 0);
                    }
                    // Divided by Nz, so with 40 slices each output voxel is their mean.
                    d /= Nz;
                    ret.SetFloatValue(0, x, y, 0, d);
                }
            }
            return ret;
        }
        /// <summary>
        /// Averages frame 0 along x into a volume one voxel wide.
        /// </summary>
        public Volume AverageSag()
        {
            Volume ret = CloneWithoutVd();
            ret.Nf = 1;
            ret.Nx = 1;
            ret.CreateBlankVd();
            for (int z = 0; z < Nz; z++)
            {
                for (int y = 0; y < Ny; y++)
                {
                    float d = 0;
                    for (int x = 0; x < Nx; x++)
                    {
                        d += GetFloatValue(x, y, z, 0);
                    }
                    d /= Nx;
                    ret.SetFloatValue(0, 0, y, z, d);
                }
            }
            return ret;
        }
        /// <summary>
        /// Collapses frame 0 along x, as a maximum or a mean. Values are stored with y fastest, so
        /// (y,z) is at z*Ny+y.
        /// </summary>
        public double[] ProjectionX(bool maximum)//0..Ny*Nz
        {
            double[] ret = new double[Ny * Nz];

            int p = 0;
            for (int z = 0; z < Nz; z++)
                if (maximum)
                {
                    for (int y = 0; y < Ny; y++)
                    {
                        double maxtmp = double.MinValue;
                        for (int x = 0; x < Nx; x++)
                        {
                            double ftmp = GetFloatValue(x, y, z, 0);
                            if (maxtmp < ftmp) maxtmp = ftmp;
                        }
                        // A maximum starting from double.MinValue, so any real voxel replaces it.
                        ret[p++] = maxtmp;
                    }
                }
                else
                    for (int y = 0; y < Ny; y++)
                    {
                        double tmp = 0;
                        for (int x = 0; x < Nx; x++)
                            tmp += GetFloatValue(x, y, z, 0);
                        // The mean divides by Nx, the number of voxels along the line.
                        ret[p++] = tmp / Nx;
                    }
            return ret;
        }
        /// <summary>
        /// Collapses frame 0 along y. (x,z) is at z*Nx+x.
        /// </summary>
        public double[] ProjectionY(bool maximum)//0..Nx*Nz
        {
            double[] ret = new double[Nx * Nz];

            int p = 0;
            for (int z = 0; z < Nz; z++)
                if (maximum)
                {
                    for (int x = 0; x < Nx; x++)
                    {
                        double maxtmp = double.MinValue;
                        for (int y = 0; y < Ny; y++)
                        {
                            double ftmp = GetFloatValue(x, y, z, 0);
                            if (maxtmp < ftmp) maxtmp = ftmp;
                        }
                        ret[p++] = maxtmp;
                    }
                }
                else
                    for (int x = 0; x < Nx; x++)
                    {
                        double tmp = 0;
                        for (int y = 0; y < Ny; y++)
                            tmp += GetFloatValue(x, y, z, 0);
                        ret[p++] = tmp / Ny;
                    }
            return ret;
        }
        /// <summary>
        /// Same as ProjectionY but returns floats.
        /// </summary>
        public float[] ProjectionY_short(bool maximum)//0..Nx*Nz
        {
            float[] ret = new float[Nx * Nz];

            int p = 0;
            for (int z = 0; z < Nz; z++)
                if (maximum)
                {
                    for (int x = 0; x < Nx; x++)
                    {
                        float maxtmp = float.MinValue;
                        for (int y = 0; y < Ny; y++)
                        {
                            float ftmp = GetFloatValue(x, y, z, 0);
                            if (maxtmp < ftmp) maxtmp = ftmp;
                        }
                        ret[p++] = maxtmp;
                    }
                }
                else
                    for (int x = 0; x < Nx; x++)
                    {
                        float tmp = 0;
                        for (int y = 0; y < Ny; y++)
                            tmp += GetFloatValue(x, y, z, 0);
                        ret[p++] = tmp / Ny;
                    }
            return ret;
        }
        /// <summary>
        /// Collapses frame 0 along z. (x,y) is at y*Nx+x.
        /// </summary>
        public double[] ProjectionZ(bool maximum)
        {
            double[] ret = new double[Nx * Ny];

            int p = 0;
            for (int y = 0; y < Ny; y++)
                if (maximum)
                {
                    for (int x = 0; x < Nx; x++)
                    {
                        double maxtmp = double.MinValue;
                        for (int z = 0; z < Nz; z++)
                        {
                            double ftmp = GetFloatValue(x, y, z, 0);
                            if (maxtmp < ftmp) maxtmp = ftmp;
                        }
                        ret[p++] = maxtmp;
                    }
                }
                else
                    for (int x = 0; x < Nx; x++)
                    {
                        double tmp = 0;
                        for (int z = 0; z < Nz; z++)
                            tmp += GetFloatValue(x, y, z, 0);
                        ret[p++] = tmp / Nz;
                    }
            return ret;
        }

        /// <summary>
        /// Returns z-scores using the mean and standard deviation of the voxels above half the
        /// maximum across all frames. Unit becomes "Z".
        /// </summary>
        public Volume Normalize()
        {
            float max = ValvivioLib.Max(Vd);
            float sum = 0;
            float ave2 = 0;
            int n = 0;
            for (int i = 0; i < Vd.Length; i++)
            {
                // Only bright voxels set the statistics. With max 100, only values over 50 count.
                if (Vd[i] > (max / 2))
                {
                    sum += Vd[i];
                    ave2 += Vd[i] * Vd[i];
                    n++;
                }
            }
            float ave = sum / n;
            // Population SD from E[v^2] - mean^2, computed in float.
            float sd = (float)Math.Sqrt(ave2 / n - ave * ave);
            Volume ret = CloneWithoutVd();
            for (int i = 0; i < Vd.Length; i++)
            {
                // The clone already has a zeroed Vd of the same size, so it can be indexed
                // directly.
                ret.Vd[i] = (Vd[i] - ave) / sd;
            }
            ret.Unit = "Z";
            return ret;
        }
        /// <summary>
        /// Smooths each slice in x and y with a (2n+1)-square Gaussian mask. The mm width is
        /// converted to voxels with Px, the mask is scaled to sum 1, and edges use clamped
        /// neighbours.
        /// </summary>
        public Volume Gaussian2D(double fwhm_mm, int n)
        {
            double[,] mask = ValvivioLib.Gausian2D(fwhm_mm / Px, n);

            //noralize
            double sum = 0;
            foreach (double a in mask) sum += a;
            // The mask is square, so its side is the square root of its element count.
            for (int y = 0; y < Math.Sqrt(mask.Length); y++)
                for (int x = 0; x < Math.Sqrt(mask.Length); x++)
                    mask[y, x] /= sum;

            Volume ret = CloneWithoutVd();
            ret.CreateBlankVd();
            for (int f = 0; f < Nf; f++)
            {
                for (int z = 0; z < Nz; z++)
                {
                    for (int y = 0; y < Ny; y++)
                    {
                        for (int x = 0; x < Nx; x++)
                        {
                            float ftmp = 0;
                            for (int yy = 0; yy < n * 2 + 1; yy++)
                            {
                                for (int xx = 0; xx < n * 2 + 1; xx++)
                                {
                                    // Neighbour indices run from -n to +n around (x,y). Outside
                                    // the slice, clamping repeats the edge voxels.
                                    ftmp += (float)mask[xx, yy] * GetFloatValue(x - n + xx, y - n + yy, z, f);
                                }
                            }
                            // Results are capped at 32767. No lower limit is applied.
                            if (ftmp > short.MaxValue)
                                ftmp = short.MaxValue;
                            ret.SetFloatValue(f, x, y, z, ftmp);
                        }
                    }
                }
                MainForm.Report("frame " + f.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Smooths with an 11x11x11 Gaussian kernel (n=5). The 5-voxel border on each side of x, y
        /// and z stays 0.
        /// </summary>
        public Volume Gaussian3D(double fwhm_mm)
        {
            // Fixed half-width of 5 voxels, so the volume needs more than 10 voxels per axis to
            // get any output.
            int n = 5;
            double[] mask = ValvivioLib.Gausian3D(fwhm_mm / Px, n);

            //noralize
            double sum = mask.Sum();
            for (int i = 0; i < mask.Length; i++) mask[i] /= sum;

            Volume ret = CloneWithoutVd();
            ret.CreateBlankVd();
            for (int f = 0; f < Nf; f++)
            {
                // Only voxels whose whole kernel fits inside the volume are computed.
                for (int z = n; z < Nz - n; z++)
                {
                    for (int y = n; y < Ny - n; y++)
                    {
                        for (int x = n; x < Nx - n; x++)
                        {
                            float ftmp = 0;
                            int fi = 0;
                            for (int zz = 0; zz < n * 2 + 1; zz++)
                            {
                                for (int yy = 0; yy < n * 2 + 1; yy++)
                                {
                                    for (int xx = 0; xx < n * 2 + 1; xx++)
                                    {
                                        ftmp += (float)mask[fi++] * GetFloatValue(x - n + xx, y - n + yy, z - n + zz, f);
                                    }
                                }
                            }
                            if (ftmp > short.MaxValue)
                                ftmp = short.MaxValue;

                            ret.SetFloatValue(f, x, y, z, ftmp);
                        }
                    }
                }
                MainForm.Report("frame " + f.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Convolves with any odd cubic kernel of side 2n+1, leaving an n-voxel border at 0. The
        /// kernel is scaled to sum 1 in the caller's own array.
        /// </summary>
        public Volume ApplyFilterInRealSpace(double[] filter)
        {
            // Recovers the side from the length. 27 gives i=3 and n=1, while 8 (side 2) or 10 (not
            // a cube) throw.
            int i = (int)(Math.Pow(filter.Length, 1.0 / 3.0) + 0.5);
            if (i * i * i != filter.Length || i % 2 == 0) throw new Exception("Apply3DFilter error: not an odd cubic filter");

            int n = (i - 1) / 2;

            double sum = filter.Sum();
            // i is reused as the loop counter here, after n has been derived from it.
            for (i = 0; i < filter.Length; i++) filter[i] /= sum;

            Volume ret = CloneWithoutVd();
            ret.CreateBlankVd();
            for (int f = 0; f < Nf; f++)
            {
                for (int z = n; z < Nz - n; z++)
                {
                    for (int y = n; y < Ny - n; y++)
                    {
                        for (int x = n; x < Nx - n; x++)
                        {
                            float ftmp = 0;
                            int fi = 0;
                            for (int zz = 0; zz < n * 2 + 1; zz++)
                            {
                                for (int yy = 0; yy < n * 2 + 1; yy++)
                                {
                                    for (int xx = 0; xx < n * 2 + 1; xx++)
                                    {
                                        ftmp += (float)filter[fi++] * GetFloatValue(x - n + xx, y - n + yy, z - n + zz, f);
                                    }
                                }
                            }
                            if (ftmp > short.MaxValue)
                                ftmp = short.MaxValue;

                            ret.SetFloatValue(f, x, y, z, ftmp);
                        }
                    }
                }
                MainForm.Report("frame " + f.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Replaces each voxel with ValvivioLib.BoxMuller called on its value and square root,
        /// truncated to a short.
        /// </summary>
        public Volume BoxMuller()
        {
            Volume ret = CloneWithoutVd();
            for (int i = 0; i < Vd.Length; i++)
                ret.Vd[i] = (short)ValvivioLib.BoxMuller(Vd[i], Math.Sqrt(Vd[i]));

            return ret;
        }
        /// <summary>
        /// Grows a region in frame 0 from seed inside the box from roi.Points[0] to roi.Points[1].
        /// The returned mask marks 2 for frontier voxels and 3 for voxels whose six neighbours are
        /// all labelled.
        /// </summary>
        public byte[] RegionGrowingOld(int f, Point3D seed, Roi roi, double thresh, int maxiter)
        {
            byte[] tmp = new byte[Nx * Ny * Nz];
            // Seed index for frame 0. The mask covers one frame.
            tmp[seed.X + seed.Y * Nx + seed.Z * Nx * Ny] = 2;

            int xF = roi.Points[0].X;
            int yF = roi.Points[0].Y;
            int zF = roi.Points[0].Z;
            int xT = roi.Points[1].X;
            int yT = roi.Points[1].Y;
            int zT = roi.Points[1].Z;

            // A neighbour is added when its value exceeds thresh times the seed value. A threshold
            // of 0.5 with a seed of 200 gives 100.
            float thr = (float)thresh * GetFloatValue(seed.X, seed.Y, seed.Z, 0);

            for (int iter = 0; iter < maxiter; iter++)
            {
                // In adaptive mode, the threshold is recomputed each iteration from the mean of
                // the voxels already labelled.
                if (Config.RegionGrowingIsAdaptive)
                {
                    double sum = 0;
                    int length = 0;
                    for (int z = zF; z <= zT; z++)
                        for (int y = yF; y <= yT; y++)
                        {
                            int tmp2 = xF + y * Nx + z * Nx * Ny;
                            for (int x = xF; x <= xT; x++)
                            {
                                if (tmp[tmp2] == 3 || tmp[tmp2] == 2)
                                {
                                    sum += Vd[tmp2];
                                    length++;
                                }
                                tmp2++;
                            }
                        }
                    // With thresh 0.5 and grown values averaging 160, the new threshold is 80.
                    thr = (float)(thresh * (sum / length));
                }

                // New labels go into a copy, so voxels added in this pass are not expanded until
                // the next one.
                byte[] ret = (byte[])tmp.Clone();
                bool allblack = false;
                int[] around = new int[] {
                    -1,1,-Nx,Nx,-Nx*Ny,Nx*Ny
                };

                for (int z = zF; z <= zT; z++)
                {
                    for (int y = yF; y <= yT; y++)
                    {
                        int p = xF + y * Nx + z * Nx * Ny;
                        for (int x = xF; x <= xT; x++)
                        {
                            // Only frontier voxels are examined. Their ±1 neighbours in x, y and z
                            // are checked through the offsets in around.
                            if (tmp[p] == 2)
                            {
                                bool con = false;

                                for (int i = 0; i < around.Length; i++)
                                {
                                    if (ret[p + around[i]] == 0)
                                    {
                                        con = true;
                                        float ff = Vd[p + around[i]];
                                        if (ff > thr)
                                        {
                                            ret[p + around[i]] = 2;
                                            allblack = true;
                                        }
                                    }
                                }

                                // A frontier voxel with no unlabelled neighbour becomes 3, done.
                                if (!con)
                                {
                                    ret[p] = 3;
                                    allblack = true;
                                }

                            }
                            p++;
                        }
                    }
                }
                // allblack is set whenever anything changed. A pass with no change ends the growth
                // early.
                if (allblack == false) break;
                tmp = ret;
            }

            return tmp;
        }

        /// <summary>
        /// Queue-based growth in frame 0 from a linear seed address. Voxels above thresh times the
        /// running mean (or the seed value, when not adaptive) are marked Boundary, and a boundary
        /// voxel with no unlabelled neighbour becomes Grown. Stops when a pass changes nothing or
        /// after maxiter passes.
        /// </summary>
        public byte[] RegionGrowing2(int seed_ad, double thresh, int maxiter)
        {
            byte[] tmp = new byte[Nx * Ny * Nz];
            LinkedList<int> uncheckedSeedPoints = new LinkedList<int>();

            // The seed starts as a boundary voxel. Its value opens the running sum used by the
            // adaptive threshold.
            tmp[seed_ad] = (byte)RegionGrowingState.Boundary;
            uncheckedSeedPoints.AddLast(seed_ad);
            float seedvalue = Vd[seed_ad];
            int n = 1;
            float thr = (float)thresh * seedvalue;

            // Offsets to the six face neighbours in one frame's linear layout.
            int[] around = new int[] { -1, 1, -Nx, Nx, -Nx * Ny, Nx * Ny };

            for (int iter = 0; iter < maxiter; iter++)
            {
                if (Config.RegionGrowingIsAdaptive)
                {
                    // seedvalue holds the sum of the accepted values and n their count, so this is
                    // thresh times their mean. With thresh 0.5, seed 100 and one added voxel of
                    // 80, thr = 0.5*180/2 = 45.
                    thr = (float)thresh * seedvalue / n;
                }
                LinkedList<int> nextSeedPoints = new LinkedList<int>();
                bool bNext = false;

                foreach (int p in uncheckedSeedPoints)
                {
                    bool con = false;

                    for (int i = 0; i < around.Length; i++)
                    {
                        int p2 = p + around[i];
                        // Only the linear index is checked against the mask size. Unlabelled
                        // neighbours count toward keeping p on the boundary.
                        if (p2 >= 0 && p2 < tmp.Length && tmp[p2] == 0)
                        {
                            con = true;
                            if (Vd[p2] > thr)
                            {
                                tmp[p2] = (byte)RegionGrowingState.Boundary;
                                nextSeedPoints.AddLast(p2);
                                bNext = true;
                                seedvalue += Vd[p2];
                                n++;
                            }
                        }
                    }

                    // A voxel that still has unlabelled neighbours is queued again for the next
                    // pass.
                    if (con)
                    {
                        nextSeedPoints.AddLast(p);
                    }
                    else
                    {
                        tmp[p] = (byte)RegionGrowingState.Grown;
                        bNext = true;
                    }
                }
                // Nothing was added or finished this pass, so growth ends.
                if (bNext == false) break;
                uncheckedSeedPoints = nextSeedPoints;
            }

            return tmp;
        }

        /// <summary>
        /// Scales every voxel of every frame in place. No new volume is created.
        /// </summary>
        public void Multiply(float mul)
        {
            for (int i = 0; i < Length; i++)
                Vd[i] *= mul;
        }

        /// <summary>
        /// 3x3x3 median filter. Edge voxels use clamped neighbours.
        /// </summary>
        public Volume Median3()
        {
            return XyzfLoop((x, y, z, f) =>
            {
                List<float> li = new List<float>();
                for (int z_ = -1; z_ <= 1; z_++)
                    for (int y_ = -1; y_ <= 1; y_++)
                        for (int x_ = -1; x_ <= 1; x_++)
                            li.Add(GetFloatValue(x + x_, y + y_, z + z_, f));

                li.Sort();
                // 27 sorted values, so index 13 is the middle one.
                return li[li.Count / 2];
            });
        }

        /// <summary>
        /// Gaussian smoothing through the FFT path. The mm width is converted to voxels with Px.
        /// </summary>
        public Volume Gaussian3Dfft(double fwhm_mm, int n)
        {
            double[] mask = ValvivioLib.Gausian3D(fwhm_mm / Px, n);
            return Apply3DFilterInFourierSpace(mask);
        }

        /// <summary>
        /// Embeds a (2n+1)-square Hann mask as the middle z plane of a (2n+1)-cube, so the
        /// smoothing acts only within each slice.
        /// </summary>
        public Volume Hann2Dfft(double fwhm_mm, int n)
        {
            double[] mask = ValvivioLib.Hann2D(fwhm_mm / Px, n);
            int width = 2 * n + 1;
            double[] mask3d = new double[width * width * width];
            for (int i = 0; i < width * width; i++)
            {
                // The middle plane starts at width*width*n. With n=2 (width 5), that is element
                // 50.
                mask3d[width * width * n + i] = mask[i];
            }
            return Apply3DFilterInFourierSpace(mask3d);
        }

        /// <summary>
        /// Each axis gets its own width in voxels, from Px, Py and Pz.
        /// </summary>
        public Volume Hann3Dfft(double fwhm_mm, int n)
        {
            double[] mask = ValvivioLib.Hann3D(fwhm_mm / Px, fwhm_mm / Py, fwhm_mm / Pz, n);
            return Apply3DFilterInFourierSpace(mask);
        }

        /// <summary>
        /// Validates and normalises an odd cubic kernel, places it wrapped around voxel (0,0,0) in
        /// a full-size grid, transforms it, and hands the spectrum to FreqFilter.
        /// </summary>
        public Volume Apply3DFilterInFourierSpace(double[] filter)
        {
            int i = (int)(Math.Pow(filter.Length, 1.0 / 3.0) + 0.5);
            if (i * i * i != filter.Length || i % 2 == 0) throw new Exception("Apply3DFilter error: not an odd cubic filter");

            int n = (i - 1) / 2;

            double sum = filter.Sum();
            for (int j = 0; j < filter.Length; j++) filter[j] /= sum;

            Complex[] fi = new Complex[Nx * Ny * Nz];
            int k = 0;
            for (int z = 0; z < i; z++)
                for (int y = 0; y < i; y++)
                    for (int x = 0; x < i; x++)
                    {
                        // Wraps kernel offsets -n..n into the grid, so offset -1 lands at Nx-1 and
                        // the kernel centre sits at index 0, which avoids a shift in the result.
                        int xx = (x - n + Nx) % Nx;
                        int yy = (y - n + Ny) % Ny;
                        int zz = (z - n + Nz) % Nz;
                        fi[xx + yy * Nx + zz * Nx * Ny] = new Complex(filter[k++], 0.0);
                    }
            // The kernel is normalised to sum 1, so its zero-frequency value is 1 and the overall
            // intensity is kept.
            Complex[] F = FFTCLASS.FFT3D(fi, Nx, Ny, Nz, false);
            return FreqFilter(F);
        }

        /// <summary>
        /// Forward 3D FFT of Vd over an Nx by Ny by Nz grid.
        /// </summary>
        public Complex[] Fft3d()
        {
            return FFTCLASS.FFT3D(Complex.ToComplexArray(Vd), Nx, Ny, Nz, false);
        }

        /// <summary>
        /// Crops or pads to a cube whose side is the smallest power of two not less than the
        /// largest dimension. 128x128x40 becomes 128x128x128.
        /// </summary>
        public Volume Expand2n()
        {
            int max = Math.Max(Nx, Math.Max(Ny, Nz));
            int n = 1;
            // Doubles n until it reaches max. For max 100, n goes 1, 2, 4, … up to 128.
            for (; max > n; n *= 2) ;
            return Trim(n).TrimZ3(n);
        }

        /// <summary>
        /// Filters in the frequency domain: forward FFT of Vd, element-wise product with FI, then
        /// inverse FFT. This is a circular convolution with the kernel whose spectrum is FI.
        /// </summary>
        public Volume FreqFilter(Complex[] FI)
        {
            Complex[] Fi = FFTCLASS.FFT3D(Complex.ToComplexArray(Vd), Nx, Ny, Nz, false);//順FFT
            Complex[] FIO = new Complex[Fi.Length];

            for (int i = 0; i < Length; i++)
            {
                // FI must have the same grid size as this volume's transform.
                FIO[i] = Fi[i] * FI[i];
            }
            // Only the real part of the inverse is kept.
            Complex[] Io = FFTCLASS.FFT3D(FIO, Nx, Ny, Nz, true);//逆FFT

            var ret = CloneWithoutVd();
            ret.CreateBlankVd();
            for (int i = 0; i < Length; i++)
                ret.SetFloatValue(i, (float)Io[i].Re);
            return ret;
        }

        /// <summary>
        /// Returns a copy with every voxel set to val.
        /// </summary>
        public Volume Fill(float val)
        {
            return XyzfLoop((x, y, z, f) => val);
        }

        /// <summary>
        /// Copy with voxels inside a torus set to signal. The torus has centre (cx,cy,cz), ring
        /// radius R in the xy plane and tube radius r, in voxels.
        /// </summary>
        public Volume Torus(double cx, double cy, double cz, double R, double r, float signal)
        {
            return XyzfLoop((x, y, z, f) =>
            {
                double a = Math.Sqrt((x - cx) * (x - cx) + (y - cy) * (y - cy)) - R;
                // Inside when the squared distance to the ring circle is at most r squared:
                // (sqrt(dx²+dy²)-R)² + dz² ≤ r².
                double b = a * a + (z - cz) * (z - cz) - r * r;
                if (b <= 0) return signal; else return GetFloatValue(x, y, z, f);
            });
        }

        /// <summary>
        /// Replaces every voxel with iso*r divided by the distance to the torus ring, so it equals
        /// iso at distance r. Existing data is discarded.
        /// </summary>
        public Volume TorusGradual(double cx, double cy, double cz, double R, double r, float iso)
        {
            return XyzfLoop((x, y, z, f) =>
            {
                double a = Math.Sqrt((x - cx) * (x - cx) + (y - cy) * (y - cy)) - R;
                double b = Math.Sqrt(a * a + (z - cz) * (z - cz));
                // On the ring itself b is 0, and the division gives infinity.
                return (float)(iso * r / b);
            });
        }

        /// <summary>
        /// Adds iso*r²/d² to each voxel, where d is the distance to the centre. At d=4 with r=2, it
        /// adds iso/4. The centre voxel becomes float.MaxValue.
        /// </summary>
        public Volume SphereGradual(double cx, double cy, double cz, double r, float iso)
        {
            return XyzfLoop((x, y, z, f) =>
            {
                double a = (x - cx) * (x - cx) + (y - cy) * (y - cy) + (z - cz) * (z - cz);
                if (a <= 0) return float.MaxValue; else return GetFloatValue(x, y, z, f) + (float)(iso * r * r / a);
            });
        }
        #endregion public functions
    }
}
