/*
 * Parses a plain-text information file of bracketed section headers into gas readings, a CO2
 * time/count series, data file names and calibration values. Each section header is followed by
 * its value lines. Read loads every line into list and records the file's directory, then runs one
 * parser per section. Each parser finds its header through search and reads the line just after
 * it. Read must be called before any property, because the fields stay unset until then. A missing
 * section or an unparsable number stops Read with an exception, and later sections are left
 * unread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace VELLENEX
{
    class GasDataReader
    {
        private string path;
        private double m_co;
        private List<double> m_co2time, m_co2count;
        private double m_o2;
        private string m_coFile;
        private string m_co2File;
        private string m_o2File;
        private double m_calibFac;
        private double m_hb;
        private double m_so2;

        private List<string> list;

        public GasDataReader()
        { }

        /// <summary>
        /// Each call replaces the stored lines and reparses every section, so one reader can be
        /// reused for another file.
        /// </summary>
        public void Read(string filename)
        {
            list = new List<string>();

            using (StreamReader sr = new StreamReader(filename))
            {
                while (!sr.EndOfStream) list.Add(sr.ReadLine());
            }

            path = Path.GetDirectoryName(filename);

            this.GetCo();
            this.GetCo2();
            this.GetO2();
            this.GetFiles();
            this.GetCalib();
            this.GetHb();
            this.GetSo2();
        }

        // CO
        private void GetCo()
        {
            int tg = search("[CO]");
            m_co = double.Parse(list[tg]);
        }
        // CO2
        private void GetCo2()
        {
            int tg = search("[CO2]");
            m_co2count = new List<double>();
            m_co2time  = new List<double>();
            // The series always starts with a (0, 0) point ahead of the file's rows, so a section
            // with no rows still yields one-element arrays.
            m_co2count.Add(0);
            m_co2time.Add(0);
            // Rows are read until a blank line or the end of the file.
            while (tg < list.Count && list[tg].Trim() != "")
            {
                string s = list[tg].Replace('\t', ' ').Trim();
                // Each pass turns a run of n spaces into ceil(n/2) spaces, so ten passes collapse
                // runs of up to 1024. For example, "12.5\t\t3" becomes "12.5  3", then "12.5 3",
                // and splits into 12.5 and 3.
                for (int i = 0; i < 10; i++) s = s.Replace("  ", " ");
                string[] data = s.Split(new char[] { ' ' });
                m_co2time.Add(double.Parse(data[0]));
                m_co2count.Add(double.Parse(data[1]));
                tg++;
            }
        }
        // O2
        private void GetO2()
        {
            int tg = search("[O2]");
            m_o2 = double.Parse(list[tg]);
        }
        // Files
        private void GetFiles()
        {
            int tg = search("[COfile]");
            m_coFile = list[tg];
            tg = search("[CO2file]");
            m_co2File = list[tg];
            tg = search("[O2file]");
            m_o2File = list[tg];
        }
        // Calib
        private void GetCalib()
        {
            int tg = search("[calib fac]");
            m_calibFac = double.Parse(list[tg]);
        }
        // Hb
        private void GetHb()
        {
            int tg = search("[Hb]");
            m_hb = double.Parse(list[tg]);
        }
        // SO2
        private void GetSo2()
        {
            int tg = search("[SO2 %]");
            m_so2 = double.Parse(list[tg]);
        }
        
        /// <summary>
        /// Returns the line after an exact, case-sensitive header match. When absent it throws.
        /// </summary>
        private int search(string s)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // The returned index is the value line. If the header is the file's last line, the
                // index equals list.Count: the single-value readers then throw on list[tg], while
                // GetCo2 reads no rows.
                if (list[i] == s) return i + 1;
            }
            throw new InvalidDataException("No " + s + " section in the information file.");
        }

        public string Directory { get { return path; } }
        public double CO { get { return m_co; } }
        public double[] CO2count { get { return m_co2count.ToArray(); } }
        public double[] CO2time { get { return m_co2time.ToArray(); } }
        public double O2 { get { return m_o2; } }
        /// <summary>
        /// The three file paths join the directory and the stored name with a backslash on every
        /// read.
        /// </summary>
        public string COFile { get { return path + "\\" + m_coFile; } }
        public string CO2File { get { return path + "\\" + m_co2File; } }
        public string O2File { get { return path + "\\" + m_o2File; } }
        public double CalibFac { get { return m_calibFac; } }
        public double SO2 { get { return m_so2; } }
        public double Hb { get { return m_hb; } }
    }
}
