/*
 * Holds the viewer's user settings and persists them as XML in option.xml beside the executable.
 * The constructor fills every field with defaults through Init. Save serializes the whole object
 * with XmlSerializer, and the static Load builds a new instance from that file. Because the
 * serializer runs the parameterless constructor first, any field missing from the XML keeps its
 * Init default. Fnt, Clr and GetWindowCenterAndWidth search the preset arrays by title or name and
 * return a fixed fallback when nothing matches.
 */
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace Vallerix
{
	public class Option
	{
		/// <summary>
		/// Built once from the startup directory, so Save and Load always use the same file.
		/// </summary>
		private static string OPTION_FILENAME = System.Windows.Forms.Application.StartupPath + "\\option.xml";

		public bool Kana;
		public FontAndColor[] FontColors;
		public WindowCenterAndWidth[] Wcww;
		public ToolBarButtonStruct[] ToolBarButtonStructs;

		public InterpolationMode HowInterpolate;
		public bool ToolBarTextExist;

		public Option()
		{
			Init();
		}

		/// <summary>
		/// Can be called again to reset all the settings Init assigns. The FontColors titles are
		/// the keys that Fnt and Clr search for.
		/// </summary>
		public void Init()
		{
			FontColors=new FontAndColor[]
			{
				new FontAndColor("付帯情報","Arial",10f,false,false,Color.White.ToArgb()),
				new FontAndColor("計測情報","Arial",12f,false,false,Color.SkyBlue.ToArgb()),
				new FontAndColor("ピクセルマッピング（正数）","ＭＳ ゴシック",10f,false,false,Color.Pink.ToArgb()),
				new FontAndColor("ピクセルマッピング（負数）","ＭＳ ゴシック",10f,false,false,Color.Blue.ToArgb())
			};

			Wcww=new WindowCenterAndWidth[]
			{
				new WindowCenterAndWidth("肺",-700,1700),
				new WindowCenterAndWidth("腹部・縦隔",50,300),
				new WindowCenterAndWidth("脂肪",-40,400),
				new WindowCenterAndWidth("骨",300,1000),
				new WindowCenterAndWidth("脳",40,100)
			};

			ToolBarButtonStructs=new ToolBarButtonStruct[]
			{
				new ToolBarButtonStruct("最適","画像全体を適切なサイズで表示します。",true),
				new ToolBarButtonStruct("拡大","画像を拡大します。",true),
				new ToolBarButtonStruct("縮小","画像を縮小します。",true),
				new ToolBarButtonStruct("整列","ウィンドウを整列します。",true),
				new ToolBarButtonStruct("複製","ウィンドウを複製します。",true),
				new ToolBarButtonStruct("全選","すべての画像を選択します。",true),
				new ToolBarButtonStruct("枠","ウィンドウの枠を表示します。",false),
				new ToolBarButtonStruct("移動","画像を移動します。",true),
				new ToolBarButtonStruct("計測","長さを計測します。",true),
				new ToolBarButtonStruct("矩形","長方形領域を作成します。",true),
				new ToolBarButtonStruct("削除","計測情報を削除します。",true),
				new ToolBarButtonStruct("戻す","元の表示条件に戻します。",true),
				new ToolBarButtonStruct("肺野","肺野条件にします。",true),
				new ToolBarButtonStruct("腹部","腹部・縦隔条件にします。",true),
				new ToolBarButtonStruct("脂肪","脂肪条件にします。",true),
				new ToolBarButtonStruct("骨","骨条件にします。",true),
				new ToolBarButtonStruct("脳","脳条件にします。",true),
				new ToolBarButtonStruct("MPR","MPR画像を作成します。",true),
				new ToolBarButtonStruct("入力","フォルダ名入力フォームを表示します。",true),
				new ToolBarButtonStruct("情報","画像付帯情報の表示を変更します（詳細→簡易→無し）。",true)
			};

			Kana=false;
			// These are placeholder messages rather than real paths, so callers have to treat them
			// as "not set".
			SearchPath="フォルダが指定されていません。";
			DcmtkPath=MedconPath="パスが指定されていません。";
			TempPath=System.Windows.Forms.Application.StartupPath+"\\temp";
			HowInterpolate=InterpolationMode.Bilinear;
			ToolBarTextExist=true;
			MainFormLocation=new Point(0,0);
			DefaultImageFormSize=new Size(500,500);
			IsFirstExcution=true;
		}

		/// <summary>
		/// The first entry with an equal title wins, and an unknown title gives Arial 12. Each call
		/// creates a new Font that the caller owns and must dispose.
		/// </summary>
		public Font Fnt(string title)
		{
			foreach(FontAndColor fc in FontColors)
			{
				if(fc.Title==title) return new Font(fc.FontName,fc.Size,fc.FS);
			}

			return new Font("Arial",12f);
		}

		public Color Clr(string title)
		{
			foreach(FontAndColor fc in FontColors)
			{
				if(fc.Title==title) return Color.FromArgb(fc.ColorArgb);
			}

			return Color.White;
		}

		public void Save()
		{
			XmlSerializer serializer=new XmlSerializer(typeof(Option));

			// FileMode.Create truncates or replaces any existing option.xml before writing.
			using(FileStream filestream=new FileStream(OPTION_FILENAME,FileMode.Create))
			{
				serializer.Serialize(filestream,this);
			}
		}

		public static Option Load()
		{
			XmlSerializer serializer=new XmlSerializer(typeof(Option));

			Option option;

			// FileMode.Open throws if option.xml does not exist yet, and that exception reaches
			// the caller.
			using(FileStream filestream=new FileStream(OPTION_FILENAME,FileMode.Open))
			{
				option=(Option)serializer.Deserialize(filestream);
			}

			return option;
		}

		/// <summary>
		/// The loop does not stop at a match, so the last entry with that name wins. An unknown
		/// name gives center 40 and width 400. The result packs center into X and width into Y: for
		/// example, the bone preset returns (300, 1000).
		/// </summary>
		public Point GetWindowCenterAndWidth(string name)
		{
			int center=40;
			int width=400;

			for(int i=0;i<Wcww.Length;i++)
			{
				if(Wcww[i].Name==name)
				{
					center=Wcww[i].Center;
					width=Wcww[i].Width;
				}
			}

			return new Point(center,width);
		}

		public bool IsFirstExcution;

		public string SearchPath;
		public string DcmtkPath;
		public string MedconPath;

		public string TempPath;

		public Size DefaultImageFormSize;

		/// <summary>
		/// The field initializer runs before the constructor body, and Init never touches this
		/// field, so it keeps 1 unless it is set elsewhere.
		/// </summary>
		public int InitialTagState=1;

		public Point MainFormLocation;
	}

	public struct FontAndColor
	{
		public string Title;
		public string FontName;
		public float Size;
		public bool Italic,Bold;
		/// <summary>
		/// Holds the colour as a packed ARGB integer from ToArgb; Clr rebuilds it with
		/// Color.FromArgb.
		/// </summary>
		public int ColorArgb;

		/// <summary>
		/// Starts from Regular and ORs in each flag, so Bold and Italic both true give Bold |
		/// Italic.
		/// </summary>
		public FontStyle FS
		{
			get
			{
				FontStyle fs=FontStyle.Regular;
				if(Bold) fs|=FontStyle.Bold;
				if(Italic) fs|=FontStyle.Italic;

				return fs;
			}
		}

		public FontAndColor(string title,string fontName,float size,bool italic,bool bold,int colorArgb)
		{
			Title=title;
			FontName=fontName;
			Size=size;
			Italic=italic;
			Bold=bold;
			ColorArgb=colorArgb;
		}
	}

	public struct WindowCenterAndWidth
	{
		public string Name;
		public int Center;
		public int Width;

		public WindowCenterAndWidth(string name,int center,int width)
		{
			Name=name;
			Center=center;
			Width=width;
		}
	}

	public struct ToolBarButtonStruct
	{
		public string Name;
		public string ToolTipText;
		public bool Visible;

		public ToolBarButtonStruct(string name,string toolTipText,bool visible)
		{
			Name=name;
			ToolTipText=toolTipText;
			Visible=visible;
		}
	}
}
