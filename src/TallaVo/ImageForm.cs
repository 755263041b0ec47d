/*
 * Shows one image at a time from a sorted array of Dicom objects in an MDI child window, with
 * grayscale windowing, zoom, panning, distance measurement and optional per-pixel value labels.
 * Every redraw goes through draw, which picks one of two renderers by the parent's drawing mode.
 * The GDI+ path composes into bitmapOnForm. The GDI32 path fills a DIB section, stretches it into
 * an off-screen DDB and then BitBlts that to the window. Both use getIsopixelBitmap, which maps
 * raw pixels through a cached windowTable. Mouse and key handlers change presentNo, origin, rate
 * or WC/WW and redraw; options and the left-click mode come from MdiParent, which must be a
 * MainForm.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices; // for DllImport
using VELLENEXDicom;
using Vallerix;

namespace TallaVo
{
	/// <summary>
	/// ImageForm の概要の説明です。
	/// </summary>
	public partial class ImageForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Win32 values for SetStretchBltMode; only STRETCH_DELETESCANS is applied, on the DDB's
		/// memory DC.
		/// </summary>
		public enum StretchMode
		{
			STRETCH_ANDSCANS = 1,
			STRETCH_ORSCANS = 2,
			STRETCH_DELETESCANS = 3,
			STRETCH_HALFTONE = 4
		}

		/// <summary>
		/// Win32 raster-operation codes passed to BitBlt and StretchBlt; the drawing code uses
		/// SRCCOPY, a plain copy of source pixels.
		/// </summary>
		public enum TernaryRasterOperations
		{
			SRCCOPY = 0x00CC0020,
			SRCPAINT = 0x00EE0086,
			SRCAND = 0x008800C6,
			SRCINVERT = 0x00660046,
			SRCERASE = 0x00440328,
			NOTSRCCOPY = 0x00330008,
			NOTSRCERASE = 0x001100A6,
			MERGECOPY = 0x00C000CA,
			MERGEPAINT = 0x00BB0226,
			PATCOPY = 0x00F00021,
			PATPAINT = 0x00FB0A09,
			PATINVERT = 0x005A0049,
			DSTINVERT = 0x00550009,
			BLACKNESS = 0x00000042,
			WHITENESS = 0x00FF0062,
		};

		/// <summary>
		/// Laid out in sequence to match a BITMAPINFOHEADER (biSize 40 bytes), followed by one int
		/// for a colour entry; createMyDibSection passes it to CreateDIBSection.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private class BITMAPINFO
		{
			public int biSize;
			public int biWidth;
			public int biHeight;
			public short biPlanes;
			public short biBitCount;
			public int biCompression;
			public int biSizeImage;
			public int biXPelsPerMeter;
			public int biYPelsPerMeter;
			public int biClrUsed;
			public int biClrImportant;
			public int colors;
		}

		/// <summary>
		/// GDI and kernel32 entry points used by the GDI32 drawing path; handles returned here are
		/// plain IntPtr values that must be freed by hand.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hObject, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hObjSource, int nXSrc, int nYSrc, ImageForm.TernaryRasterOperations dwRop);
		[DllImport("gdi32.dll", ExactSpelling=true, SetLastError=true)]
		static extern System.IntPtr CreateCompatibleDC(IntPtr hdc);
		[DllImport("gdi32.dll")]
		static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);
		[DllImport("gdi32.dll")]
		private static extern IntPtr CreateDIBSection(IntPtr hdc, [In, MarshalAs(UnmanagedType.LPStruct)] BITMAPINFO pbmi, uint iUsage, out IntPtr ppvBits, IntPtr hSection, uint dwOffset);
		[DllImport("gdi32.dll", ExactSpelling=true, SetLastError=true)]
		static extern System.Boolean DeleteDC(IntPtr hdc);
		[DllImport("gdi32.dll", ExactSpelling=true, SetLastError=true)]
		static extern System.Boolean DeleteObject(System.IntPtr hObject);
		[DllImport("gdi32.dll", ExactSpelling=true, SetLastError=true)]
		static extern System.IntPtr SelectObject(System.IntPtr hdc, System.IntPtr hgdiobj);
		[DllImport("gdi32.dll")]
		private static extern int SetStretchBltMode(IntPtr hdc, int iStretchMode);
		[DllImport("gdi32.dll")]
		private static extern bool StretchBlt(IntPtr hdcDest, int nXOriginDest, int nYOriginDest,
			int nWidthDest, int nHeightDest,
			IntPtr hdcSrc, int nXOriginSrc, int nYOriginSrc, int nWidthSrc, int nHeightSrc,
			TernaryRasterOperations dwRop);
		[DllImport("gdi32.dll")]
		private static extern int StretchDIBits(IntPtr hdc,
			int XDest, int YDest, int nDestWidth, int nDestHeight,
			int XSrc, int YSrc, int nSrcWidth, int nSrcHeight,
			byte[] lpBits, [In]ref BITMAPINFO lpBitsInfo,
			uint iUsage, uint dwRop);
		[DllImport("gdi32.dll")]
		private static extern bool TextOut(IntPtr hdc, int nXStart, int nYStart, string lpString, int cbString);
		[DllImport("gdi32.dll")]
		private static extern uint SetTextColor(IntPtr hdc, int crColor);
		[DllImport("gdi32.dll")]
		private static extern bool Rectangle(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);
		[DllImport("gdi32.dll")]
		private static extern IntPtr CreateSolidBrush(UInt32 crColor);
		[DllImport("gdi32.dll")]
		private static extern IntPtr CreateFont(int nHeight, int nWidth, int nEscapement, int nOrientation, int fnWeight, uint fdwItalic, uint fdwUnderline, uint fdwStrikeOut, uint fdwCharSet, uint fdwOutputPrecision, uint fdwClipPrecision, uint fdwQuality, uint fdwPitchAndFamily, string lpszFace);
		[DllImport("gdi32", EntryPoint="CreateFontW")]
		private static extern IntPtr CreateFontW([In] int nHeight, [In] int nWidth, [In] int nEscapement, [In] int nOrientation, [In] int fnWeight, [In] uint fdwItalic, [In] uint fdwUnderline, [In] uint fdwStrikeOut, [In] uint fdwCharSet, [In] uint fdwOutputPrecision, [In] uint fdwClipPrecision, [In] uint fdwQuality, [In] IntPtr lpszFace);
		[DllImport("kernel32.dll")]
		private static extern short QueryPerformanceCounter(ref long x);
		[DllImport("kernel32.dll")]
		private static extern short QueryPerformanceFrequency(ref long x);

		/// <summary>
		/// Activated sets Master and Deactivate sets Neutral; Slave is only ever set from outside
		/// through State.
		/// </summary>
		public enum ImageFormState { Master, Slave, Neutral };

		/// <summary>
		/// Off-screen DDB sized to the client area, its memory DC, and the bitmap that DC held
		/// originally, which is restored before deletion.
		/// </summary>
		private IntPtr hDdb;
		private IntPtr pDdbSource;
		private IntPtr pOrig2;
		/// <summary>
		/// Pixel memory of the DIB section; a non-zero value means the DIB has been created at
		/// least once.
		/// </summary>
		private IntPtr ppvBits;
		/// <summary>
		/// DIB section handle, its memory DC, and that DC's original bitmap, restored by
		/// releaseMyDibSection.
		/// </summary>
		private IntPtr hbmpBMP;
		private IntPtr pSource;
		private IntPtr pOrig;
		/// <summary>
		/// Set to 0 when creation fails, so getIsopixelBitmap then copies no pixels into the DIB.
		/// </summary>
		private int dibWidth;					// DIBセクションの幅
		private int dibHeight;					// DIBセクションの高さ

		private ImageFormState state;			// マスタ画像のウィンドウ、スレーブ画像のウィンドウ、他
		private Size lastClientSize;			// ウィンドウの大きさが変わったかどうかの判定に使う
		private Bitmap bitmapOnForm;			// 表示画像（Dispose してもよいがコストがかかるので使い回する）
		private Bitmap isopixelBitmap;			// ビニング処理なしの表示画像
		private int presentNo;					// Images内の画像配列番号
		private int lastNoOfGdi32;				// DrawingModeがGDI32のとき、表示済の画像配列番号
		/// <summary>
		/// Client coordinates of the image centre, because the image is drawn from origin minus
		/// half its scaled size.
		/// </summary>
		private PointF origin;					// 表示画像の基準点
		/// <summary>
		/// Screen pixels per image pixel; it stays 0 until the first draw with fitting on.
		/// </summary>
		private float rate;						// 表示画像の倍率
		private bool fittedToPictureBox;		// 画像のアスペクト比があっているかどうか
		private Dicom[] _dicoms;				// この ImageForm に入っている画像
		/// <summary>
		/// A WW of 0 means no user window is set, and the renderers then use the image's own WC/WW.
		/// </summary>
		private int wc;							// 表示ウインドウの中心
		private int ww;							// 表示ウインドウの幅
		/// <summary>
		/// 65536 entries indexed by a stored short value plus 32768, each holding a 0x00RRGGBB
		/// gray.
		/// </summary>
		private int[] windowTable;				// メモリを使いまわして速度向上
		/// <summary>
		/// The four cached inputs of windowTable; the table is rebuilt only when one of them
		/// changes.
		/// </summary>
		private int lastWC;						// 前回のWC値
		private int lastWW;						// 前回のWW値
		private int lastRescaleIntercept;		// 前回の RescaleIntercept
		private string lastPhotometric;			// 前回の PhotometricInterpretation
		/// <summary>
		/// Press position that serves as the anchor for the measurement line and for the check on
		/// right-button release.
		/// </summary>
		private Point initialMousePosition;		// マウスの初期位置
		private Point lastMousePosition;		// 最後に描画したときのマウス位置
		/// <summary>
		/// Returned by GetDicom for an index outside the array, so callers get no exception.
		/// </summary>
		private Dicom outOfRangeDicom = Dicom.CreateOutOfRangeDicom();
		private bool doPixelMapping;			// ピクセルマッピングするかどうか
		/// <summary>
		/// MathObject entries, each tagged with the SeriesID and ImageID it was measured on.
		/// </summary>
		private ArrayList mathObjects;			// 計測データが入る

		//============================================================
		//	フォーム作成・ロード
		//============================================================
		public ImageForm( Dicom[] dicomArray, Form mdiParent )
		{
			InitializeComponent();
			// Runs after InitializeComponent; it casts MdiParent to MainForm in SetCursor, so the
			// parent has to be set first.
			myConstructor( dicomArray, mdiParent );
		}

		/// <summary>
		/// Event handlers are wired here, but SizeChanged is only hooked in Load, so size changes
		/// during construction cause no redraw.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( ImageForm ) );
			// 
			// ImageForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 12 );
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size( 500, 550 );
			this.Icon = ((System.Drawing.Icon)(resources.GetObject( "$this.Icon" )));
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size( 100, 100 );
			this.Name = "ImageForm";
			this.Opacity = 0.3D;
			this.Text = "ImageForm";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler( this.ImageForm_MouseDown );
			this.Load += new System.EventHandler( this.ImageForm_Load );
			this.DoubleClick += new System.EventHandler( this.ImageForm_DoubleClick );
			this.MouseUp += new System.Windows.Forms.MouseEventHandler( this.ImageForm_MouseUp );
			this.Activated += new System.EventHandler( this.ImageForm_Activated );
			this.Paint += new System.Windows.Forms.PaintEventHandler( this.ImageForm_Paint );
			this.MouseMove += new System.Windows.Forms.MouseEventHandler( this.ImageForm_MouseMove );
			this.Deactivate += new System.EventHandler( this.ImageForm_Deactivate );
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer components are disposed here; the GDI handles are freed in the
			// finalizer.
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Frees the DDB and the DIB section GDI objects that the renderers created.
		/// </summary>
		~ImageForm()
		{
			releaseMyDdb();
			releaseMyDibSection();
		}

		private void myConstructor( Dicom[] dicomArray, Form mdiParent )
		{
			this.MdiParent = mdiParent;
			_dicoms = dicomArray;
			// Sorting first means index 0 and presentNo refer to the sorted order; Sort tracks the
			// image at presentNo, which is 0 by default.
			this.Sort( "Se>Im" );
			presentNo = 0;
			state = ImageFormState.Neutral;
			// With an empty array, GetDicom(0) yields outOfRangeDicom, so the title still builds.
			this.Text = GetDicom( 0 ).StudyDate + " " + GetDicom( 0 ).Modality + " [" + GetDicoms().Length + " images]";
			// Only the centre is set here; rate gets its value when draw fits the image.
			origin = new Point( this.ClientSize.Width / 2, this.ClientSize.Height / 2 );
			fittedToPictureBox = true;
			mathObjects = new ArrayList();
			SetCursor();
		}

		/// <summary>
		/// MoveImage gives the default cursor and Measure gives a cross; any other mode leaves the
		/// cursor unchanged.
		/// </summary>
		public void SetCursor()
		{
			if( ((MainForm)MdiParent).LeftClickFunction == MainForm.LeftClickFunctions.MoveImage )
			{
				this.Cursor = Cursors.Default;
				return;
			}
			if( ((MainForm)MdiParent).LeftClickFunction == MainForm.LeftClickFunctions.Measure )
			{
				this.Cursor = Cursors.Cross;
			}
		}

		private void ImageForm_Load( object sender, System.EventArgs e )
		{
			SizeChanged += new EventHandler( this.ImageForm_SizeChanged );
			// Recorded before the first draw so that the first SizeChanged computes the right
			// delta.
			lastClientSize = this.ClientSize;
			draw( false );
		}

		public ImageForm Duplicate()
		{
			// The array is copied so that sorting or reversing one form does not reorder the
			// other's, but the Dicom objects themselves are shared by reference.
			Dicom[] dicoms = new Dicom[ GetDicoms().Length ];
			GetDicoms().CopyTo( dicoms, 0 );
			ImageForm newForm = new ImageForm( dicoms, this.MdiParent );
			// Copied after the new form's constructor has sorted its copy, so this index is taken
			// against that sorted order.
			newForm.presentNo = this.presentNo;
			newForm.Size = this.Size;
			newForm.origin = this.origin;
			newForm.rate = this.rate;
			newForm.FittedToPictureBox = this.FittedToPictureBox;
			newForm.WC = this.WC;
			newForm.WW = this.WW;
			return newForm;
		}

		private Option getOpt()
		{
			return ((MainForm)MdiParent).Opt;
		}

		/// <summary>
		/// Maps a client point to an image pixel index. The image's left edge lies at origin.X -
		/// Columns*rate/2; the point is offset from it, divided by rate and rounded. Example:
		/// Columns 512, rate 2, origin.X 600 gives edge 88, and x=100 gives 12/2+0.5=6.5, so pixel
		/// 6.
		/// </summary>
		public Point PtoD( Point p )
		{
			Point d = new Point( (int)( ( p.X - ( origin.X - GetDicom( presentNo ).Columns * rate / 2 ) ) / rate + 0.5 ), (int)( ( p.Y - ( origin.Y - GetDicom( presentNo ).Rows * rate / 2 ) ) / rate + 0.5 ) );
			return d;
		}

		public Point PtoD( int x, int y )
		{
			Point d = new Point( (int)( ( x - ( origin.X - GetDicom( presentNo ).Columns * rate / 2 ) ) / rate + 0.5 ), (int)( ( y - ( origin.Y - GetDicom( presentNo ).Rows * rate / 2 ) ) / rate + 0.5 ) );
			return d;
		}

		/// <summary>
		/// Inverse of PtoD with a half-pixel shift: pixel 6 at rate 2 and edge 88 maps to 5.5*2+88
		/// = 99.
		/// </summary>
		public Point DtoP( Point d )
		{
			Point p = new Point( (int)( ( d.X - 0.5 ) * rate + ( origin.X - GetDicom( presentNo ).Columns * rate / 2 ) ), (int)( ( d.Y - 0.5 ) * rate + ( origin.Y - GetDicom( presentNo ).Rows * rate / 2 ) ) );
			return p;
		}

		public Point DtoP( int x, int y )
		{
			Point p = new Point( (int)( ( x - 0.5 ) * rate + ( origin.X - GetDicom( presentNo ).Columns * rate / 2 ) ), (int)( ( y - 0.5 ) * rate + ( origin.Y - GetDicom( presentNo ).Rows * rate / 2 ) ) );
			return p;
		}

		/// <summary>
		/// Float mapping without the half-pixel offsets, so PtoDf followed by DtoPf returns the
		/// same point; measurement endpoints rely on this.
		/// </summary>
		public PointF DtoPf( PointF d )
		{
			PointF p = new PointF( d.X * rate + ( origin.X - GetDicom( presentNo ).Columns * rate / 2 ), d.Y * rate + ( origin.Y - GetDicom( presentNo ).Rows * rate / 2 ) );
			return p;
		}

		public PointF PtoDf( PointF p )
		{
			PointF d = new PointF( ( p.X - ( origin.X - GetDicom( presentNo ).Columns * rate / 2 ) ) / rate, ( p.Y - ( origin.Y - GetDicom( presentNo ).Rows * rate / 2 ) ) / rate );
			return d;
		}

		/// <summary>
		/// Builds a client-sized bitmap compatible with the window and selects it into its own
		/// memory DC. StretchBlt uses the stretch mode of its destination DC, which is this one, so
		/// the mode is set here.
		/// </summary>
		private void createMyDdb( int x, int y )
		{
			// DDB を作成
			Graphics g = this.CreateGraphics();
			IntPtr hdc = g.GetHdc();
			this.hDdb = CreateCompatibleBitmap( hdc, x, y );
			this.pDdbSource = CreateCompatibleDC( hdc );
			this.pOrig2 = SelectObject( pDdbSource, hDdb );
			SetStretchBltMode( pDdbSource, (int)StretchMode.STRETCH_DELETESCANS );
			g.ReleaseHdc( hdc );
			g.Dispose();
		}

		/// <summary>
		/// Restores the original bitmap so the returned DDB can be deleted, then deletes the DC.
		/// Zeroing pDdbSource makes drawByGdi32 build a new DDB on its next call.
		/// </summary>
		private void releaseMyDdb()
		{
			// 古い DDB を開放する
			IntPtr dwOldBmp = SelectObject( pDdbSource, pOrig2 );
			bool dwSts = DeleteObject( dwOldBmp );
			bool dwSts2 = DeleteDC( pDdbSource );
			pDdbSource = IntPtr.Zero;
		}

		/// <summary>
		/// Creates a 32-bit uncompressed DIB. The negative height makes it top-down, so pixel i +
		/// j*width in ppvBits is row j from the top, which is the same order as the Dicom pixel
		/// arrays.
		/// </summary>
		private void createMyDibSection( int x, int y )
		{
			Graphics g = this.CreateGraphics();

			// BITMAPINFO 構造体
			BITMAPINFO bi = new BITMAPINFO();
			bi.biSize = 40;
			bi.biBitCount = 32;
			bi.biPlanes = 1;
			bi.biWidth = x;
			bi.biHeight = -y;

			// 新たにメモリオブジェクトを作成
			hbmpBMP = CreateDIBSection( new System.IntPtr( 0 ), bi, 0, out ppvBits, new System.IntPtr( 0 ), 0 );
			// When creation fails, the sizes are zeroed so later pixel copies are limited to
			// nothing.
			if( ppvBits != IntPtr.Zero && x > 0 && y > 0 )
			{
				dibWidth = x;
				dibHeight = y;
			}
			else
			{
				dibWidth = 0;
				dibHeight = 0;
			}
			// 作成したオブジェクトを既存の DC に割り当てる
			IntPtr hdc = g.GetHdc();
			pSource = CreateCompatibleDC( hdc );
			pOrig = SelectObject( pSource, hbmpBMP );
			g.ReleaseHdc( hdc );
		}

		/// <summary>
		/// ppvBits is not cleared; drawByGdi32 decides to rebuild by comparing sizes, and
		/// createMyDibSection overwrites it.
		/// </summary>
		private void releaseMyDibSection()
		{
			// 古い DIB を開放する
			IntPtr dwOldBmp = SelectObject( pSource, pOrig );
			bool dwSts = DeleteObject( dwOldBmp );
			bool dwSts2 = DeleteDC( pSource );
		}

		/// <summary>
		/// Fills the DIB with windowed pixels, stretches the visible part into the client-sized
		/// DDB, adds tags and measurements, then copies the DDB to the window in one BitBlt.
		/// </summary>
		private void drawByGdi32()
		{
			Dicom dicomOn = GetDicom( presentNo );
			Dicom dicomLast = GetDicom( lastNoOfGdi32 );

			int wc_;
			int ww_;
			// A WW of 0 means the user has not set a window yet.
			if( WW == 0 )
			{
				wc_ = dicomOn.WC;
				ww_ = dicomOn.WW;
			}
			else
			{
				wc_ = WC;
				ww_ = WW;
			}

			// DIBセクションの用意
			if( ppvBits == System.IntPtr.Zero )
			{
				// 初めて描画する場合、DIBセクション用意
				createMyDibSection( dicomOn.Columns, dicomOn.Rows );
			}
			else if( dicomOn.Rows != dibHeight || dicomOn.Columns != dibWidth )
			{
				// 既に描画したことがある場合で、画像サイズが違う場合、DIBセクションを作り直す
				this.releaseMyDibSection();
				this.createMyDibSection( dicomOn.Columns, dicomOn.Rows );
			}

			// DDBの用意
			if( pDdbSource == System.IntPtr.Zero )
			{
				// 初めて描画する場合、または、サイズが違う場合、DDBを作り直す
				this.createMyDdb( this.ClientSize.Width, this.ClientSize.Height );
			}

			// Writes the windowed pixels into ppvBits, because the mode here is a GDI32 one.
			getIsopixelBitmap( wc_, ww_ );

			// Recreating the DDB on every draw discards what the previous frame left outside the
			// image area.
			if( this.getOpt().DrawingMode == Option.MyDrawingMode.Gdi32WithClear )
			{
				// GDI32で黒塗りしたい場合
				this.releaseMyDdb();
				this.createMyDdb( this.ClientSize.Width, this.ClientSize.Height );
			}

			// DIB に作成した DDB を StretchBlt で拡大して表示
			Point orgHandle = PtoD( new Point( 0, 0 ) );
			Point skirtHandle = PtoD( new Point( this.ClientSize.Width, this.ClientSize.Height ) );
			int orgX = orgHandle.X;
			int orgY = orgHandle.Y;
			int width = skirtHandle.X - orgX;
			int height = skirtHandle.Y - orgY;
			StretchBlt( this.pDdbSource, 0, 0, this.ClientSize.Width, this.ClientSize.Height,
				this.pSource, orgX, orgY, width, height, TernaryRasterOperations.SRCCOPY );

			// A TagState of 2 skips both the tag text and the measurement lines in this path.
			if( this.getOpt().TagState != 2 )
			{
				// 付帯情報を描いて
				Graphics g = Graphics.FromHdc( this.pDdbSource );
				dicomOn.DispTag( this.getOpt().TagState, g, this.ClientSize.Width, this.ClientSize.Height,
					this.getOpt().Fnt( "付帯情報" ), this.getOpt().Clr( "付帯情報" ), 0.9, this.getOpt().Kana, wc_, ww_, rate );
				drawMathObject( g );
				g.Dispose();
			}

			// DC に DDB の更新分を描いて終了
			Graphics g2 = this.CreateGraphics();
			IntPtr dc = g2.GetHdc();
			BitBlt( dc, 0, 0, this.ClientSize.Width, this.ClientSize.Height, this.pDdbSource, 0, 0, TernaryRasterOperations.SRCCOPY );
			g2.ReleaseHdc( dc );
			g2.Dispose();
		}

		/// <summary>
		/// Composes the frame in bitmapOnForm and paints it. When omitToBitmap is true the
		/// windowing step is skipped, as during a pan or a measurement drag where only position
		/// changes; wc_/ww_ are still worked out because DispTag shows them.
		/// </summary>
		private void drawByGdiPlus( bool omitToBitmap )
		{
			// 表示要求のある画像
			Dicom dicomOn = GetDicom( presentNo );

			// isopixelBitmap の用意
			if( isopixelBitmap == null )
			{
				// Created lazily at image size; getIsopixelBitmap recreates it whenever the image
				// size changes.
				isopixelBitmap = new Bitmap( dicomOn.Columns, dicomOn.Rows, System.Drawing.Imaging.PixelFormat.Format32bppRgb );
			}

			// isopixelBitmap (WC/WW の処理済の画像) の取得（必要な場合）
			int wc_, ww_;
			if( !omitToBitmap )
			{
				if( WW == 0 )
				{
					wc_ = dicomOn.WC;
					ww_ = dicomOn.WW;
				}
				else
				{
					wc_ = WC;
					ww_ = WW;
				}
				getIsopixelBitmap( wc_, ww_ );
			}
			else
			{
				if( WW == 0 )
				{
					wc_ = dicomOn.WC;
					ww_ = dicomOn.WW;
				}
				else
				{
					wc_ = WC;
					ww_ = WW;
				}
			}

			// bitmapOnForm は ImageForm の表示の土台
			if( bitmapOnForm == null )
			{
				// Client-sized; SizeChanged sets it to null so it is rebuilt at the new size.
				bitmapOnForm = new Bitmap( this.ClientSize.Width, this.ClientSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb );
			}

			Graphics g = Graphics.FromImage( bitmapOnForm );
			Graphics g2 = this.CreateGraphics();

			// bitmapOnForm にいろいろ描いて表示

			g.InterpolationMode = this.getOpt().interpolationMode;

			// Clears the whole frame, so the area outside the image is black.
			g.FillRectangle( Brushes.Black, 0, 0, this.bitmapOnForm.Width, this.bitmapOnForm.Height );

			if( dicomOn.Columns == dicomOn.Rows )
			{
				float z = dicomOn.Columns * rate;
				g.DrawImage( isopixelBitmap, origin.X - z / 2, origin.Y - z / 2, z, z );
			}
			else
			{
				float x = dicomOn.Columns * rate;
				float y = dicomOn.Rows * rate;
				g.DrawImage( isopixelBitmap, origin.X - x / 2, origin.Y - y / 2, x, y );
			}

			// Draws value labels straight onto bitmapOnForm, on top of the image.
			if( this.doPixelMapping )
			{
				pixelMapping();
			}

			dicomOn.DispTag( this.getOpt().TagState, g, bitmapOnForm.Width, bitmapOnForm.Height, this.getOpt().Fnt( "付帯情報" ), this.getOpt().Clr( "付帯情報" ), 0.9, this.getOpt().Kana, wc_, ww_, rate );

			drawMathObject( g );

			// With the Opaque style off, the form repaints itself from this image, which is why
			// Paint does not redraw in GDI+ mode.
			this.BackgroundImage = bitmapOnForm;
			g2.DrawImage( bitmapOnForm, 0, 0 );

			g.Dispose(); // Dispose しないと、描画時にちらつく
			g2.Dispose(); // 描画を描いて、こいつは捨てる
		}

		/// <summary>
		/// Central redraw. When fitting is on, rate is the smaller of the two axis ratios, so the
		/// whole image fits with its aspect kept. Example: client 500x550, image 512x512, rate
		/// min(0.977, 1.074) = 0.977 and origin (250,275).
		/// </summary>
		private void draw( bool omitToBitmap )
		{
			// fittedToPictureBox なら位置と大きさを修正
			if( this.FittedToPictureBox )
			{
				rate = Math.Min( (float)this.ClientSize.Width / (float)GetDicom( presentNo ).Columns, (float)this.ClientSize.Height / (float)GetDicom( presentNo ).Rows );
				origin = new Point( this.ClientSize.Width / 2, this.ClientSize.Height / 2 );
			}

			// 描画
			Option.MyDrawingMode mode = this.getOpt().DrawingMode;
			if( mode == Option.MyDrawingMode.GdiPlus )
			{
				SetStyle( ControlStyles.Opaque, false );
				drawByGdiPlus( omitToBitmap ); 
			}
			else
			{
				// Opaque stops background erasing, so the BitBlt output is not painted over
				// between frames.
				SetStyle( ControlStyles.Opaque, true );
				drawByGdi32();
				lastNoOfGdi32 = presentNo;
			}
		}

		/// <summary>
		/// Turns the current image into 32-bit pixels, either in the DIB (GDI32 modes) or in
		/// isopixelBitmap (GDI+). RGB data is copied as packed ints, and other data goes through
		/// windowTable.
		/// </summary>
		private unsafe void getIsopixelBitmap( int wc, int ww )
		{
			Dicom dicomOn = GetDicom( presentNo );

			// The table depends on the window, the intercept and the photometric kind; a change to
			// any of them forces a rebuild.
			if( lastWC != wc || lastWW != ww || lastRescaleIntercept != dicomOn.RescaleIntercept || lastPhotometric != dicomOn.PhotometricInterpretation )
			{
				setWindowTable( wc, ww );
			}

			Option.MyDrawingMode mode = this.getOpt().DrawingMode;
			if( mode == Option.MyDrawingMode.Gdi32WithClear || mode == Option.MyDrawingMode.Gdi32WithoutClear )
			{
				// Capped by both sizes so writes stay within the DIB. Example: a 512x512 image
				// into a DIB that failed (0x0) copies 0 pixels.
				int pixelCount = (int)Math.Min( (long)dicomOn.Columns * dicomOn.Rows, (long)dibWidth * dibHeight );
				if( dicomOn.PhotometricInterpretation.StartsWith( "RGB" ) )
				{
					int* parrInt = (int*)(void*)ppvBits;
					for( int i = 0; i < pixelCount; i++ )
					{
						parrInt[ i ] = dicomOn.PdRgb[ i ];
					}
				}
				else
				{
					short[] arrShort = dicomOn.PdShort;
					int* parrInt = (int*)(void*)ppvBits;
					for( int i = 0; i < pixelCount; i++ )
					{
						// Adding 32768 moves a short in -32768..32767 into the table range
						// 0..65535.
						parrInt[ i ] = windowTable[ arrShort[ i ] + 32768 ];
					}
				}
			}
			else
			{
				// At 32 bits per pixel each locked row is exactly Columns ints, so the linear
				// index i matches row-major pixel order.
				if( isopixelBitmap.Width != dicomOn.Columns || isopixelBitmap.Height != dicomOn.Rows )
				{
					isopixelBitmap = new Bitmap( dicomOn.Columns, dicomOn.Rows, System.Drawing.Imaging.PixelFormat.Format32bppRgb );
				}

				Rectangle rect = new Rectangle( 0, 0, dicomOn.Columns, dicomOn.Rows );
				System.Drawing.Imaging.BitmapData bmp = isopixelBitmap.LockBits( rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb );
				if( dicomOn.PhotometricInterpretation.StartsWith( "RGB" ) )
				{
					for( int i = 0; i < dicomOn.Columns * dicomOn.Rows; i++ )
					{
						((int*)(void*)bmp.Scan0)[ i ] = dicomOn.PdRgb[ i ];
					}
				}
				else
				{
					for( int i = 0; i < dicomOn.Columns * dicomOn.Rows; i++ )
					{
						((int*)(void*)bmp.Scan0)[ i ] = windowTable[ dicomOn.PdShort[ i ] + 32768 ];
					}
				}
				isopixelBitmap.UnlockBits( bmp );
			}
		}

		/// <summary>
		/// Builds the gray lookup in table-index space. WC is in rescaled units (stored value plus
		/// intercept), so the intercept is subtracted. Example: wc 40, ww 400, intercept -1024: lb
		/// = 40-200+32768+1024 = 33632, ub = 34032, r = 0.64; index 33632 gives 0 and 34031 gives
		/// 255.
		/// </summary>
		private void setWindowTable( int wc, int ww )
		{
			Dicom dicomOn = GetDicom( presentNo );

			if( windowTable == null )
			{
				windowTable = new int[ 65536 ];
			}
			lastWC = wc;
			lastWW = ww;
			lastRescaleIntercept = dicomOn.RescaleIntercept;
			lastPhotometric = dicomOn.PhotometricInterpretation;
			int lb = wc - ww / 2 + 32768 - dicomOn.RescaleIntercept;
			int ub = wc + ww / 2 + 32768 - dicomOn.RescaleIntercept;
			double r = 256d / ww;
			// For MONOCHROME1 the ramp is inverted: below the window is white and above it is
			// black.
			if( dicomOn.PhotometricInterpretation.StartsWith( "MONOCHROME1" ) )
			{
				for( int i = 0; i < lb; i++ ) windowTable[ i ] = 16777215;
				for( int i = lb; i < ub; i++ )
				{
					int d = (int)( ( ub - 1 - i ) * r );
					// Copies the level d into blue, green and red, which gives a gray.
					windowTable[ i ] = d + ( d << 8 ) + ( d << 16 );
				}
				for( int i = ub; i < 65536; i++ ) windowTable[ i ] = 0;
			}
			else
			{
				for( int i = 0; i < lb; i++ ) windowTable[ i ] = 0;
				for( int i = lb; i < ub; i++ )
				{
					int d = (int)( ( i - lb ) * r );
					windowTable[ i ] = d + ( d << 8 ) + ( d << 16 );
				}
				for( int i = ub; i < 65536; i++ ) windowTable[ i ] = 16777215;
			}
		}

		/// <summary>
		/// Draws only measurements of the current series and image. Each label is drawn first in
		/// black, 1 pixel down and right, as a shadow under the coloured text.
		/// </summary>
		private void drawMathObject( Graphics g )
		{
			if( mathObjects.Count > 0 )
			{
				foreach( MathObject mo in mathObjects )
				{
					if( mo.ImageID == GetDicom( presentNo ).ImageID && mo.SeriesID == GetDicom( presentNo ).SeriesID )
					{
						PointF p1 = DtoPf( mo.P1 );
						PointF p2 = DtoPf( mo.P2 );
						Color c = this.getOpt().Clr( "計測情報" );
						g.DrawLine( new Pen( c ), p1, p2 );
						g.DrawString( mo.Text, this.getOpt().Fnt( "計測情報" ), Brushes.Black, p2.X + 1, p2.Y + 1 );
						g.DrawString( mo.Text, this.getOpt().Fnt( "計測情報" ), new SolidBrush( c ), p2 );
					}
				}
			}
		}

		/// <summary>
		/// With true, every measurement is cleared; otherwise only those of the current image are
		/// removed.
		/// </summary>
		public void DeleteMathObjects( bool deleteObjectsOfAllImages )
		{
			if( deleteObjectsOfAllImages )
			{
				mathObjects.Clear();
				return;
			}
			for( int i = 0; i < mathObjects.Count; i++ )
			{
				MathObject mo = (MathObject)mathObjects[ i ];
				if( mo.ImageID == GetDicom( presentNo ).ImageID && mo.SeriesID == GetDicom( presentNo ).SeriesID )
				{
					mathObjects.RemoveAt( i );
					// RemoveAt shifts later items down, so the same index is checked again.
					i--;
				}
			}
		}

		/// <summary>
		/// Writes pixel values over the image once each image pixel covers at least 20 screen
		/// pixels, which leaves room for text. The visible pixel range is clamped to the image
		/// bounds before the loops.
		/// </summary>
		private void pixelMapping()
		{
			if( this.rate < 20 )
			{
				return;
			}
			Graphics g = Graphics.FromImage( this.bitmapOnForm );
			Brush bPos = new SolidBrush( this.getOpt().Clr( "ピクセルマッピング（正数）" ) );
			Brush bNeg = new SolidBrush( this.getOpt().Clr( "ピクセルマッピング（負数）" ) );
			Font fPos = this.getOpt().Fnt( "ピクセルマッピング（正数）" );
			Font fNeg = this.getOpt().Fnt( "ピクセルマッピング（負数）" );

			Point orgScreen = PtoD( 0, 0 );
			Point endScreen = PtoD( this.ClientSize.Width, this.ClientSize.Height );
			Dicom dicomOn = GetDicom( presentNo );
			if( orgScreen.X < 0 ) orgScreen.X = 0;
			if( orgScreen.Y < 0 ) orgScreen.Y = 0;
			if( endScreen.X > dicomOn.Columns - 1 ) endScreen.X = dicomOn.Columns - 1;
			if( endScreen.Y > dicomOn.Rows - 1 ) endScreen.Y = dicomOn.Rows - 1;
			if( dicomOn.PhotometricInterpretation.StartsWith( "MONOCHROME" ) )
			{
				for( int i = orgScreen.X; i <= endScreen.X; i++ )
				{
					for( int j = orgScreen.Y; j <= endScreen.Y; j++ )
					{
						Point p = DtoP( i, j );
						// The shown value is the stored value plus RescaleIntercept, the same
						// units as WC; the sign picks the positive or negative colour and font.
						int val = dicomOn.PdShort[ i + ( j ) * dicomOn.Columns ] + dicomOn.RescaleIntercept;
						if( val >= 0 )
						{
							g.DrawString( val.ToString(), fPos, bPos, p );
						}
						else
						{
							g.DrawString( val.ToString(), fNeg, bNeg, p );
						}
					}
				}
			}
			else if( dicomOn.PhotometricInterpretation.StartsWith( "RGB" ) )
			{
				for( int i = orgScreen.X; i <= endScreen.X; i++ )
				{
					for( int j = orgScreen.Y; j <= endScreen.Y; j++ )
					{
						Point pR = DtoP( i, j );
						Point pG = DtoP( i, j + 1 );
						// Stacks the three labels inside one pixel: G at a quarter and B at half
						// the distance to the next row. Example: a row at y 100 and the next at
						// 140 gives R at 100, G at 110 and B at 120.
						Point pB = new Point( pR.X, ( pR.Y * 2 + pG.Y * 2 ) / 4 );
						pG = new Point( pR.X, ( pR.Y * 3 + pG.Y * 1 ) / 4 );
						int val = dicomOn.PdRgb[ i + ( j ) * dicomOn.Columns ];
						int r = val >> 16;
						int g2 = ( val >> 8 ) & 0xff;
						int b = val & 0xff;
						g.DrawString( "R " + r.ToString(), fPos, bPos, pR );
						g.DrawString( "G " + g2.ToString(), fPos, bPos, pG );
						g.DrawString( "B " + b.ToString(), fPos, bPos, pB );
					}
				}
			}
		}

		//============================================================
		//	オプションの変更
		//============================================================

		public int PresentNo
		{
			get
			{
				return presentNo;
			}
		}

		public ImageFormState State
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}

		/// <summary>
		/// Moves the image centre by a screen delta; the caller redraws.
		/// </summary>
		private void originPlus( float x, float y )
		{
			origin.X += x;
			origin.Y += y;
		}

		/// <summary>
		/// When true, every draw recomputes rate and origin to fit the client area.
		/// </summary>
		public bool FittedToPictureBox
		{
			get
			{
				return fittedToPictureBox;
			}
			set
			{
				fittedToPictureBox = value;
			}
		}

		public Dicom[] GetDicoms()
		{
			return _dicoms;
		}

		/// <summary>
		/// Out-of-range indexes, including those from ChangeImage overshooting, return
		/// outOfRangeDicom instead of throwing.
		/// </summary>
		public Dicom GetDicom( int number )
		{
			if( number < 0 || number > _dicoms.Length - 1 )
			{
				return outOfRangeDicom;
			}
			return _dicoms[ number ];
		}

		public Dicom GetPresentDicom()
		{
			return GetDicom( presentNo );
		}

		/// <summary>
		/// Plain setters with no redraw; a WW of 0 restores use of the image's own values.
		/// </summary>
		public int WC
		{
			get { return wc; }
			set { wc = value; }
		}

		public int WW
		{
			get { return ww; }
			set { ww = value; }
		}

		public bool DoPixelMapping
		{
			get
			{
				return doPixelMapping;
			}
			set
			{
				doPixelMapping = value;
			}
		}

		//============================================================
		//	表示・描画系（基本動作）
		//============================================================

		public void ChangeImage( int i )
		{
			// Not clamped here; GetDicom covers a bad index, and Activated pulls presentNo back
			// into range.
			presentNo += i;
			draw( false );
		}

		/// <summary>
		/// Collects the first index of each run of equal SeriesID, plus the last index, then jumps
		/// to the nearest one after or before presentNo. Example: SeriesIDs 5,5,7,7,7 give 0,2,4;
		/// from 1 forward goes to 2, and from 3 backward goes to 2. Nothing is redrawn when no
		/// index qualifies.
		/// </summary>
		public void ChangeSeries( bool forward )
		{
			ArrayList seriesImageNos = new ArrayList();

			int lastSeriesID = int.MinValue;
			for( int i = 0; i < GetDicoms().Length; i++ )
			{
				if( GetDicom( i ).SeriesID != lastSeriesID )
				{
					seriesImageNos.Add( i );
					lastSeriesID = GetDicom( i ).SeriesID;
				}
			}
			// Lets a forward step from inside the last series reach the final image.
			seriesImageNos.Add( GetDicoms().Length - 1 );

			if( forward )
			{
				foreach( int i in seriesImageNos )
				{
					if( i > presentNo )
					{
						presentNo = i;
						draw( false );
						break;
					}
				}
			}
			else
			{
				seriesImageNos.Reverse();
				foreach( int i in seriesImageNos )
				{
					if( i < presentNo )
					{
						presentNo = i;
						draw( false );
						break;
					}
				}
			}
		}

		protected override bool ProcessDialogKey( Keys keyData )
		{
			// Arrow keys go to the parent and return true, so they do not move focus between
			// controls.
			if( ( keyData & Keys.KeyCode ) == Keys.Right || ( keyData & Keys.KeyCode ) == Keys.Left || ( keyData & Keys.KeyCode ) == Keys.Up || ( keyData & Keys.KeyCode ) == Keys.Down ) // ← ↑ → ↓
			{
				( (MainForm)MdiParent ).KeyPressed( keyData );
				return true;
			}
			else
			{
				return base.ProcessDialogKey( keyData );
			}
		}

		//----------------------------------------
		//	マウス操作
		//----------------------------------------

		private void ImageForm_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			Dicom dicomOn = GetDicom( presentNo );
			if( e.Button == MouseButtons.Left )
			{
				if( ( (MainForm)MdiParent ).LeftClickFunction == MainForm.LeftClickFunctions.MoveImage )
				{
					// 画像の移動
					this.originPlus( e.X - lastMousePosition.X, e.Y - lastMousePosition.Y );
					draw( true );
				}
				else if( ( (MainForm)MdiParent ).LeftClickFunction == MainForm.LeftClickFunctions.Measure )
				{
					// 計測中の線を描く
					draw( true );
					Graphics g = this.CreateGraphics();
					Pen pen = new Pen( this.getOpt().Clr( "計測情報" ) );
					g.DrawLine( pen, e.X, e.Y, initialMousePosition.X, initialMousePosition.Y );
					pen.Dispose();
					g.Dispose();
				}
			}
			else if( e.Button == MouseButtons.Right )
			{
				// WC/WW の変更
				if( WW == 0 )
				{
					// Starts from the image's own window the first time the user adjusts it.
					WC = dicomOn.WC;
					WW = dicomOn.WW;
				}
				// Dragging right widens the window and dragging up raises the centre. WW is kept
				// at 1 or more, so setWindowTable never divides by zero.
				WW += e.X - lastMousePosition.X;
				WC -= e.Y - lastMousePosition.Y;
				if( WC < -10000 )
				{
					WC = -10000;
				}
				else if( WC > 10000 )
				{
					WC = 10000;
				}
				if( WW < 1 )
				{
					WW = 1;
				}
				else if( WW > 10000 )
				{
					WW = 10000;
				}
				draw( false );
			}
			// Updated on every move, even with no button held, so each drag delta counts from the
			// last event.
			lastMousePosition.X = e.X;
			lastMousePosition.Y = e.Y;
		}

		private void ImageForm_MouseUp( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			Dicom dicomOn = GetDicom( presentNo );
			if( e.Button == MouseButtons.Left )
			{
				if( ( (MainForm)MdiParent ).LeftClickFunction == MainForm.LeftClickFunctions.Measure )
				{
					this.CreateGraphics().Dispose();
					PointF pEnd = PtoDf( new PointF( e.X, e.Y ) );
					PointF pStart = PtoDf( initialMousePosition );
					// A zero-length drag stores nothing. The pixel distance is converted with
					// PixelSpacing.X; example: 100 pixels at 0.5 gives "50.00mm".
					if( pEnd.X != pStart.X || pEnd.Y != pStart.Y )
					{
						// 距離を計測して登録
						double distance = Math.Sqrt( (double)( ( pEnd.X - pStart.X ) * ( pEnd.X - pStart.X ) + ( pEnd.Y - pStart.Y ) * ( pEnd.Y - pStart.Y ) ) ) * dicomOn.PixelSpacing.X;
						string text = string.Format( "{0:0.00mm}", distance );
						MathObject mo = new MathObject( 0, dicomOn.SeriesID, dicomOn.ImageID, pEnd, pStart, text );
						mathObjects.Add( mo );
						draw( false );
						return;
					}
				}
			}
			else if( e.Button == MouseButtons.Right )
			{
				// Only an actual drag sends the new window to MainForm.ChangeWindowCenterAndWidth.
				if( e.X != initialMousePosition.X || e.Y != initialMousePosition.Y )
				{
					( (MainForm)MdiParent ).ChangeWindowCenterAndWidth( WC, WW );
				}
			}
		}

		public void Draw()
		{
			draw( false );
		}

		//----------------------------------------
		//	画像の拡大・縮小
		//----------------------------------------

		public void Zoom( double r )
		{
			// The factor is applied, rate is clamped to [0.001, 1000], and the factor actually
			// used is recomputed. Scaling origin about the client centre keeps that point fixed.
			// Example: centre 250, origin.X 300, factor 2 gives 350.
			float rateOld = rate;
			rate *= (float)r;
			if( rate < 0.001 ) rate = 0.001f;
			if( rate > 1000 ) rate = 1000;
			r = rate / rateOld;
			double x = this.ClientSize.Width / 2d;
			double y = this.ClientSize.Height / 2d;
			origin.X = (float)( ( origin.X - x ) * r + x );
			origin.Y = (float)( ( origin.Y - y ) * r + y );
			FittedToPictureBox = false;
		}

		/// <summary>
		/// Sets 1:1 without moving origin or redrawing.
		/// </summary>
		public void ChangeRateTo1()
		{
			rate = 1;
			fittedToPictureBox = false;
		}

		//----------------------------------------
		//	描画の並び順の変更
		//----------------------------------------

		public void Sort( string criterion )
		{
			// Marks the current Dicom so that its new index can be found after the in-place sort
			// of the shared array.
			GetDicom( presentNo ).Mark = "present";

			DicomComparer comparer = new DicomComparer( criterion );
			Array.Sort( GetDicoms(), comparer );

			for( int i = 0; i < GetDicoms().Length; i++ )
			{
				if( "present" == (string)GetDicom( i ).Mark )
				{
					presentNo = i;
					GetDicom( i ).Mark = null;
				}
			}
		}

		public void Reverse()
		{
			// Same marking as in Sort, so presentNo follows the image through the reversal.
			GetDicom( presentNo ).Mark = "present";

			Array.Reverse( GetDicoms() );

			for( int i = 0; i < GetDicoms().Length; i++ )
			{
				if( "present" == (string)GetDicom( i ).Mark )
				{
					presentNo = i;
					GetDicom( i ).Mark = null;
				}
			}
		}

		//============================================================
		//	画面サイズ変更
		//============================================================

		private void ImageForm_SizeChanged( object sender, System.EventArgs e )
		{
			// Shifts origin by half the size change so the image keeps its place relative to the
			// centre. Example: width 500 to 600 gives +50.
			this.originPlus( ( this.ClientSize.Width - lastClientSize.Width ) / 2, ( this.ClientSize.Height - lastClientSize.Height ) / 2 );
			// bitmapOnForm は、reset して再表示させる
			bitmapOnForm = null;

			// Frees the DDB so drawByGdi32 rebuilds it at the new client size.
			releaseMyDdb();
			draw( false );
			lastClientSize = this.ClientSize;
		}

		private void ImageForm_Paint( object sender, System.Windows.Forms.PaintEventArgs e )
		{
			// Only the GDI32 modes redraw here; GDI+ output comes back through BackgroundImage.
			if( this.getOpt().DrawingMode == Option.MyDrawingMode.Gdi32WithClear || this.getOpt().DrawingMode == Option.MyDrawingMode.Gdi32WithoutClear )
			{
				draw( false );
			}
		}

		//------------------------------
		// 全画像を順に表示するデモ
		//------------------------------
		public void Demo()
		{
			this.Activate(); // アクティブにしないと表示しない

			presentNo = 0;
			// Draws each image in turn, and presentNo ends on the last index after the final
			// decrement.
			for( int i = 0; i < GetDicoms().Length; i++ )
			{
				this.draw( false );
				presentNo++;
			}
			presentNo--;
		}

		//------------------------------
		//	画像表示クリックで最大化・標準対応
		//------------------------------
		private void ImageForm_DoubleClick( object sender, System.EventArgs e )
		{
			// Any state other than Normal, including Minimized, goes back to Normal.
			if( this.WindowState == FormWindowState.Normal )
			{
				this.WindowState = FormWindowState.Maximized;
			}
			else
			{
				this.WindowState = FormWindowState.Normal;
			}
		}

		//------------------------------
		//	アクティブ化された時に Dicom ImageForm で表示している画像数が減っていれば対応する
		//------------------------------
		private void ImageForm_Activated( object sender, System.EventArgs e )
		{
			state = ImageFormState.Master;
			// Clamps presentNo, which ChangeImage may have pushed out of range or which the array
			// may no longer cover.
			if( presentNo < 0 )
			{
				presentNo = 0;
			}
			else if( presentNo > GetDicoms().Length - 1 )
			{
				presentNo = GetDicoms().Length - 1;
			}
			draw( false );
		}

		//------------------------------
		//	非アクティブ化
		//------------------------------
		private void ImageForm_Deactivate( object sender, System.EventArgs e )
		{
			// Switches to Neutral and redraws so the view reflects the inactive state.
			state = ImageFormState.Neutral;
			this.draw( false );
		}
	}
}
