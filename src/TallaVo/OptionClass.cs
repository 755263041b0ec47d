/*
 * Defines field-only structs that Option holds in arrays and serializes as elements of option.xml.
 */
using System.Drawing;

namespace TallaVo
{
    public struct FontAndColor
    {
        public string   Title;
        public string   FontName;
        public float    Size;
        public bool     Italic;
        public bool     Bold;
        /// <summary>
        /// Packed ARGB value that Option.Clr turns back into a Color with Color.FromArgb.
        /// </summary>
        public int      ColorArgb;

        /// <summary>
        /// Combines the two flags into one style, so Bold and Italic both true give Bold | Italic;
        /// being read-only it is rebuilt from them rather than serialized.
        /// </summary>
        public FontStyle FS
        {
            get
            {
                FontStyle fs = FontStyle.Regular;
                if (Bold) { fs = fs | FontStyle.Bold; }
                if (Italic) { fs = fs | FontStyle.Italic; }
                return fs;
            }
        }

        public FontAndColor(string title, string fontName, float size, bool italic, bool bold, int colorArgb)
        {   Title    = title;
            FontName = fontName;
            Size     = size;
            Italic   = italic;
            Bold     = bold;
            ColorArgb    = colorArgb;
        }
    }

    public struct WindowCenterAndWidth
    {
        public string   Name;
        public int Center;
        public int Width;

        /// <summary>
        /// Fills every field, as a struct constructor must, so an entry is complete when placed in
        /// Option.Wcww.
        /// </summary>
        public WindowCenterAndWidth(string name, int center, int width)
        {
            Name    = name;
            Center  = center;
            Width   = width;
        }
    }

    public struct ToolBarButtonStruct
    {
        public string   Name;
        public string   ToolTipText;
        public bool     Visible;

        public ToolBarButtonStruct(string name, string toolTipText, bool visible)
        {
            Name = name;
            ToolTipText = toolTipText;
            Visible = visible;
        }
    }

}
