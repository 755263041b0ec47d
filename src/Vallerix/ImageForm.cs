/*
 * Displays a sorted array of DICOM images in a window, turning each image's 16-bit samples
 * (through a window center/width lookup table) or its RGB data into a bitmap, then scaling and
 * placing it on the client area with a zoom rate and a center point. Mouse drags pan, draw
 * measurement lines or a selection rectangle, or adjust window center and width, and middle-drags
 * pan or zoom each form returned by VallerixMain.Instance.GetActiveImageForms. Arrow keys step
 * through images or series, and the wheel and some function keys are forwarded to
 * VallerixMain.Instance. Every redraw goes through draw, which refits when fitting is on,
 * composites into an off-screen bitmap, sets it as the background and also paints it directly.
 * Coordinate helpers map between client and image pixels with the same rate and origin, so stored
 * measurements follow pan and zoom.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VELLENEXDicom;

using System.Linq;

namespace Vallerix
{
    /// <summary>
    /// Keeps the dicom array, the shown index presentNo, the zoom rate and the origin, which is the
    /// client point where the image center is drawn; every drawing and coordinate method reads
    /// these four together.
    /// </summary>
    public class ImageForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// KeyPreview lets the form see keys before child controls, and AllowDrop enables the drag
        /// handlers. Manual start position places the form at its Location. SizeChanged and
        /// MouseWheel are not wired here; ImageForm_Load and myInitializer attach them.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImageForm));
            this.SuspendLayout();
            // 
            // ImageForm
            // 
            this.AllowDrop = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(500, 550);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(100, 100);
            this.Name = "ImageForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ImageForm";
            this.Activated += new System.EventHandler(this.ImageForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImageForm_FormClosing);
            this.Load += new System.EventHandler(this.ImageForm_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.ImageForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.ImageForm_DragEnter);
            this.DoubleClick += new System.EventHandler(this.ImageForm_DoubleClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ImageForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ImageForm_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ImageForm_MouseUp);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ImageForm_PreviewKeyDown);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed, and only when disposing is true; afterwards
            // the references to the dicom array and both bitmaps are cleared.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            _dicoms = null;
            isoBmp = null;
            bmpOnForm = null;
        }

        #region Properties

        /// <summary>
        /// Role of this form among the open image forms; within this class only myInitializer
        /// assigns it, setting Neutral.
        /// </summary>
        public enum States
        {
            Master,     //マスター
            ExMaster,   //もとマスター
            Slave,      //スレーブ
            Neutral     //ニュートラル
        }
        public States State { get; set; }

        /// <summary>
        /// Client size at the previous resize, used by ImageForm_SizeChanged to shift the origin by
        /// half the change.
        /// </summary>
        private Size lastClientSize = new Size();
        /// <summary>
        /// Off-screen composite of the whole client area; created when null and set to null on
        /// resize so the next draw builds it at the new client size.
        /// </summary>
        private Bitmap bmpOnForm;
        /// <summary>
        /// One bitmap pixel per image pixel, holding the windowed colors; getIsopixelBitmap
        /// recreates it when the image dimensions change.
        /// </summary>
        private Bitmap isoBmp;         //isopixelBitmap
        /// <summary>
        /// Index into _dicoms of the shown image. ChangeImage can move it outside the array;
        /// GetDicom then returns outOfRangeDicom, and ImageForm_Activated clamps it back.
        /// </summary>
        private int presentNo = 0;
        /// <summary>
        /// Client-area point, in client pixels, where the center of the image is drawn.
        /// </summary>
        private PointF origin;
        /// <summary>
        /// Client pixels per image pixel; e.g. a 512-column image at rate 0.5 spans 256 client
        /// pixels.
        /// </summary>
        private float rate;

        /// <summary>
        /// When true, draw recomputes rate and origin so the whole image fits and is centered; Zoom
        /// and ChangeRateTo1 turn it off.
        /// </summary>
        private bool fittedToPictureBox = true;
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
        /// <summary>
        /// Images of this form, sorted in place by Sort and reversed in place by Reverse; Duplicate
        /// gives the new form a copy of the array, so reordering one form does not reorder the
        /// other.
        /// </summary>
        private VELLENEXDicom.Dicom[] _dicoms;

        /// <summary>
        /// 65536 entries mapping a raw 16-bit sample plus 32768 to a packed gray color; allocated
        /// once and refilled only when setWindowTable runs.
        /// </summary>
        private int[] windowTable;
        /// <summary>
        /// Window center, width, intercept and photometric interpretation that windowTable was last
        /// built for; getIsopixelBitmap compares against these to skip rebuilding.
        /// </summary>
        private int lastWC;
        private int lastWW;
        private int lastRescaleIntercept;
        private string lastPhotometric;

        /// <summary>
        /// Client point where the current button went down; start of measurement lines and
        /// rectangles, and the test for a real drag on right-button release.
        /// </summary>
        private Point initMousePos;
        /// <summary>
        /// Position at the previous mouse event, so each MouseMove applies only the movement since
        /// then.
        /// </summary>
        private Point exMousePos;   //右ボタン短押しToWW/WC用
        /// <summary>
        /// Restored when the form is double-clicked while it fills the wide region.
        /// </summary>
        private Rectangle ExRegion; //ダブルクリックによるWide化前のサイズ保存用

        /// <summary>
        /// Window chosen by the user; WW of 0 means the current image's own WC and WW are used
        /// instead, both when drawing and when a right-drag starts.
        /// </summary>
        public int WC { get; set; }
        public int WW { get; set; }
        /// <summary>
        /// When true, drawByGdiPlus writes each pixel's value over the image once the zoom rate
        /// reaches 20.
        /// </summary>
        public bool DoPixelMapping { get; set; }

        /// <summary>
        /// Overlay objects in image coordinates: Type 0 objects are drawn as lines with their text,
        /// every other type as a rectangle; Type 1 is the selection rectangle used by Mpr.
        /// </summary>
        private List<MathObject> mathObjects = new List<MathObject>();

        #endregion

        /// <summary>
        /// InitializeComponent runs first so ClientSize already holds the designer size when
        /// myInitializer centers the origin on it.
        /// </summary>
        public ImageForm(VELLENEXDicom.Dicom[] dicomArray)
        {
            InitializeComponent();

            myInitializer(dicomArray);
        }

        /// <summary>
        /// _dicoms holds the caller's array itself, so Sort reorders that array in place. The
        /// origin starts at the client center, e.g. (250, 275) for the designer size of 500 by 550.
        /// </summary>
        void myInitializer(VELLENEXDicom.Dicom[] dicomArray)
        {
            _dicoms = dicomArray;
            Sort("Se>Im");
            this.presentNo = 0;
            State = States.Neutral;

            this.origin = new Point(ClientSize.Width / 2, ClientSize.Height / 2);
            SetCursor();
            this.fittedToPictureBox = true;
            this.MouseWheel += new MouseEventHandler(this.ImageForm_MouseWheel);
        }

        /// <summary>
        /// カーソルの形をLeftClickFunctionに応じて適切に設定する。
        /// </summary>
        public void SetCursor()
        {
            // Measure and Rectangle both use a cross cursor; any value not listed leaves the
            // cursor unchanged.
            switch (VallerixMain.Instance.LeftClickFunction)
            {
                case VallerixMain.LeftClickFunctions.Grab:
                    {
                        this.Cursor = Cursors.Default;
                        break;
                    }
                case VallerixMain.LeftClickFunctions.Measure:
                    {
                        this.Cursor = Cursors.Cross;
                        break;
                    }
                case VallerixMain.LeftClickFunctions.Rectangle:
                    {
                        this.Cursor = Cursors.Cross;
                        break;
                    }
            }
        }

        /// <summary>
        /// The initializer runs after the constructor, so these values replace the defaults
        /// myInitializer set. The constructor re-sorts the copied array, so presentNo is an index
        /// into that sorted order. The copy sits 100 pixels to the right.
        /// </summary>
        public ImageForm Duplicate()
        {
            VELLENEXDicom.Dicom[] dicoms = new VELLENEXDicom.Dicom[GetDicoms().Length];
            GetDicoms().CopyTo(dicoms, 0);
            return new ImageForm(dicoms)
            {
                presentNo = this.presentNo,
                Size = this.Size,
                Left = this.Left + 100,
                Height = this.Height,
                origin = this.origin,
                rate = this.rate,
                FittedToPictureBox = this.fittedToPictureBox,
                WC = this.WC,
                WW = this.WW
            };
        }

        /// <summary>
        /// Shared options object, read on every draw for colors, fonts, interpolation mode and tag
        /// settings.
        /// </summary>
        private Option getOpt()
        {
            return VallerixMain.Instance.Opt;
        }

        #region イベントハンドラ

        #region Load
        /// <summary>
        /// SizeChanged is attached only after lastClientSize is recorded, so size changes made
        /// before the form loads, such as Mpr setting ClientSize, do not shift the origin.
        /// </summary>
        private void ImageForm_Load(object sender, EventArgs e)
        {
            this.SizeChanged += new EventHandler(this.ImageForm_SizeChanged);
            lastClientSize = ClientSize;
            draw(false);
        }
        #endregion

        /// <summary>
        /// Both positions start at the press point; MouseMove then advances exMousePos while
        /// initMousePos stays fixed for the whole drag.
        /// </summary>
        private void ImageForm_MouseDown(object sender, MouseEventArgs e)
        {
            initMousePos = exMousePos = new Point(e.X, e.Y);
        }

        private void ImageForm_MouseMove(object sender, MouseEventArgs e)
        {
            // Zoom factor per middle-drag event is 1.005 raised to the upward movement; dragging
            // up 100 pixels gives 1.005^100, about 1.65 times.
            const double r = 1.005;
            const int wwRate = 1;  //ウィンドウ幅の変化比例係数　

            // Grab only moves the origin, so draw(true) reuses isoBmp without rewindowing.
            if (e.Button == MouseButtons.Left)
            {
                switch (VallerixMain.Instance.LeftClickFunction)
                {
                    case VallerixMain.LeftClickFunctions.Grab:
                        {
                            originPlus(e.X - exMousePos.X, e.Y - exMousePos.Y);
                            draw(true);
                            break;
                        }
                    // The line is painted directly on the screen over a fresh redraw and is not
                    // stored; ImageForm_MouseUp records it when the button is released.
                    case VallerixMain.LeftClickFunctions.Measure:
                        {
                            draw(true);
                            using (Graphics g = this.CreateGraphics())
                            using (Pen pen = new Pen(getOpt().Clr("計測情報")))
                                g.DrawLine(pen, e.X, e.Y, initMousePos.X, initMousePos.Y);
                            break;
                        }
                    case VallerixMain.LeftClickFunctions.Rectangle:
                        {
                            draw(true);
                            using (Graphics g = this.CreateGraphics())
                            using (Pen pen = new Pen(getOpt().Clr("計測情報")))
                                g.DrawRectangle(pen, initMousePos.X, initMousePos.Y, e.X - initMousePos.X, e.Y - initMousePos.Y);
                            break;
                        }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // With no user window yet, the drag starts from the image's own values instead of
                // from zero.
                if (WW == 0)
                {
                    VELLENEXDicom.Dicom d = GetDicom(presentNo);
                    WC = d.WC;
                    WW = d.WW;
                }
                // Rightward movement widens the window and upward movement raises the center;
                // Shift multiplies both by 10, e.g. 3 pixels right with Shift adds 30 to WW.
                // draw(false) rebuilds the bitmap because the window changed.
                int k = Control.ModifierKeys == Keys.Shift ? 10 : 1;
                WW += (e.X - exMousePos.X) * wwRate * k;
                WC -= (e.Y - exMousePos.Y) * k;
                borderCheckWWWC();
                draw(false);
            }
            else if (e.Button == MouseButtons.Middle)
            {
                // Control must be the only modifier held; zoom and pan are applied to each form
                // that GetActiveImageForms returns, including this one, so those views move
                // together.
                if (Control.ModifierKeys == Keys.Control)
                {
                    foreach (var imgForm in VallerixMain.Instance.GetActiveImageForms())
                    {
                        imgForm.Zoom(Math.Pow(r, exMousePos.Y - e.Y));
                        imgForm.draw(true);
                    }
                }
                else
                {
                    foreach (var imgForm in VallerixMain.Instance.GetActiveImageForms())
                    {
                        imgForm.originPlus(e.X - exMousePos.X, e.Y - exMousePos.Y);
                        imgForm.draw(true);
                    }
                }
            }
            // Updated on every move whatever the button, so the next delta is measured from here.
            exMousePos.X = e.X;
            exMousePos.Y = e.Y;
        }

        /// <summary>
        /// Clamps WC to -100000..100000 and WW to 1..100000; a WW of at least 1 keeps 256/ww in
        /// setWindowTable finite and keeps WW from falling back to the image's own window.
        /// </summary>
        private void borderCheckWWWC()
        {
            const int b = 100000;   //どんなに大きくても・小さくても100000

            if (WC < -b)
            {
                WC = -b;
            }
            else if (WC > b)
            {
                WC = b;
            }

            if (WW < 1)
            {
                WW = 1;
            }
            else if (WW > b)
            {
                WW = b;
            }
        }

        private void ImageForm_MouseUp(object sender, MouseEventArgs e)
        {
            Dicom dcm = GetDicom(presentNo);
            if (e.Button == MouseButtons.Left)
            {
                // Both ends are converted to image coordinates with fractional precision, so
                // stored objects stay on the same pixels when the view pans or zooms.
                PointF initPos = PtoDf(initMousePos);
                PointF finPos = PtoDf(new PointF(e.X, e.Y));
                switch (VallerixMain.Instance.LeftClickFunction)
                {
                    case VallerixMain.LeftClickFunctions.Grab:
                        {
                            break;
                        }
                    case VallerixMain.LeftClickFunctions.Measure:
                        {
                            // A click without movement adds nothing.
                            if (initPos.X != finPos.X || initPos.Y != finPos.Y)
                            {
                                double length = Math.Sqrt(
                                    (initPos.X - finPos.X) * (initPos.X - finPos.X) +
                                    (initPos.Y - finPos.Y) * (initPos.Y - finPos.Y));
                                // Length in image pixels times PixelSpacing.X, formatted with two
                                // decimals and an "mm" suffix; e.g. a 100-pixel line at spacing
                                // 0.5 reads 50.00mm.
                                double mm = length * dcm.PixelSpacing.X;
                                // The line carries this image's series and image IDs, so
                                // drawMathObject shows it only on this image.
                                mathObjects.Add(new MathObject(0, dcm.SeriesID, dcm.ImageID, initPos, finPos, string.Format("{0:0.00mm}", mm)));
                                draw(false);
                            }
                            break;
                        }
                    case VallerixMain.LeftClickFunctions.Rectangle:
                        {
                            if (initPos.X != finPos.X || initPos.Y != finPos.Y)
                            {
                                // Both corners are clamped into 0..Columns and 0..Rows so the
                                // rectangle lies on the image; e.g. a corner at x = -12 becomes 0.
                                if (initPos.X < 0) initPos.X = 0;
                                if (initPos.X > dcm.Columns) initPos.X = dcm.Columns;
                                if (initPos.Y < 0) initPos.Y = 0;
                                if (initPos.Y > dcm.Rows) initPos.Y = dcm.Rows;
                                if (finPos.X < 0) finPos.X = 0;
                                if (finPos.X > dcm.Columns) finPos.X = dcm.Columns;
                                if (finPos.Y < 0) finPos.Y = 0;
                                if (finPos.Y > dcm.Rows) finPos.Y = dcm.Rows;
                                // Existing Type 1 objects are removed before adding the new one;
                                // SeriesID -1 makes drawMathObject show it on every image.
                                mathObjects.RemoveAll(m => m.Type == 1);
                                mathObjects.Add(new MathObject(1, -1, 0, initPos, finPos, ""));
                                draw(false);
                            }
                            break;
                        }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                //右クリック押下からWW/WCを変更して、右クリック解放するまでが、1つのUndoに相当する
                if (e.X != initMousePos.X || e.Y != initMousePos.Y)
                {
                    // Reports the final WC and WW once per drag; a right click that did not move
                    // reports nothing.
                    VallerixMain.Instance.ChangeWindowCenterAndWidth(WC, WW);
                }
            }
        }

        /// <summary>
        /// Wheel input is handled entirely by VallerixMain.Instance.
        /// </summary>
        void ImageForm_MouseWheel(object sender, MouseEventArgs e)
        {
            VallerixMain.Instance.MouseWheelControled(e);
        }
        /// <summary>
        /// The range test uses only this form's image count and index; if the step fits, each
        /// active form steps by the same amount.
        /// </summary>
        public void RightKey(bool right)
        {
            int n = right ? 1 : -1;
            if (this.presentNo + n < 0 || this.presentNo + n > GetDicoms().Length - 1)
            {
                return;
            }
            foreach (var imgForm in VallerixMain.Instance.GetActiveImageForms())
            {
                imgForm.ChangeImage(n);
            }
        }
        /// <summary>
        /// Each form in VallerixMain.ImgForms moves to the next or previous series start by its own
        /// series layout.
        /// </summary>
        public void DownKey(bool down)
        {
            foreach (ImageForm imgForm in VallerixMain.ImgForms)   //どのウィンドウがMaster/ExMaster/Slave かに関わらず。
            {
                imgForm.ChangeSeries(down);
            }
        }

        private void ImageForm_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Keys key = e.KeyCode;
            if (key == Keys.Right || key == Keys.Left)
            {
                RightKey(key == Keys.Right);
            }
            if (key == Keys.Down || key == Keys.Up)
            {
                DownKey(key == Keys.Down);
            }
            // Without Control, F1 to F12 are forwarded as strings in SendKeys notation after
            // focusing the main window; with Control, only D and O are forwarded, as ^D and ^O,
            // after activating it.
            Dictionary<Keys, string> specialKeyDict = new Dictionary<Keys, string>() {
                {Keys.F1, "{F1}"},
                {Keys.F2, "{F2}"},
                {Keys.F3, "{F3}"},
                {Keys.F4, "{F4}"},
                {Keys.F5, "{F5}"},
                {Keys.F6, "{F6}"},
                {Keys.F7, "{F7}"},
                {Keys.F8, "{F8}"},
                {Keys.F9, "{F9}"},
                {Keys.F10, "{F10}"},
                {Keys.F11, "{F11}"},
                {Keys.F12, "{F12}"}
            };
            Dictionary<Keys, string> controledKeyDict = new Dictionary<Keys, string>()
            {
                {Keys.D, "^D"},
                {Keys.O, "^O"}
            };
            // TryGetValue leaves s null when the key is absent, so the null test means the key has
            // no mapping.
            if (!e.Control)
            {
                string s;
                specialKeyDict.TryGetValue(e.KeyCode, out s);
                if (s != null)
                {
                    VallerixMain.Instance.Focus();
                    VallerixMain.Instance.Sendkeys(s);
                }
            }
            if (e.Control)
            {
                string s;
                controledKeyDict.TryGetValue(e.KeyCode, out s);
                if (s != null)
                {
                    VallerixMain.Instance.Activate();
                    VallerixMain.Instance.Sendkeys(s);
                }
            }
        }

        /// <summary>
        /// Returned by GetDicom for any index outside _dicoms, so drawing and coordinate math still
        /// have an image to read.
        /// </summary>
        private Dicom outOfRangeDicom = VELLENEXDicom.Dicom.CreateOutOfRangeDicom();
        #endregion

        #region Methods

        #region 関数用セレクタ

        public VELLENEXDicom.Dicom[] GetDicoms()
        {
            return _dicoms;
        }

        /// <summary>
        /// E.g. GetDicom(-1) or GetDicom(Length) yields outOfRangeDicom rather than indexing the
        /// array.
        /// </summary>
        public VELLENEXDicom.Dicom GetDicom(int number)
        {
            if (number < 0 || number > _dicoms.Length - 1)
            {
                return outOfRangeDicom;
            }
            else
            {
                return _dicoms[number];
            }
        }

        public VELLENEXDicom.Dicom GetPresentDicom()
        {
            return GetDicom(presentNo);
        }

        #endregion

        #region 位置関連

        /// <summary>
        /// Shifts the image center in client pixels; used for panning and for keeping the image
        /// centered on resize.
        /// </summary>
        private void originPlus(float x, float y)
        {
            origin.X += x;
            origin.Y += y;
        }

        #endregion

        #region 座標相互変換

        /// <summary>
        /// Client to image coordinates, rounded to the nearest integer pixel through the int
        /// overload.
        /// </summary>
        public Point PtoD(Point p)
        {
            return this.PtoD(p.X, p.Y);
        }
        /// <summary>
        /// The image's left edge sits at origin minus half the scaled width; subtract that and
        /// divide by rate, then add 0.5 before truncating. E.g. origin x 250, 512 columns, rate
        /// 0.5: left edge 122, so client x 222 gives 200.5 and maps to 200.
        /// </summary>
        public Point PtoD(int x, int y)
        {
            return new Point((int)((x - (origin.X - (GetDicom(presentNo).Columns * rate) / 2)) / rate + 0.5),
                             (int)((y - (origin.Y - (GetDicom(presentNo).Rows * rate) / 2)) / rate + 0.5));
        }
        public Point DtoP(Point d)
        {
            return this.DtoP(d.X, d.Y);
        }
        /// <summary>
        /// Image to client, shifting back half a pixel before scaling; with the numbers above,
        /// image x 200 gives 199.5 * 0.5 + 122 = 221.75, which truncates to 221.
        /// </summary>
        public Point DtoP(int x, int y)
        {
            return new Point((int)((x - 0.5) * rate + (origin.X - (GetDicom(presentNo).Columns * rate) / 2)),
                             (int)((y - 0.5) * rate + (origin.Y - (GetDicom(presentNo).Rows * rate) / 2)));
        }
        /// <summary>
        /// Float form without the half-pixel shifts, the exact inverse of PtoDf, used to place
        /// stored overlay objects.
        /// </summary>
        public PointF DtoPf(PointF d)
        {
            return new PointF((float)(d.X * rate + (origin.X - (GetDicom(presentNo).Columns * rate) / 2)),
                             (float)(d.Y * rate + (origin.Y - (GetDicom(presentNo).Rows * rate) / 2)));
        }

        /// <summary>
        /// Float form of PtoD without rounding, used when storing measurement and rectangle points.
        /// </summary>
        public PointF PtoDf(PointF p)
        {
            return new PointF((float)((p.X - (origin.X - (double)(GetDicom(presentNo).Columns * rate) / 2)) / rate),
                             (float)((p.Y - (origin.Y - (double)(GetDicom(presentNo).Rows * rate) / 2)) / rate));
        }

        #endregion

        #region 描画
        /// <summary>
        /// omitToBitmap true skips rewindowing into isoBmp, for redraws where only the placement or
        /// overlays changed.
        /// </summary>
        void drawByGdiPlus(bool omitToBitmap)
        {
            Dicom presentDicom = GetDicom(presentNo);
            // Created on first use; getIsopixelBitmap replaces it when the current image has other
            // dimensions.
            if (isoBmp == null)
            {
                isoBmp = new Bitmap(presentDicom.Columns, presentDicom.Rows);
            }
            //WC,WWがcomboBox等から変更されているとき以外は、画像を切り替えない。
            int wc, ww;
            // A WW of 0 means no user window, so the image's own values are used.
            if (WW == 0)
            {
                wc = presentDicom.WC;
                ww = presentDicom.WW;
            }
            else
            {
                wc = WC;
                ww = WW;
            }
            if (!omitToBitmap)
            {
                getIsopixelBitmap(wc, ww);
            }
            if (bmpOnForm == null)
            {
                // Built at the current client size; ImageForm_SizeChanged drops it so it is
                // rebuilt after a resize.
                bmpOnForm = new Bitmap(ClientSize.Width, ClientSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            }
            Graphics g = Graphics.FromImage(bmpOnForm);
            Graphics g2 = CreateGraphics();
            //Graphicsオブジェクトの補間方法を決める
            g.InterpolationMode = getOpt().HowInterpolate;
            //Graphicsオブジェクトの背景の塗り潰し
            g.FillRectangle(Brushes.Black, 0, 0, bmpOnForm.Width, bmpOnForm.Height);
            // Both branches center the image on origin scaled by rate; e.g. a 512 by 512 image at
            // rate 0.5 is drawn 256 by 256 starting at origin minus 128.
            if (presentDicom.Columns == presentDicom.Rows)
            {
                float s = presentDicom.Columns * rate;
                g.DrawImage(isoBmp, origin.X - s / 2, origin.Y - s / 2, s, s);
            }
            else
            {
                float w = presentDicom.Columns * rate;
                float h = presentDicom.Rows * rate;
                g.DrawImage(isoBmp, origin.X - w / 2, origin.Y - h / 2, w, h);
            }
            // Pixel values go onto bmpOnForm before the tag text and overlay objects, which are
            // drawn on top.
            if (DoPixelMapping)
            {
                pixelMapping();
            }
            // Overlays tag text using the window actually used for this draw and the current rate.
            presentDicom.DispTag(getOpt().InitialTagState, g, bmpOnForm.Width, bmpOnForm.Height, getOpt().Fnt("付帯情報"), getOpt().Clr("付帯情報"), 0.9, getOpt().Kana, wc, ww, rate);
            drawMathObject(g);
            //BackgroundにBmpを登録
            BackgroundImage = bmpOnForm;
            g2.DrawImage(bmpOnForm, 0, 0);
            g.Dispose();
            g2.Dispose();
        }
        void draw(bool omitToBitmap)
        {
            Dicom presentDicom = GetDicom(presentNo);
            //フォームの表題部の更新
            Text = String.Format("{0} {1} [{2}/{3}]", presentDicom.StudyDate, presentDicom.Modality, presentNo + 1, GetDicoms().Length);

            // The fit rate is the smaller of the two size ratios; e.g. a 500 by 550 client and a
            // 512 by 512 image give min(0.977, 1.074) = 0.977.
            if (FittedToPictureBox)
            {
                rate = Math.Min((float)ClientSize.Width / (float)GetDicom(presentNo).Columns, (float)ClientSize.Height / (float)GetDicom(presentNo).Rows);
                origin = new Point(ClientSize.Width / 2, ClientSize.Height / 2);
            }

            //描画
            this.SetStyle(ControlStyles.Opaque, false);
            drawByGdiPlus(omitToBitmap);
        }

        void getIsopixelBitmap(int wc, int ww)
        {
            Dicom presentDicom = GetDicom(presentNo);
            // The table is rebuilt only when the window, intercept or photometric interpretation
            // differs from the last build, so images with the same settings reuse it.
            if (lastWC != wc || lastWW != ww || lastRescaleIntercept != presentDicom.RescaleIntercept || lastPhotometric != presentDicom.PhotometricInterpretation)
            {
                setWindowTable(wc, ww);
            }
            if (isoBmp.Width != presentDicom.Columns || isoBmp.Height != presentDicom.Rows)
            {
                isoBmp = new Bitmap(presentDicom.Columns, presentDicom.Rows);
            }
            Rectangle rect = new Rectangle(0, 0, presentDicom.Columns, presentDicom.Rows);
            // With 4 bytes per pixel the row stride is Columns * 4, so index i in the locked
            // buffer runs in the same row-major order as the image arrays.
            System.Drawing.Imaging.BitmapData dat = isoBmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            unsafe
            {
                // RGB data is copied as packed ints without windowing.
                if (presentDicom.PhotometricInterpretation.StartsWith("RGB"))
                {
                    int* ptr = (int*)(void*)dat.Scan0;
                    for (int i = 0; i < presentDicom.Columns * presentDicom.Rows; ++i)
                    {
                        ptr[i] = presentDicom.PdRgb[i];    //bit join order -> argb(correct)
                    }
                }
                else
                {
                    int* ptr = (int*)(void*)dat.Scan0;
                    for (int i = 0; i < presentDicom.Columns * presentDicom.Rows; ++i)
                    {
                        // Adding 32768 turns a signed 16-bit sample into a 0..65535 index; e.g. a
                        // sample of -1000 reads entry 31768.
                        ptr[i] = windowTable[presentDicom.PdShort[i] + 32768];
                    }
                }
            }
            isoBmp.UnlockBits(dat);
        }

        void setWindowTable(int wc, int ww)
        {
            Dicom presentDicom = GetDicom(presentNo);
            if (windowTable == null)
            {
                windowTable = new int[65536];
            }
            lastWC = wc;
            lastWW = ww;
            lastRescaleIntercept = presentDicom.RescaleIntercept;
            lastPhotometric = presentDicom.PhotometricInterpretation;

            // Bounds are in table-index space: the window is shifted by 32768 and by minus the
            // intercept so raw samples index directly. E.g. wc 40, ww 400, intercept -1024: dark =
            // 33632 and bright = 34032.
            int dark = wc - ww / 2 + 32768 - presentDicom.RescaleIntercept;
            int bright = wc + ww / 2 + 32768 - presentDicom.RescaleIntercept;
            // Gray step per index; across the ww entries of the window, the gray level rises from
            // 0 to just under 256.
            double d = 256d / ww;// wwの幅÷表現数
            // MONOCHROME1 is inverted: indices below the window are white, above it black, and the
            // ramp falls across the window.
            if (presentDicom.PhotometricInterpretation.StartsWith("MONOCHROME1"))
            {
                // Loop bounds are clamped to 0..65536, so a window reaching past either end of the
                // table still fills every entry.
                for (int i = 0; i < Math.Min(dark, 65536); ++i)
                {
                    // 255 in each of the low three bytes, which is white in Format32bppRgb.
                    windowTable[i] = 255 + (255 << 8) + (255 << 16);
                }
                for (int i = Math.Max(dark, 0); i < Math.Min(bright, 65536); ++i)
                {
                    // bright - 1 - i runs from ww - 1 down to 0, so brightness falls as the sample
                    // rises.
                    int x = (int)((bright - 1 - i) * d);
                    windowTable[i] = x + (x << 8) + (x << 16);
                }
                for (int i = Math.Max(bright, 0); i < 65536; ++i)
                {
                    windowTable[i] = 0;
                }
            }
            else
            {
                for (int i = 0; i < Math.Min(dark, 65536); ++i)
                {
                    windowTable[i] = 0;
                }
                for (int i = Math.Max(dark, 0); i < Math.Min(bright, 65536); ++i)
                {
                    // The same gray level goes into the blue, green and red bytes.
                    int x = (int)((i - dark) * d);
                    windowTable[i] = x + (x << 8) + (x << 16);
                }
                for (int i = Math.Max(bright, 0); i < 65536; ++i)
                {
                    windowTable[i] = 255 + (255 << 8) + (255 << 16);
                }
            }
        }

        #endregion

        private void drawMathObject(Graphics g)
        {
            if (mathObjects.Count == 0) return;
            PointF p1, p2;
            Color c;
            Dicom d;
            foreach (MathObject m in mathObjects)
            {
                d = GetDicom(presentNo);
                // An object shows when it matches both IDs of the current image or has a negative
                // SeriesID; && binds tighter than ||.
                if (m.ImageID == d.ImageID && m.SeriesID == d.SeriesID || m.SeriesID < 0)    //SeriesID < 0 is all series
                {
                    p1 = this.DtoPf(m.P1);
                    p2 = this.DtoPf(m.P2);
                    c = getOpt().Clr("計測情報");
                    // Text is drawn twice, a black copy offset by one pixel and then the colored
                    // copy, and is placed at the second point.
                    g.DrawString(m.Text, getOpt().Fnt("計測情報"), Brushes.Black, p2.X + 1, p2.Y + 1);
                    g.DrawString(m.Text, getOpt().Fnt("計測情報"), new SolidBrush(c), p2);
                    // Type 0 is a line between the points; any other type is a rectangle from P1
                    // toward P2.
                    switch (m.Type)
                    {
                        case 0:
                            {
                                g.DrawLine(new Pen(c), p1, p2);
                                break;
                            }
                        default:
                            {
                                g.DrawRectangle(new Pen(c), p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
                                break;
                            }
                    }
                }
            }
        }

        public void DeleteMathObjects(bool deleteObjectsOfAllImages = true)
        {
            if (deleteObjectsOfAllImages)
            {
                this.mathObjects.Clear();
            }
            else
            {
                // Stepping i back after RemoveAt keeps the next element from being skipped; only
                // objects matching both IDs of the current image are removed.
                for (int i = 0; i < mathObjects.Count; i++)
                {
                    MathObject m = mathObjects[i];
                    if (m.ImageID == GetDicom(presentNo).ImageID && m.SeriesID == GetDicom(presentNo).SeriesID)
                    {
                        this.mathObjects.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        private void pixelMapping()
        {
            // Below 20 client pixels per image pixel no values are written.
            if (rate < 20)
            {
                return;
            }
            Graphics g = Graphics.FromImage(bmpOnForm);
            SolidBrush b1 = new SolidBrush(getOpt().Clr("ピクセルマッピング（正数）"));
            SolidBrush b2 = new SolidBrush(getOpt().Clr("ピクセルマッピング（負数）"));
            Font f1 = getOpt().Fnt("ピクセルマッピング（正数）");
            Font f2 = getOpt().Fnt("ピクセルマッピング（負数）");
            // Visible image range from the two client corners, clamped to valid pixel indices.
            Point pointDMin = PtoD(0, 0);                                       //開始座標
            Point pointDMax = PtoD(ClientSize.Width, ClientSize.Height);        //終端座標
            Dicom presentDicom = GetDicom(presentNo);
            if (pointDMin.X < 0) pointDMin.X = 0;
            if (pointDMin.Y < 0) pointDMin.Y = 0;
            if (pointDMax.X > presentDicom.Columns - 1) pointDMax.X = presentDicom.Columns - 1;
            if (pointDMax.Y > presentDicom.Rows - 1) pointDMax.Y = presentDicom.Rows - 1;

            if (presentDicom.PhotometricInterpretation.StartsWith("MONOCHROME"))
            {
                for (int i = pointDMin.X; i <= pointDMax.X; i++)
                {
                    for (int j = pointDMin.Y; j <= pointDMax.Y; j++)
                    {
                        Point pnt = DtoP(i, j);
                        // The value shown is the raw sample plus RescaleIntercept; non-negative
                        // and negative values use separate color and font options.
                        int n = presentDicom.PdShort[i + j * presentDicom.Columns] + presentDicom.RescaleIntercept;
                        if (n >= 0)
                        {
                            g.DrawString(n.ToString(), f1, b1, pnt);
                        }
                        else
                        {
                            g.DrawString(n.ToString(), f2, b2, pnt);
                        }
                    }
                }
            }
            else if (presentDicom.PhotometricInterpretation.StartsWith("RGB"))
            {
                for (int i = pointDMin.X; i <= pointDMax.X; i++)
                {
                    for (int j = pointDMin.Y; j <= pointDMax.Y; j++)
                    {
                        Point pnt1 = DtoP(i, j);                    //一番上のピクセルは普通に
                        Point pnt2 = DtoP(i, j + 1);                //一つ下のピクセルの高さの1/4だけ下に
                        // The G and B labels sit a quarter and a half of a cell below R; e.g.
                        // cells 40 pixels tall starting at y 100 put the labels at 100, 110 and
                        // 120.
                        Point pnt3 = new Point(pnt1.X, (pnt1.Y * 3 + pnt2.Y) / 4);
                        Point pnt4 = new Point(pnt1.X, (pnt1.Y * 2 + pnt2.Y * 2) / 4);
                        int n = presentDicom.PdRgb[i + j * presentDicom.Columns];
                        // r takes every bit above the low 16, while the masks split out the two
                        // lower bytes.
                        int r = n >> 16, gr = (n >> 8) & 255, bl = n & 255;    //int32型なのでshort型に直す
                        g.DrawString("R " + r.ToString(), f1, b1, pnt1);
                        g.DrawString("G " + gr.ToString(), f1, b1, pnt3);
                        g.DrawString("B " + bl.ToString(), f1, b1, pnt4);
                    }
                }
            }
        }

        /// <summary>
        /// Applies no bounds check; RightKey tests the range before calling, and GetDicom covers an
        /// index outside the array.
        /// </summary>
        public void ChangeImage(int i)    //指定の番号枚分だけ画像の番号を変更し、再描画する。
        {
            presentNo += i;
            draw(false);
        }

        /// <summary>
        /// シリーズを変更する。
        /// </summary>
        /// <param name="forward"> シリーズの前進(true) / 後退(false) </param>
        public void ChangeSeries(bool forward)
        {
            // Collects the index where each run of equal SeriesID starts, then appends the last
            // index so a forward step can reach the final image. E.g. IDs 5,5,7,7,7 give 0, 2 and
            // 4.
            ArrayList sList = new ArrayList();
            int exId = int.MinValue;
            for (int i = 0; i < this.GetDicoms().Length; i++)
            {
                if (this.GetDicom(i).SeriesID != exId)
                {
                    sList.Add(i);
                    exId = this.GetDicom(i).SeriesID;
                }
            }
            sList.Add(this.GetDicoms().Length - 1);
            // Forward jumps to the first listed index after presentNo; backward walks the reversed
            // list to the nearest index before it. When none qualifies, nothing changes or
            // redraws.
            if (forward)
            {
                foreach (int i in sList)
                {
                    if (i > presentNo)
                    {
                        presentNo = i;
                        draw(false);
                        break;
                    }
                }
            }
            else
            {
                sList.Reverse();
                foreach (int i in sList)
                {
                    if (i < presentNo)
                    {
                        presentNo = i;
                        draw(false);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Full redraw including rewindowing, for callers outside the form.
        /// </summary>
        public void Draw()
        {
            draw(false);
        }

        public void Zoom(double r)
        {
            // The rate before scaling, used to find the factor actually applied once clamping has
            // run.
            float exRate = rate;
            rate *= (float)r;
            const float lowLimit = 0.001f, highLimit = 1000;
            if (rate < lowLimit)
            {
                rate = lowLimit;
            }
            else if (rate > highLimit)
            {
                rate = highLimit;
            }
            // E.g. rate 900 times 2 clamps to 1000, so the origin is scaled by 1000/900 rather
            // than by 2.
            r = rate / exRate;  //lowlimit等で変更した後に、もともとのレートと比較して実際に倍率は何倍になったか
            double middleX = (double)ClientSize.Width / 2;
            double middleY = (double)ClientSize.Height / 2;
            // Scaling the origin's distance from the client center keeps the image point under the
            // client center in place.
            origin.X = (float)((origin.X - middleX) * r + middleX);
            origin.Y = (float)((origin.Y - middleY) * r + middleY);
            // Turns fitting off so draw keeps the new rate instead of refitting.
            FittedToPictureBox = false;
        }

        public void ChangeRateTo1()
        {
            // One client pixel per image pixel with the origin kept, so the image rescales about
            // its own center; it does not redraw.
            rate = 1;
            fittedToPictureBox = false;
        }

        public void Sort(string criterion)
        {
            // Reorders the array in place while presentNo stays the same index, so the shown image
            // can change.
            System.Array.Sort<VELLENEXDicom.Dicom>(this.GetDicoms(), new DicomComparer(criterion));
        }

        public void Reverse()
        {
            Array.Reverse(GetDicoms());
            // The index is mirrored so the same image stays shown; e.g. presentNo 2 of 10 images
            // becomes 7.
            presentNo = GetDicoms().Length - 1 - presentNo;
        }

        private void ImageForm_SizeChanged(object sender, EventArgs e)
        {
            // The origin moves by half the size change, e.g. widening by 100 shifts it 50 to the
            // right, keeping a centered image centered.
            originPlus((ClientSize.Width - lastClientSize.Width) / 2, (ClientSize.Height - lastClientSize.Height) / 2);
            bmpOnForm = null;
            draw(false);
            lastClientSize = ClientSize;
        }

        /// <summary>
        /// Draws every image in order synchronously, then leaves presentNo on the last one.
        /// </summary>
        public void Demo()
        {
            presentNo = 0;
            for (int i = 0; i < GetDicoms().Length; i++)
            {
                draw(false);
                presentNo++;
            }
            presentNo--;
        }

        void ImageForm_DoubleClick(object sender, EventArgs e)
        {
            // The wide region spans the working-area width, starts at y equal to the main window's
            // height and is as tall as the working area less that height. Being exactly there
            // restores ExRegion; otherwise the current bounds are saved and the form expands.
            Rectangle sc = Screen.GetWorkingArea(this);
            int newHei = sc.Height - VallerixMain.Instance.Height;
            Rectangle wideRegion = new Rectangle(0, VallerixMain.Instance.Height, sc.Width, newHei);
            if (DesktopBounds == wideRegion)
            {
                this.DesktopBounds = ExRegion;    //名前空間Systemの中のRectangle構造体
            }
            else
            {
                ExRegion = DesktopBounds;
                DesktopBounds = wideRegion;
            }
        }

        void ImageForm_Activated(object sender, EventArgs e)
        {
            // Passes this form to VallerixMain.Instance.ChangeMaster, then clamps presentNo into
            // range before redrawing.
            VallerixMain.Instance.ChangeMaster(this);
            if (presentNo < 0) presentNo = 0;
            else if (presentNo > GetDicoms().Length - 1) presentNo = GetDicoms().Length - 1;
            draw(false);
        }

        public List<ImageForm> Mpr()
        {
            Dicom d = GetDicom(0);
            int x = 0, y = 0, w = d.Columns, h = d.Rows;
            // With no Type 1 object among the overlays, the region stays the whole of the first
            // image; with none at all, the user is asked to draw a rectangle and null is returned.
            if (mathObjects.Count > 0)
            {
                // Each Type 1 object overwrites the bounds, and MouseUp keeps at most one, so its
                // corners define the region in image pixels.
                foreach (MathObject m in this.mathObjects.Where(mo =>mo.Type == 1))
                {
                    x = (int)Math.Min(m.P1.X, m.P2.X);
                    y = (int)Math.Min(m.P1.Y, m.P2.Y);
                    w = (int)Math.Abs(m.P2.X - m.P1.X);
                    h = (int)Math.Abs(m.P2.Y - m.P1.Y);
                }
            }
            else
            {
                MessageBox.Show("MPRを行う範囲を矩形ツールで選択してください。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return null;
            }
            List<ImageForm> result = new List<ImageForm>();
            // The generator runs as a modal dialog; each coronal or sagittal array it produces
            // becomes a new form with the default size option and this form's border style and
            // window. The forms are returned but not shown.
            using (MprGenerator md = new MprGenerator(x, y, w, h, GetDicoms(), presentNo))
            {
                md.Owner = this;
                md.ShowDialog();
                if (md.CoronalDicoms != null)
                {
                    ImageForm cImgForm = new ImageForm(md.CoronalDicoms);
                    cImgForm.ClientSize = getOpt().DefaultImageFormSize;
                    cImgForm.FormBorderStyle = this.FormBorderStyle;
                    cImgForm.WC = this.WC;
                    cImgForm.WW = this.WW;
                    result.Add(cImgForm);
                }
                if (md.SagittalDicoms != null)
                {
                    ImageForm sImgForm = new ImageForm(md.SagittalDicoms);
                    sImgForm.ClientSize = getOpt().DefaultImageFormSize;
                    sImgForm.FormBorderStyle = this.FormBorderStyle;
                    sImgForm.WC = this.WC;
                    sImgForm.WW = this.WW;
                    result.Add(sImgForm);
                }
            }
            return result;
        }
        private void ImageForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is reported to VallerixMain.Instance so it can update its list of forms.
            VallerixMain.Instance.ImageFormClosing(this);
        }

        private void ImageForm_DragDrop(object sender, DragEventArgs e)
        {
            VallerixMain.Instance.DragDropped(e);
        }

        private void ImageForm_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag effect is accepted; the dropped data itself goes to
            // VallerixMain.Instance.DragDropped.
            e.Effect = DragDropEffects.All;
        }

        #endregion
    }
}
