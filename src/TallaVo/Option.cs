/*
 * Holds the user's settings as public fields, written to and read from option.xml in the
 * application startup folder with XmlSerializer. Load creates an instance through the
 * parameterless constructor, which runs Init, and then overwrites the fields found in the file, so
 * fields absent from the XML keep their Init values. Lookups by title or name search the FntAndClr
 * and Wcww arrays and fall back to fixed defaults.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TallaVo
{
    /// <summary>
    /// オプション情報を保管するクラス
    /// コンストラクタでデフォルト値を代入しておく
    /// </summary>
    public partial class Option
    {
        private const string OPTION_FILENAME = "option.xml";

        public bool Kana;
        public int TagState;
        public FontAndColor[] FntAndClr;
        public WindowCenterAndWidth[] Wcww;
        public ToolBarButtonStruct[] ToolBarButtonStructs;
        public string SearchPath;

        public int intInterpolationMode;
        /// <summary>
        /// Read-only, so XmlSerializer skips it and only intInterpolationMode is stored; 0, 1 and 2
        /// map to nearest-neighbour, bilinear and bicubic, and any other value to Default.
        /// </summary>
        public InterpolationMode interpolationMode
        {
            get
            {
                InterpolationMode a;
                if (intInterpolationMode == 0)
                {
                    a = InterpolationMode.NearestNeighbor;
                }
                else if (intInterpolationMode == 1)
                {
                    a = InterpolationMode.Bilinear;
                }
                else if (intInterpolationMode == 2)
                {
                    a = InterpolationMode.Bicubic;
                }
                else
                {
                    a = InterpolationMode.Default;
                }
                return a;
            }
        }

        public bool ToolBarTextExist;
        public Rectangle MainFormRect;
        public FormWindowState MainFormWindowState;

        public Size DefaultImageFormSize;
        public MyDrawingMode DrawingMode;

        public Option()
        {
            Init();
        }

        /// <summary>
        /// Returns a new Font for the first entry whose title matches, or Arial 12 when none does;
        /// the caller owns the returned Font.
        /// </summary>
        public Font Fnt(string title)
        {
            foreach (FontAndColor fc in FntAndClr)
            {
                if (fc.Title == title) { return new Font(fc.FontName, fc.Size, fc.FS); }
            }
            return new Font("Arial", 12);
        }
        public Color Clr(string title)
        {
            foreach (FontAndColor fc in FntAndClr)
            {
                if (fc.Title == title) { return Color.FromArgb(fc.ColorArgb); }
            }
            return Color.White;
        }

        public void Save()
        {
            string OPTION_FULLPATH = Application.StartupPath + "\\" + OPTION_FILENAME;
            XmlSerializer serializer = new XmlSerializer(typeof(Option));
            // FileMode.Create replaces any existing settings file.
            FileStream fs = new FileStream(OPTION_FULLPATH, FileMode.Create);
            serializer.Serialize(fs, this);
            fs.Close();
        }

        public static Option Load()
        {
            string OPTION_FULLPATH = Application.StartupPath + "\\" + OPTION_FILENAME;
            XmlSerializer serializer = new XmlSerializer(typeof(Option));
            // A missing file surfaces as an exception from FileStream, not as a default Option.
            using (FileStream fs = new FileStream(OPTION_FULLPATH, FileMode.Open))
            {
                return (Option)serializer.Deserialize(fs);
            }
        }

        public void GetWindowCenterAndWidth(string name, out int wc, out int ww)
        {
            wc = 40;
            ww = 400;

            // The loop does not stop at a match, so when names repeat the last entry wins, unlike
            // Fnt and Clr, which take the first; with no match 40 and 400 remain.
            foreach(WindowCenterAndWidth wcw in Wcww)
            {
                if(wcw.Name == name)
                {
                    wc = wcw.Center;
                    ww = wcw.Width;
                }
            }
        }

        public bool FirstTime;

        public enum MyDrawingMode
        {
            GdiPlus,
            Gdi32WithClear,
            Gdi32WithoutClear
        }

    }
}
