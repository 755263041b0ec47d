/*
 * Declares the state of the ViewForm window: the Windows Forms controls that make up its menus,
 * status bar, side panels, tabs, buttons and dialogs, plus display data such as two bitmaps, a
 * public two-dimensional grid of Cell objects, a cell size, center points and a zoom value. Mouse
 * input state is held as a pressed-button status, a polygon-drawing flag, a starting mouse
 * position and a set of replaceable Action<MouseEventArgs> delegates. Two Windows Forms timers are
 * declared among the fields. Dispose releases the components container when disposing, then passes
 * control to the base Form's cleanup.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace VELLENEX
{
    /// <summary>
    /// 画像の表示に関連する部分の宣言などを以下に示す。
    /// </summary>
    public partial class ViewForm : Form
    {
        /// <summary>
        /// Both values are const ints, so they are fixed at compile time and copied into each place
        /// that uses them.
        /// </summary>
        private const int LEFT = 100, TOP = 60;  // 初期画面表示位置
        #region 変数・プロパティーの定義，初期化
        /// <summary>
        /// Container that Dispose releases only when disposing is true; it can be null, which is
        /// why Dispose checks it first.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private MenuStripEx menuStrip1;
        /// <summary>
        /// A ToolStripMenuItem raises Click when chosen and can hold its own DropDownItems, so
        /// these fields cover both top-level menus and their entries.
        /// </summary>
        private ToolStripMenuItem miFile;
        private ToolStripMenuItem toolStripMenuItemSaveAs;
        private ToolStripMenuItem miTransform;
        private ToolStripMenuItem miView;
        private ToolStripMenuItem toolStripMenuItemTrim;
        private ToolStripMenuItem toolStripMenuItemReslice;
        /// <summary>
        /// SaveFileDialog.ShowDialog returns DialogResult.OK when the user confirms, and only then
        /// is FileName meaningful.
        /// </summary>
        private SaveFileDialog saveFileDialog1;
        private ToolStripMenuItem toolStripMenuItemSaveAsDrView;
        private ToolStripMenuItem toolStripMenuItemReverseZ;
        private ToolStripMenuItem toolStripMenuItemBonConv;
        private ToolStripMenuItem miRefresh;
        private ToolStripMenuItem miInterpolation;
        private ToolStripMenuItem miTrim2;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem miPunchOut;
        /// <summary>
        /// FontDialog.Font holds the chosen font only after ShowDialog returns DialogResult.OK.
        /// </summary>
        private FontDialog fontDialog;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem miMedian;
        private ToolStripMenuItem miOthers;
        private ToolStripMenuItem miTitleFormat;
        private ToolStripMenuItem miTrimZ;
        private ToolStripMenuItem miStatusBar;
        /// <summary>
        /// System.Drawing.Bitmap wraps a GDI+ image and implements IDisposable.
        /// </summary>
        private System.Drawing.Bitmap IsoBmp;
        private System.Drawing.Bitmap FullBmp;
        /// <summary>
        /// Status strip whose ToolStripStatusLabel fields (lbStatus, lblFirstSlice, lblZoom,
        /// toolStripStatusLabel1) show text through their Text property.
        /// </summary>
        private StatusStrip statusBar;
        private ToolStripStatusLabel lbStatus;
        private ToolStripMenuItem miSaveAsEcat7old;
        private ToolStripMenuItem miReslice1mm;
        private ToolStripMenuItem miSaveAsAnalyze;
        private ToolStripMenuItem miNormalize;
        private ToolStripMenuItem miCopyRoiValue;
        private ToolStripMenuItem btTrimZlower;
        private ToolStripMenuItem miShiftRotate;
        private ToolStripMenuItem miMedianXY;
        private ToolStripMenuItem miTrimF;
        private ToolStripMenuItem miResliceZ;
        private ToolStripMenuItem miClut;
        private ToolStripMenuItem miEdit;
        private ToolStripMenuItem miUndo;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem miNumOfTiles;
        private ToolStripStatusLabel lblFirstSlice;
        private ToolStripStatusLabel lblZoom;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem miPositionOfRoiInfo;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem miTextColor;
        private ToolStripMenuItem miLineColor;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem miFontOfScale;
        private ToolStripMenuItem miFontOfTitle;
        private ToolStripMenuItem miFontOfTable;
        private ToolStripMenuItem miFontOfRoi;
        private ToolStripSeparator toolStripSeparator11;
        /// <summary>
        /// A ContextMenuStrip appears only when assigned to a control's ContextMenuStrip property
        /// or shown explicitly.
        /// </summary>
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem miEditRoi;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem miMax;
        private ToolStripMenuItem miMin;
        private ToolStripMenuItem miGrid;
        private ToolStripMenuItem miFontOfSerialNumber;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripMenuItem miFontClassical;
        private ToolStripMenuItem miFontCool;
        private ToolStripMenuItem miScreen2_3;
        private ToolStripSeparator toolStripSeparator15;
        /// <summary>
        /// Size is a value type, so this starts as width 0 and height 0 until assigned.
        /// </summary>
        private Size cellSize;
        private ToolStripMenuItem miProperty;
        private ToolStripMenuItem toolStripMenuItem8;
        private ToolStripMenuItem miMacroAxial;
        private ToolStripMenuItem miRedo;
        private ToolStripSeparator toolStripSeparator21;
        private ToolStripMenuItem toolStripMenuItem10;
        private Panel scrollControlPanel;
        /// <summary>
        /// PointF is a value type; center and centerTemp both start at (0, 0), and assigning one to
        /// the other copies the coordinates rather than sharing them.
        /// </summary>
        private PointF center;
        private PointF centerTemp;
        private ToolStripMenuItem miAnimationFrame;
        /// <summary>
        /// With System.Windows.Forms imported and no other Timer namespace, this is the Windows
        /// Forms timer, whose Tick runs on the UI thread and which fires only while Enabled is
        /// true.
        /// </summary>
        private Timer timerAnimationFrame;
        /// <summary>
        /// No access modifier, so the field is private; as an int it starts at 0.
        /// </summary>
        int CurrentVolumeNumber;
        /// <summary>
        /// Public, so code outside the form can read or replace the grid; it is null until
        /// assigned, and its two dimensions are read with GetLength(0) and GetLength(1).
        /// </summary>
        public Cell[,] Cells;
        private ToolStripMenuItem miMacroCoronal;
        private ToolStripMenuItem miSagittal;
        private ToolStripMenuItem toolStripMenuItem9;
        private ToolStripSeparator toolStripSeparator22;
        private ToolStripMenuItem toolStripMenuItem11;
        private ToolStripMenuItem miMarcoAxialB64;
        private ToolStripMenuItem miMarcoCoronalB64;
        private ToolStripMenuItem miMarcoSagittalB64;
        private ToolStripMenuItem miAdaptiveRegionGrowingOld;
        private ToolStripMenuItem miPasteRoi;
        private ToolStripMenuItem miAdaptiveRGInputOld;
        private ToolStripMenuItem miGaussian;
        private ToolStripPanel BottomToolStripPanel;
        private ToolStripPanel TopToolStripPanel;
        private ToolStripPanel RightToolStripPanel;
        private ToolStripPanel LeftToolStripPanel;
        private ToolStripContentPanel ContentPanel;
        private Panel panelMother;
        private Panel panelMain;
        private GroupBox groupBox4;
        private Button btApply;
        private CheckBox cbEnabledShiftRotation;
        private Label label5;
        private Label label4;
        /// <summary>
        /// NumericUpDown.Value is a decimal clamped to the control's Minimum and Maximum, so
        /// reading it as a number needs a conversion.
        /// </summary>
        private NumericUpDown numRotateZ;
        private NumericUpDown numRotateY;
        private NumericUpDown numShiftZ;
        private NumericUpDown numRotateX;
        private NumericUpDown numShiftY;
        private NumericUpDown numShiftX;
        private GroupBox groupBox3;
        private GroupBox groupBox2;
        private TextBox tbCvrThreshold;
        private Button btCvr;
        private TextBox tbDiamoxCbf;
        private Label label3;
        private Label label2;
        private ToolStripMenuItem miGaussian3D;
        private ToolStripSeparator toolStripSeparator24;
        private ToolStripMenuItem miReverseX;
        private ToolStripMenuItem miReverseY;
        private ToolStripMenuItem miSaveAsNeurostat;
        private ToolStripMenuItem miTest10timesDisplay;
        private ToolStripMenuItem miMask;
        private ToolStripMenuItem miSaveMask;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem miOpenMask;
        /// <summary>
        /// OpenFileDialog.FileName is meaningful only after ShowDialog returns DialogResult.OK.
        /// </summary>
        private OpenFileDialog openFileDialog1;
        private ToolStripMenuItem miMaxBg05;
        private ToolStripMenuItem miSetRoiAtGravityCenter;
        private ToolStripMenuItem miMeanAllRoi;
        private ToolStripMenuItem miHistogram;
        private ToolStripMenuItem miProjection;
        private ToolStripMenuItem miZoom;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem miVoxelList;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripMenuItem miOpenTalairach;
        private ToolStripMenuItem miRotationDegradationTest;
        private ToolStripMenuItem miDivisionOfColorScale;
        private ToolStripMenuItem toolStripMenuItem6;
        private ToolStripSeparator toolStripSeparator23;
        private ToolStripMenuItem miSaveAPicture;
        private ToolStripMenuItem miGaussian3Dfft;
        /// <summary>
        /// A TabControl shows one TabPage at a time; SelectedIndex is -1 only when it has no pages.
        /// </summary>
        private TabControl tabControl2;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private TabPage tabPage2;
        private TabPage tabPage6;
        private Panel panelLeftSide;
        private Panel panelOtherTabs;
        private Panel panelCommonTab;
        private TabControl tabControl3;
        private TabPage tabPage5;
        private Button btScreenCapture;
        private Panel panelACSD;
        private RadioButton btSag;
        private RadioButton btCor;
        private RadioButton btAxi;
        private Panel panel1;
        /// <summary>
        /// Declared as a RadioButton despite its prefix; it is checked through Checked, not Click
        /// alone.
        /// </summary>
        private RadioButton miSeed;
        private RadioButton btLine;
        private RadioButton btPolygonMode;
        private RadioButton btBoxMode;
        private RadioButton btSelectingMode;
        private Button btRoiExtension;
        private ComboBox chbDrawLN;
        private ComboBox cbRoiSize;
        private ComboBox cbRoiShape;
        private ComboBox cbRoiAppearance;
        private Button button1;
        private ComboBox cbFrames;
        private Label label1;
        private Button btTac;
        private GroupBox groupBox1;
        private Button btRGapply2;
        private Button miSearch2;
        private Button btDelRoi;
        private GroupBox groupBox5;
        private Button btRoiLesion;
        private Button btLnRatioCopy;
        private Button btRoiNormal;
        private Button btCopyAllRoi;
        private Button btRoiEdit;
        private Button btRoiClear;
        private Button btEsc;
        private Button btPasteRoi;
        private Button btStatistics;
        private ToolStripMenuItem miResliceAlongPresentSlice;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem miToolbox;
        private ToolStripMenuItem miShowMenu;
        private Button btOptimizeN;
        private ToolStripMenuItem miReverselyDisplay;
        private Button btCalc;
        private Button button3;
        private Button button2;
        private Button btApplyFilterInFourierSpace;
        private Button btUpdateFilterList;
        private ListBox lbFilter;
        private Button btCalcReverseFilter;
        private Button btEditFilter;
        private Button btApplyFilterInRealSpace;
        private ToolStripMenuItem miTrimZSymmetric;
        private ToolStripMenuItem miResizeTo2n;
        private Button btMedian;
        private ToolStripMenuItem miHistogramRoi;
        private GroupBox groupBox6;
        private Button btTbgdApply;
        private Button btTbgdBacth;
        private ToolStripMenuItem miHann2Dfft;
        /// <summary>
        /// btDyn and btMul are CheckBoxes, so their state is read through Checked rather than by
        /// handling a single click.
        /// </summary>
        private CheckBox btDyn;
        private TabPage tabPage1;
        private Button button7;
        private Button button6;
        private CheckBox btMul;
        private Button btCoreg;
        private Button btScattergram;
        private ToolStripMenuItem miCellArrangement;
        private ToolStripMenuItem miPreset;
        private ListBox lbVolumes;
        private ToolStripMenuItem miSaveAsEcat7;
        private ToolStripMenuItem miAnimationScale;
        /// <summary>
        /// Same Windows Forms Timer type as timerAnimationFrame, with its own Interval and Enabled
        /// state.
        /// </summary>
        private Timer timerAnimationScale;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem miPolygon;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripMenuItem miNewDisplayMode;
        private Panel panel2;
        private Label label7;
        private RadioButton btNormalRoi;
        private Label label6;
        private ToolStripMenuItem toolStripMenuItem7;
        private Button btRed;
        #region Mouse event
        /// <summary>
        /// Private by default and null until assigned, so any use needs an instance created first.
        /// </summary>
        BrushRoi BrRoi;
        /// <summary>
        /// Starts as MouseButtons.None, meaning no button is recorded as pressed.
        /// </summary>
        MouseButtons MouseButtonStatus = MouseButtons.None;
        /// <summary>
        /// Starts false, so no polygon is in progress when the form opens.
        /// </summary>
        bool IsDrawingPolygon = false;
        /// <summary>
        /// Point is a value type and starts at (0, 0) until a press stores a position.
        /// </summary>
        private Point InitialMousePosition;

        /// <summary>
        /// The three colors start as default(Color), which equals Color.Empty, whose ToArgb is 0.
        /// </summary>
        Color LineColor;
        Color TextColor;
        Color BgColor;
		
        /// <summary>
        /// Each delegate is null until assigned, and invoking a null delegate directly throws
        /// NullReferenceException, so it must be set first or called with ?.Invoke.
        /// </summary>
        Action<MouseEventArgs> PbMainMouseMoveAction;
        /// <summary>
        /// Holding handlers as delegates lets the action for one mouse phase be swapped by
        /// assigning a different method, without changing event subscriptions.
        /// </summary>
        Action<MouseEventArgs> PbMainMouseLeftDownAction;
        Action<MouseEventArgs> PbMainMouseLeftMoveAction;
        Action<MouseEventArgs> PbMainMouseLeftUpAction;
        /// <summary>
        /// The right-button delegates are kept apart from the left-button ones, so each button can
        /// have its own down, move and up handling.
        /// </summary>
        Action<MouseEventArgs> PbMainMouseRightDownAction;
        Action<MouseEventArgs> PbMainMouseRightMoveAction;
        Action<MouseEventArgs> PbMainMouseRightUpAction;
        /// <summary>
        /// Click and double click have separate delegates, so a double click can run handling
        /// different from a single click.
        /// </summary>
        Action<MouseEventArgs> PbMainMouseClickAction;
        Action<MouseEventArgs> PbMainMouseDoubleClickAction;

        #endregion Mouse event

        /// <summary>
        /// A float field that starts at 0.0f until assigned.
        /// </summary>
        float zoomTemp;

        #endregion 変数・プロパティーの定義，初期化

        /// <summary>
        /// リソースの解放
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose call; components.Dispose then disposes
            // every component added to that container.
            if (disposing && (components != null)) { components.Dispose(); }
            // Base Form cleanup disposes the child controls in its Controls collection and
            // releases the window handle, so it runs after the form's own resources are released.
            base.Dispose(disposing);
        }
    }
}
