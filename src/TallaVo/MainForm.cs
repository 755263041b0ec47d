/*
 * Main MDI window of a DICOM image viewer. Paths from the open dialogs, a typed folder name,
 * drag-and-drop or the recent list go to `DicomReader`, which groups the files into studies. Each
 * study is shown in its own `ImageForm` child. Most menu and toolbar commands act on the "active"
 * image forms: every `ImageForm` while the select-all toggle is pushed, otherwise only the focused
 * one. The handlers share the `Opt` settings object, the left-click mode and the toggle states of
 * the toolbar buttons. The constructor must run `InitializeComponent` before `myConstructor`,
 * because the setup code touches the designer-created controls.
 */
namespace TallaVo
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Threading;
	using System.IO;
	using System.Reflection;
	using VELLENEXDicom;
	using Vallerix;

	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemFitImageSizeToPictureBox;
		private System.Windows.Forms.MenuItem menuItemPixel1x;
		private System.Windows.Forms.MenuItem menuItemTools;
		private System.Windows.Forms.MenuItem menuItemOption;
		private System.Windows.Forms.MenuItem menuItemPixelMapping;
		private System.Windows.Forms.MenuItem menuItemOthers;
		private System.Windows.Forms.MenuItem menuItemVersionInformation;
		private System.Windows.Forms.MenuItem menuItemShowShortCutKeys;
		private System.Windows.Forms.MenuItem menuItemCloseOneForm;
		private System.Windows.Forms.MenuItem menuItemCloseAllForms;
		private System.Windows.Forms.MenuItem menuItemQuit;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton toolBarButtonLarge;
		private System.Windows.Forms.ToolBarButton toolBarButtonSmall;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBarButton toolBarButtonLung;
		private System.Windows.Forms.MenuItem menuItemRecent1;
		private System.Windows.Forms.MenuItem menuItemRecent2;
		private System.Windows.Forms.MenuItem menuItemRecent3;
		private System.Windows.Forms.MenuItem menuItemRecent6;
		private System.Windows.Forms.MenuItem menuItemRecent4;
		private System.Windows.Forms.MenuItem menuItemRecent5;
		private System.Windows.Forms.MenuItem menuItemRecent7;
		private System.Windows.Forms.MenuItem menuItemRecent8;
		private System.Windows.Forms.MenuItem menuItemRecent9;
		private System.Windows.Forms.MenuItem menuItemRecent10;
		private System.Windows.Forms.MenuItem menuItemClearRecents;
		private System.Windows.Forms.MenuItem menuItemZoomUp;
		private System.Windows.Forms.MenuItem menuItemZoomDown;
		private System.Windows.Forms.MenuItem menuItemLungWindow;
		private System.Windows.Forms.MenuItem menuItemAbdominalWindow;
		private System.Windows.Forms.MenuItem menuItemFatWindow;
		private System.Windows.Forms.MenuItem menuItemBoneWindow;
		private System.Windows.Forms.ToolBarButton toolBarButtonShowInputForm;
		private System.Windows.Forms.ToolBarButton toolBarButtonFat;
		private System.Windows.Forms.ToolBarButton toolBarButtonOriginalWindow;
		private System.Windows.Forms.ToolBarButton toolBarButtonBone;
		private System.Windows.Forms.ToolBarButton toolBarButtonAbdomen;
		private System.Windows.Forms.ToolBarButton toolBarButtonBrain;
		private System.Windows.Forms.MenuItem menuItemBrainWindow;
		private System.Windows.Forms.ToolBarButton toolBarButtonSelectAll;
		private System.Windows.Forms.ToolBarButton toolBarButtonOrderForms;
		private System.Windows.Forms.ToolBarButton toolBarButtonDuplicate;
		private System.Windows.Forms.ToolBarButton toolBarButtonFit;
		private System.Windows.Forms.MenuItem menuItemShowInputForm;
		private System.Windows.Forms.ToolBarButton toolBarButtonFormBorderStyle;
		private System.Windows.Forms.MenuItem menuItemOriginalWindow;
		private System.Windows.Forms.MenuItem menuItemDuplicate;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.MenuItem menuItemUseGdiPlus;
		private System.Windows.Forms.MenuItem menuItemDemo;
		private System.Windows.Forms.ToolBarButton toolBarButtonMoveImage;
		private System.Windows.Forms.ToolBarButton toolBarButtonMeasure;
		private System.Windows.Forms.MenuItem menuItemUseGdi32WithClear;
		private System.Windows.Forms.MenuItem menuItemUseGdi32WithoutClear;
		private System.Windows.Forms.MenuItem menuItemViewMode;
		private System.Windows.Forms.MenuItem menuItemTone;
		private System.Windows.Forms.MenuItem menuItemSize;
		private System.Windows.Forms.MenuItem menuItemOrder;
		private System.Windows.Forms.MenuItem menuItem1x1;
		private System.Windows.Forms.MenuItem menuItem2x1;
		private System.Windows.Forms.MenuItem menuItem2x2;
		private System.Windows.Forms.MenuItem menuItem3x2;
		private System.Windows.Forms.MenuItem menuItem3x3;
		private System.Windows.Forms.MenuItem menuItem4x3;
		private System.Windows.Forms.MenuItem menuItem4x4;
		private System.Windows.Forms.MenuItem menuItem5x4;
		private System.Windows.Forms.MenuItem menuItem5x5;
		private System.Windows.Forms.MenuItem menuItem6x5;
		private System.Windows.Forms.MenuItem menuItemSortByIm;
		private System.Windows.Forms.MenuItem menuItemSortBySL;
		private System.Windows.Forms.MenuItem menuItemReverse;
		private System.Windows.Forms.MenuItem menuItemNegative;
		private System.Windows.Forms.MenuItem menuItemLeftClickFunction;
		private System.Windows.Forms.MenuItem menuItemMoveImage;
		private System.Windows.Forms.MenuItem menuItemMeasure;
		private System.Windows.Forms.MenuItem menuItemOrderForms;
		private System.Windows.Forms.ToolBarButton toolBarButtonDeleteMeasure;
		private System.Windows.Forms.MenuItem menuItemTagList;
		private System.Windows.Forms.MenuItem menuItemSort;
		private System.Windows.Forms.MenuItem menuItemOpenReadme;
		private System.Windows.Forms.MenuItem menuItemSep2;
		private System.Windows.Forms.MenuItem menuItemSep3;
		private System.Windows.Forms.MenuItem menuItemStop;
		private System.Windows.Forms.MenuItem menuItemOpenFolder;
		private System.Windows.Forms.MenuItem menuItemOpenFile;
		private System.Windows.Forms.MenuItem menuItemSep1;
		private System.Windows.Forms.MenuItem menuItemSortByEchoNumber;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarPanelFreeMemory;
		private System.Windows.Forms.StatusBarPanel statusBarPanelDrawingMode;
		private System.Windows.Forms.Timer timerMonitorFreeMemory;
		private System.Windows.Forms.MenuItem menuItemSortBySLSe;
		private System.Windows.Forms.MenuItem menuItemMakeVolume;
		private System.Windows.Forms.MenuItem menuItemDefaultImageFormSize;
		/// <summary>
		/// Settings shared by the whole window: drawing mode, window presets, default child size,
		/// toolbar layout and the search folder. It is public so other forms can read and change
		/// the same instance.
		/// </summary>
		public Option Opt;
		private System.Windows.Forms.MenuItem menuItemSelect;
		private System.Windows.Forms.MenuItem menuItemSelectAll;
		private System.Windows.Forms.MenuItem menuItemReleaseSelect;
		private System.Windows.Forms.ToolBarButton toolBarButtonInformation;
		private System.Windows.Forms.MenuItem menuItemProperty;
		/// <summary>
		/// Current meaning of a left click on an image. It is set only by the move-image and
		/// measure handlers below.
		/// </summary>
		private LeftClickFunctions leftClickFunction;
		/// <summary>
		/// Win32 high-resolution counter, used with `QueryPerformanceFrequency` to time the demo
		/// run.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		private static extern short QueryPerformanceCounter(ref long x);
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		private static extern short QueryPerformanceFrequency(ref long x);

		/// <summary>
		/// Windows Forms dialogs and OLE drag-and-drop need a single-threaded apartment on the UI
		/// thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}

		/// <summary>
		/// Read-only view of the current left-click mode.
		/// </summary>
		public LeftClickFunctions LeftClickFunction
		{
			get
			{
				return leftClickFunction;
			}
		}

		/// <summary>
		/// `myConstructor` reads and writes menu items, toolbar buttons and the status bar, so it
		/// must run after `InitializeComponent` has created them.
		/// </summary>
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			myConstructor();
		}

		/// <summary>
		/// Loads saved settings and applies them to the controls before the window is first shown.
		/// Only a missing settings file falls back to defaults; any other load failure propagates
		/// out of the constructor.
		/// </summary>
		private void myConstructor()
		{
			try
			{
				Opt = Option.Load();
			}
			catch (FileNotFoundException)
			{
				Opt = new Option();
			}

			if (Opt.ToolBarTextExist)
			{
				// Each button's Tag holds its short label. Copying it into Text shows a caption
				// under the icon, and `setToolBarButton` also matches buttons by this Tag.
				foreach (ToolBarButton b in toolBar1.Buttons)
				{
					b.Text = b.Tag.ToString();
				}
			}
			setToolBarButton();
			// Checks the matching view-mode item and sets the status-bar text. The redraw inside
			// finds no image forms yet.
			changeDrawingMode(Opt.DrawingMode);
			// Default grid is 2x1. `menuItemOrderForms_Click` re-clicks whichever grid item is
			// checked, so with no item checked "arrange" would do nothing.
			this.menuItem2x1.Checked = true;
			// Raises the Click handler, so the mode field, toolbar toggles and menu checks all
			// start in move-image mode.
			this.menuItemMoveImage.PerformClick();
			this.loadRecentFiles();
		}

		/// <summary>
		/// Restores the saved position, size and window state. `StartPosition` is Manual in the
		/// designer, so the assigned Location is honoured.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			this.Location = Opt.MainFormRect.Location;
			this.Size = Opt.MainFormRect.Size;
			this.WindowState = Opt.MainFormWindowState;

			// On the first start only, a notice is shown and the readme is opened through the same
			// menu handler the user would click. The flag is then cleared on the in-memory `Opt`.
			if (Opt.FirstTime)
			{
				MessageBox.Show("初回起動です。\r\n必ず読んで頂きたい事項がありますので、readme.txtを開きます。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Information);
				menuItemOpenReadme.PerformClick();
				Opt.FirstTime = false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemOpenFile = new System.Windows.Forms.MenuItem();
			this.menuItemOpenFolder = new System.Windows.Forms.MenuItem();
			this.menuItemShowInputForm = new System.Windows.Forms.MenuItem();
			this.menuItemSep2 = new System.Windows.Forms.MenuItem();
			this.menuItemProperty = new System.Windows.Forms.MenuItem();
			this.menuItemDuplicate = new System.Windows.Forms.MenuItem();
			this.menuItemCloseOneForm = new System.Windows.Forms.MenuItem();
			this.menuItemCloseAllForms = new System.Windows.Forms.MenuItem();
			this.menuItemQuit = new System.Windows.Forms.MenuItem();
			this.menuItemSep1 = new System.Windows.Forms.MenuItem();
			this.menuItemRecent1 = new System.Windows.Forms.MenuItem();
			this.menuItemRecent2 = new System.Windows.Forms.MenuItem();
			this.menuItemRecent3 = new System.Windows.Forms.MenuItem();
			this.menuItemRecent4 = new System.Windows.Forms.MenuItem();
			this.menuItemRecent5 = new System.Windows.Forms.MenuItem();
			this.menuItemRecent6 = new System.Windows.Forms.MenuItem();
			this.menuItemRecent7 = new System.Windows.Forms.MenuItem();
			this.menuItemRecent8 = new System.Windows.Forms.MenuItem();
			this.menuItemRecent9 = new System.Windows.Forms.MenuItem();
			this.menuItemRecent10 = new System.Windows.Forms.MenuItem();
			this.menuItemClearRecents = new System.Windows.Forms.MenuItem();
			this.menuItemSelect = new System.Windows.Forms.MenuItem();
			this.menuItemSelectAll = new System.Windows.Forms.MenuItem();
			this.menuItemReleaseSelect = new System.Windows.Forms.MenuItem();
			this.menuItemViewMode = new System.Windows.Forms.MenuItem();
			this.menuItemUseGdiPlus = new System.Windows.Forms.MenuItem();
			this.menuItemUseGdi32WithClear = new System.Windows.Forms.MenuItem();
			this.menuItemUseGdi32WithoutClear = new System.Windows.Forms.MenuItem();
			this.menuItemLeftClickFunction = new System.Windows.Forms.MenuItem();
			this.menuItemMoveImage = new System.Windows.Forms.MenuItem();
			this.menuItemMeasure = new System.Windows.Forms.MenuItem();
			this.menuItemSize = new System.Windows.Forms.MenuItem();
			this.menuItemFitImageSizeToPictureBox = new System.Windows.Forms.MenuItem();
			this.menuItemZoomUp = new System.Windows.Forms.MenuItem();
			this.menuItemZoomDown = new System.Windows.Forms.MenuItem();
			this.menuItemPixel1x = new System.Windows.Forms.MenuItem();
			this.menuItemTone = new System.Windows.Forms.MenuItem();
			this.menuItemAbdominalWindow = new System.Windows.Forms.MenuItem();
			this.menuItemLungWindow = new System.Windows.Forms.MenuItem();
			this.menuItemFatWindow = new System.Windows.Forms.MenuItem();
			this.menuItemBoneWindow = new System.Windows.Forms.MenuItem();
			this.menuItemBrainWindow = new System.Windows.Forms.MenuItem();
			this.menuItemOriginalWindow = new System.Windows.Forms.MenuItem();
			this.menuItemNegative = new System.Windows.Forms.MenuItem();
			this.menuItemOrder = new System.Windows.Forms.MenuItem();
			this.menuItemOrderForms = new System.Windows.Forms.MenuItem();
			this.menuItemSep3 = new System.Windows.Forms.MenuItem();
			this.menuItem1x1 = new System.Windows.Forms.MenuItem();
			this.menuItem2x1 = new System.Windows.Forms.MenuItem();
			this.menuItem2x2 = new System.Windows.Forms.MenuItem();
			this.menuItem3x2 = new System.Windows.Forms.MenuItem();
			this.menuItem3x3 = new System.Windows.Forms.MenuItem();
			this.menuItem4x3 = new System.Windows.Forms.MenuItem();
			this.menuItem4x4 = new System.Windows.Forms.MenuItem();
			this.menuItem5x4 = new System.Windows.Forms.MenuItem();
			this.menuItem5x5 = new System.Windows.Forms.MenuItem();
			this.menuItem6x5 = new System.Windows.Forms.MenuItem();
			this.menuItemSort = new System.Windows.Forms.MenuItem();
			this.menuItemSortByIm = new System.Windows.Forms.MenuItem();
			this.menuItemSortBySL = new System.Windows.Forms.MenuItem();
			this.menuItemSortBySLSe = new System.Windows.Forms.MenuItem();
			this.menuItemSortByEchoNumber = new System.Windows.Forms.MenuItem();
			this.menuItemReverse = new System.Windows.Forms.MenuItem();
			this.menuItemTools = new System.Windows.Forms.MenuItem();
			this.menuItemOption = new System.Windows.Forms.MenuItem();
			this.menuItemPixelMapping = new System.Windows.Forms.MenuItem();
			this.menuItemDefaultImageFormSize = new System.Windows.Forms.MenuItem();
			this.menuItemOthers = new System.Windows.Forms.MenuItem();
			this.menuItemVersionInformation = new System.Windows.Forms.MenuItem();
			this.menuItemShowShortCutKeys = new System.Windows.Forms.MenuItem();
			this.menuItemOpenReadme = new System.Windows.Forms.MenuItem();
			this.menuItemDemo = new System.Windows.Forms.MenuItem();
			this.menuItemStop = new System.Windows.Forms.MenuItem();
			this.menuItemTagList = new System.Windows.Forms.MenuItem();
			this.menuItemMakeVolume = new System.Windows.Forms.MenuItem();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.toolBarButtonFit = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLarge = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonSmall = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonOrderForms = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonDuplicate = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonSelectAll = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonFormBorderStyle = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonMoveImage = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonMeasure = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonDeleteMeasure = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonOriginalWindow = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLung = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonAbdomen = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonFat = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonBone = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonBrain = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonShowInputForm = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonInformation = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanelFreeMemory = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanelDrawingMode = new System.Windows.Forms.StatusBarPanel();
			this.timerMonitorFreeMemory = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelFreeMemory)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelDrawingMode)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemFile,
																					  this.menuItemSelect,
																					  this.menuItemViewMode,
																					  this.menuItemLeftClickFunction,
																					  this.menuItemSize,
																					  this.menuItemTone,
																					  this.menuItemOrder,
																					  this.menuItemSort,
																					  this.menuItemTools,
																					  this.menuItemOthers});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemOpenFile,
																						 this.menuItemOpenFolder,
																						 this.menuItemShowInputForm,
																						 this.menuItemSep2,
																						 this.menuItemProperty,
																						 this.menuItemDuplicate,
																						 this.menuItemCloseOneForm,
																						 this.menuItemCloseAllForms,
																						 this.menuItemQuit,
																						 this.menuItemSep1,
																						 this.menuItemRecent1,
																						 this.menuItemRecent2,
																						 this.menuItemRecent3,
																						 this.menuItemRecent4,
																						 this.menuItemRecent5,
																						 this.menuItemRecent6,
																						 this.menuItemRecent7,
																						 this.menuItemRecent8,
																						 this.menuItemRecent9,
																						 this.menuItemRecent10,
																						 this.menuItemClearRecents});
			this.menuItemFile.Text = "ファイル(&F)";
			// 
			// menuItemOpenFile
			// 
			this.menuItemOpenFile.Index = 0;
			this.menuItemOpenFile.Text = "ファイルを開く(&F)";
			this.menuItemOpenFile.Click += new System.EventHandler(this.menuItemOpenFile_Click);
			// 
			// menuItemOpenFolder
			// 
			this.menuItemOpenFolder.Index = 1;
			this.menuItemOpenFolder.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.menuItemOpenFolder.Text = "フォルダを開く(&O)";
			this.menuItemOpenFolder.Click += new System.EventHandler(this.menuItemOpenFolder_Click);
			// 
			// menuItemShowInputForm
			// 
			this.menuItemShowInputForm.Index = 2;
			this.menuItemShowInputForm.Shortcut = System.Windows.Forms.Shortcut.CtrlQ;
			this.menuItemShowInputForm.Text = "フォルダ名を入力して開く(&I)";
			this.menuItemShowInputForm.Click += new System.EventHandler(this.menuItemShowInputForm_Click);
			// 
			// menuItemSep2
			// 
			this.menuItemSep2.Index = 3;
			this.menuItemSep2.Text = "-";
			// 
			// menuItemProperty
			// 
			this.menuItemProperty.Index = 4;
			this.menuItemProperty.Shortcut = System.Windows.Forms.Shortcut.F12;
			this.menuItemProperty.Text = "画像のプロパティ(&P)";
			this.menuItemProperty.Click += new System.EventHandler(this.menuItemProperty_Click);
			// 
			// menuItemDuplicate
			// 
			this.menuItemDuplicate.Index = 5;
			this.menuItemDuplicate.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
			this.menuItemDuplicate.Text = "複製(&D)";
			this.menuItemDuplicate.Click += new System.EventHandler(this.menuItemDuplicate_Click);
			// 
			// menuItemCloseOneForm
			// 
			this.menuItemCloseOneForm.Index = 6;
			this.menuItemCloseOneForm.Text = "画像を閉じる(&C)";
			this.menuItemCloseOneForm.Click += new System.EventHandler(this.menuItemCloseOneForm_Click);
			// 
			// menuItemCloseAllForms
			// 
			this.menuItemCloseAllForms.Index = 7;
			this.menuItemCloseAllForms.Text = "画像をすべて閉じる(&A)";
			this.menuItemCloseAllForms.Click += new System.EventHandler(this.menuItemCloseAllForms_Click);
			// 
			// menuItemQuit
			// 
			this.menuItemQuit.Index = 8;
			this.menuItemQuit.Text = "アプリケーションを終了する(&Q)";
			this.menuItemQuit.Click += new System.EventHandler(this.menuItemQuit_Click);
			// 
			// menuItemSep1
			// 
			this.menuItemSep1.Index = 9;
			this.menuItemSep1.Text = "-";
			// 
			// menuItemRecent1
			// 
			this.menuItemRecent1.Index = 10;
			this.menuItemRecent1.Text = "（最近開いた画像１）";
			this.menuItemRecent1.Click += new System.EventHandler(this.menuItemRecent1_Click);
			// 
			// menuItemRecent2
			// 
			this.menuItemRecent2.Index = 11;
			this.menuItemRecent2.Text = "（最近開いた画像２）";
			this.menuItemRecent2.Click += new System.EventHandler(this.menuItemRecent2_Click);
			// 
			// menuItemRecent3
			// 
			this.menuItemRecent3.Index = 12;
			this.menuItemRecent3.Text = "（最近開いた画像３）";
			this.menuItemRecent3.Click += new System.EventHandler(this.menuItemRecent3_Click);
			// 
			// menuItemRecent4
			// 
			this.menuItemRecent4.Index = 13;
			this.menuItemRecent4.Text = "（最近開いた画像４）";
			this.menuItemRecent4.Click += new System.EventHandler(this.menuItemRecent4_Click);
			// 
			// menuItemRecent5
			// 
			this.menuItemRecent5.Index = 14;
			this.menuItemRecent5.Text = "（最近開いた画像５）";
			this.menuItemRecent5.Click += new System.EventHandler(this.menuItemRecent5_Click);
			// 
			// menuItemRecent6
			// 
			this.menuItemRecent6.Index = 15;
			this.menuItemRecent6.Text = "（最近開いた画像６）";
			this.menuItemRecent6.Click += new System.EventHandler(this.menuItemRecent6_Click);
			// 
			// menuItemRecent7
			// 
			this.menuItemRecent7.Index = 16;
			this.menuItemRecent7.Text = "（最近開いた画像７）";
			this.menuItemRecent7.Click += new System.EventHandler(this.menuItemRecent7_Click);
			// 
			// menuItemRecent8
			// 
			this.menuItemRecent8.Index = 17;
			this.menuItemRecent8.Text = "（最近開いた画像８）";
			this.menuItemRecent8.Click += new System.EventHandler(this.menuItemRecent8_Click);
			// 
			// menuItemRecent9
			// 
			this.menuItemRecent9.Index = 18;
			this.menuItemRecent9.Text = "（最近開いた画像９）";
			this.menuItemRecent9.Click += new System.EventHandler(this.menuItemRecent9_Click);
			// 
			// menuItemRecent10
			// 
			this.menuItemRecent10.Index = 19;
			this.menuItemRecent10.Text = "（最近開いた画像１０）";
			this.menuItemRecent10.Click += new System.EventHandler(this.menuItemRecent10_Click);
			// 
			// menuItemClearRecents
			// 
			this.menuItemClearRecents.Index = 20;
			this.menuItemClearRecents.Text = "最近開いた画像の一覧をクリア";
			this.menuItemClearRecents.Click += new System.EventHandler(this.menuItemClearRecents_Click);
			// 
			// menuItemSelect
			// 
			this.menuItemSelect.Index = 1;
			this.menuItemSelect.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemSelectAll,
																						   this.menuItemReleaseSelect});
			this.menuItemSelect.Text = "選択(&C)";
			// 
			// menuItemSelectAll
			// 
			this.menuItemSelectAll.Index = 0;
			this.menuItemSelectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.menuItemSelectAll.Text = "全て選択(&A)";
			this.menuItemSelectAll.Click += new System.EventHandler(this.menuItemSelectAll_Click);
			// 
			// menuItemReleaseSelect
			// 
			this.menuItemReleaseSelect.Index = 1;
			this.menuItemReleaseSelect.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
			this.menuItemReleaseSelect.Text = "選択解除(&R)";
			this.menuItemReleaseSelect.Click += new System.EventHandler(this.menuItemReleaseSelect_Click);
			// 
			// menuItemViewMode
			// 
			this.menuItemViewMode.Index = 2;
			this.menuItemViewMode.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItemUseGdiPlus,
																							 this.menuItemUseGdi32WithClear,
																							 this.menuItemUseGdi32WithoutClear});
			this.menuItemViewMode.Text = "表示モード(&M)";
			// 
			// menuItemUseGdiPlus
			// 
			this.menuItemUseGdiPlus.Index = 0;
			this.menuItemUseGdiPlus.Text = "精密モード(&A)";
			this.menuItemUseGdiPlus.Click += new System.EventHandler(this.menuItemUseGdiPlus_Click);
			// 
			// menuItemUseGdi32WithClear
			// 
			this.menuItemUseGdi32WithClear.Index = 1;
			this.menuItemUseGdi32WithClear.Text = "高速モード(&R)";
			this.menuItemUseGdi32WithClear.Click += new System.EventHandler(this.menuItemUseGdi32WithClear_Click);
			// 
			// menuItemUseGdi32WithoutClear
			// 
			this.menuItemUseGdi32WithoutClear.Index = 2;
			this.menuItemUseGdi32WithoutClear.Text = "超高速モード(&S)";
			this.menuItemUseGdi32WithoutClear.Visible = false;
			this.menuItemUseGdi32WithoutClear.Click += new System.EventHandler(this.menuItemUseGdi32WithoutClear_Click);
			// 
			// menuItemLeftClickFunction
			// 
			this.menuItemLeftClickFunction.Index = 3;
			this.menuItemLeftClickFunction.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									  this.menuItemMoveImage,
																									  this.menuItemMeasure});
			this.menuItemLeftClickFunction.Text = "左クリック(&L)";
			// 
			// menuItemMoveImage
			// 
			this.menuItemMoveImage.Index = 0;
			this.menuItemMoveImage.Text = "画像移動";
			this.menuItemMoveImage.Click += new System.EventHandler(this.menuItemMoveImage_Click);
			// 
			// menuItemMeasure
			// 
			this.menuItemMeasure.Index = 1;
			this.menuItemMeasure.Text = "計測";
			this.menuItemMeasure.Click += new System.EventHandler(this.menuItemMeasure_Click);
			// 
			// menuItemSize
			// 
			this.menuItemSize.Index = 4;
			this.menuItemSize.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemFitImageSizeToPictureBox,
																						  this.menuItemZoomUp,
																						  this.menuItemZoomDown,
																						  this.menuItemPixel1x});
			this.menuItemSize.Text = "サイズ(&Z)";
			// 
			// menuItemFitImageSizeToPictureBox
			// 
			this.menuItemFitImageSizeToPictureBox.Index = 0;
			this.menuItemFitImageSizeToPictureBox.Shortcut = System.Windows.Forms.Shortcut.F7;
			this.menuItemFitImageSizeToPictureBox.Text = "画像をウィンドウに合わせる(&F)";
			this.menuItemFitImageSizeToPictureBox.Click += new System.EventHandler(this.menuItemFitImageSizeToPictureBox_Click);
			// 
			// menuItemZoomUp
			// 
			this.menuItemZoomUp.Index = 1;
			this.menuItemZoomUp.Shortcut = System.Windows.Forms.Shortcut.F5;
			this.menuItemZoomUp.Text = "画像拡大(&L)";
			this.menuItemZoomUp.Click += new System.EventHandler(this.menuItemZoomUp_Click);
			// 
			// menuItemZoomDown
			// 
			this.menuItemZoomDown.Index = 2;
			this.menuItemZoomDown.Shortcut = System.Windows.Forms.Shortcut.F6;
			this.menuItemZoomDown.Text = "画像縮小(&S)";
			this.menuItemZoomDown.Click += new System.EventHandler(this.menuItemZoomDown_Click);
			// 
			// menuItemPixel1x
			// 
			this.menuItemPixel1x.Index = 3;
			this.menuItemPixel1x.Shortcut = System.Windows.Forms.Shortcut.F8;
			this.menuItemPixel1x.Text = "ピクセル等倍(&P)";
			this.menuItemPixel1x.Click += new System.EventHandler(this.menuItemPixel1x_Click);
			// 
			// menuItemTone
			// 
			this.menuItemTone.Index = 5;
			this.menuItemTone.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemAbdominalWindow,
																						  this.menuItemLungWindow,
																						  this.menuItemFatWindow,
																						  this.menuItemBoneWindow,
																						  this.menuItemBrainWindow,
																						  this.menuItemOriginalWindow,
																						  this.menuItemNegative});
			this.menuItemTone.Text = "階調(&W)";
			// 
			// menuItemAbdominalWindow
			// 
			this.menuItemAbdominalWindow.Index = 0;
			this.menuItemAbdominalWindow.Text = "縦隔条件・腹部条件";
			this.menuItemAbdominalWindow.Click += new System.EventHandler(this.menuItemAbdominalWindow_Click);
			// 
			// menuItemLungWindow
			// 
			this.menuItemLungWindow.Index = 1;
			this.menuItemLungWindow.Shortcut = System.Windows.Forms.Shortcut.F2;
			this.menuItemLungWindow.Text = "肺野条件";
			this.menuItemLungWindow.Click += new System.EventHandler(this.menuItemLungWindow_Click);
			// 
			// menuItemFatWindow
			// 
			this.menuItemFatWindow.Index = 2;
			this.menuItemFatWindow.Text = "脂肪条件";
			this.menuItemFatWindow.Click += new System.EventHandler(this.menuItemFatWindow_Click);
			// 
			// menuItemBoneWindow
			// 
			this.menuItemBoneWindow.Index = 3;
			this.menuItemBoneWindow.Shortcut = System.Windows.Forms.Shortcut.F3;
			this.menuItemBoneWindow.Text = "骨条件";
			this.menuItemBoneWindow.Click += new System.EventHandler(this.menuItemBoneWindow_Click);
			// 
			// menuItemBrainWindow
			// 
			this.menuItemBrainWindow.Index = 4;
			this.menuItemBrainWindow.Shortcut = System.Windows.Forms.Shortcut.F4;
			this.menuItemBrainWindow.Text = "脳条件";
			this.menuItemBrainWindow.Click += new System.EventHandler(this.menuItemBrainWindow_Click);
			// 
			// menuItemOriginalWindow
			// 
			this.menuItemOriginalWindow.Index = 5;
			this.menuItemOriginalWindow.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.menuItemOriginalWindow.Text = "元に戻す";
			this.menuItemOriginalWindow.Click += new System.EventHandler(this.menuItemOriginalWindow_Click);
			// 
			// menuItemNegative
			// 
			this.menuItemNegative.Index = 6;
			this.menuItemNegative.Text = "反転";
			this.menuItemNegative.Visible = false;
			// 
			// menuItemOrder
			// 
			this.menuItemOrder.Index = 6;
			this.menuItemOrder.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemOrderForms,
																						  this.menuItemSep3,
																						  this.menuItem1x1,
																						  this.menuItem2x1,
																						  this.menuItem2x2,
																						  this.menuItem3x2,
																						  this.menuItem3x3,
																						  this.menuItem4x3,
																						  this.menuItem4x4,
																						  this.menuItem5x4,
																						  this.menuItem5x5,
																						  this.menuItem6x5});
			this.menuItemOrder.Text = "整列(&O)";
			// 
			// menuItemOrderForms
			// 
			this.menuItemOrderForms.Index = 0;
			this.menuItemOrderForms.Text = "整列(&O)";
			this.menuItemOrderForms.Click += new System.EventHandler(this.menuItemOrderForms_Click);
			// 
			// menuItemSep3
			// 
			this.menuItemSep3.Index = 1;
			this.menuItemSep3.Text = "-";
			// 
			// menuItem1x1
			// 
			this.menuItem1x1.Index = 2;
			this.menuItem1x1.Text = "&a １×１";
			this.menuItem1x1.Click += new System.EventHandler(this.menuItem1x1_Click);
			// 
			// menuItem2x1
			// 
			this.menuItem2x1.Index = 3;
			this.menuItem2x1.Text = "&b: ２×１";
			this.menuItem2x1.Click += new System.EventHandler(this.menuItem2x1_Click);
			// 
			// menuItem2x2
			// 
			this.menuItem2x2.Index = 4;
			this.menuItem2x2.Text = "&c: ２×２";
			this.menuItem2x2.Click += new System.EventHandler(this.menuItem2x2_Click);
			// 
			// menuItem3x2
			// 
			this.menuItem3x2.Index = 5;
			this.menuItem3x2.Text = "&d: ３×２";
			this.menuItem3x2.Click += new System.EventHandler(this.menuItem3x2_Click);
			// 
			// menuItem3x3
			// 
			this.menuItem3x3.Index = 6;
			this.menuItem3x3.Text = "&e: ３×３";
			this.menuItem3x3.Click += new System.EventHandler(this.menuItem3x3_Click);
			// 
			// menuItem4x3
			// 
			this.menuItem4x3.Index = 7;
			this.menuItem4x3.Text = "&f: ４×３";
			this.menuItem4x3.Click += new System.EventHandler(this.menuItem4x3_Click);
			// 
			// menuItem4x4
			// 
			this.menuItem4x4.Index = 8;
			this.menuItem4x4.Text = "&g: ４×４";
			this.menuItem4x4.Click += new System.EventHandler(this.menuItem4x4_Click);
			// 
			// menuItem5x4
			// 
			this.menuItem5x4.Index = 9;
			this.menuItem5x4.Text = "&h: ５×４";
			this.menuItem5x4.Click += new System.EventHandler(this.menuItem5x4_Click);
			// 
			// menuItem5x5
			// 
			this.menuItem5x5.Index = 10;
			this.menuItem5x5.Text = "&i: ５×５";
			this.menuItem5x5.Click += new System.EventHandler(this.menuItem5x5_Click);
			// 
			// menuItem6x5
			// 
			this.menuItem6x5.Index = 11;
			this.menuItem6x5.Text = "&j: ６×５";
			this.menuItem6x5.Click += new System.EventHandler(this.menuItem6x5_Click);
			// 
			// menuItemSort
			// 
			this.menuItemSort.Index = 7;
			this.menuItemSort.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemSortByIm,
																						  this.menuItemSortBySL,
																						  this.menuItemSortBySLSe,
																						  this.menuItemSortByEchoNumber,
																						  this.menuItemReverse});
			this.menuItemSort.Text = "ソート(&S)";
			// 
			// menuItemSortByIm
			// 
			this.menuItemSortByIm.Index = 0;
			this.menuItemSortByIm.Text = "イメージ番号(&I)";
			this.menuItemSortByIm.Click += new System.EventHandler(this.menuItemSortByIm_Click);
			// 
			// menuItemSortBySL
			// 
			this.menuItemSortBySL.Index = 1;
			this.menuItemSortBySL.Text = "スライス位置（シリーズ内）(&L)";
			this.menuItemSortBySL.Click += new System.EventHandler(this.menuItemSortBySL_Click);
			// 
			// menuItemSortBySLSe
			// 
			this.menuItemSortBySLSe.Index = 2;
			this.menuItemSortBySLSe.Text = "スライス位置（シリーズ間）(&M)";
			this.menuItemSortBySLSe.Click += new System.EventHandler(this.menuItemSortBySLSe_Click);
			// 
			// menuItemSortByEchoNumber
			// 
			this.menuItemSortByEchoNumber.Index = 3;
			this.menuItemSortByEchoNumber.Text = "エコー番号(&E)";
			this.menuItemSortByEchoNumber.Click += new System.EventHandler(this.menuItemSortByEchoNumber_Click);
			// 
			// menuItemReverse
			// 
			this.menuItemReverse.Index = 4;
			this.menuItemReverse.Text = "リバース(&R)";
			this.menuItemReverse.Click += new System.EventHandler(this.menuItemReverse_Click);
			// 
			// menuItemTools
			// 
			this.menuItemTools.Index = 8;
			this.menuItemTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemOption,
																						  this.menuItemPixelMapping,
																						  this.menuItemDefaultImageFormSize});
			this.menuItemTools.Text = "ツール(&T)";
			// 
			// menuItemOption
			// 
			this.menuItemOption.Index = 0;
			this.menuItemOption.Text = "オプション(&O)";
			this.menuItemOption.Click += new System.EventHandler(this.menuItemOption_Click);
			// 
			// menuItemPixelMapping
			// 
			this.menuItemPixelMapping.Index = 1;
			this.menuItemPixelMapping.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.menuItemPixelMapping.Text = "ピクセルマッピング(&P)";
			this.menuItemPixelMapping.Click += new System.EventHandler(this.menuItemPixelMapping_Click);
			// 
			// menuItemDefaultImageFormSize
			// 
			this.menuItemDefaultImageFormSize.Index = 2;
			this.menuItemDefaultImageFormSize.Text = "ウィンドウサイズの既定値(&W)";
			this.menuItemDefaultImageFormSize.Click += new System.EventHandler(this.menuItemDefaultImageFormSize_Click);
			// 
			// menuItemOthers
			// 
			this.menuItemOthers.Index = 9;
			this.menuItemOthers.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemVersionInformation,
																						   this.menuItemShowShortCutKeys,
																						   this.menuItemOpenReadme,
																						   this.menuItemDemo,
																						   this.menuItemStop,
																						   this.menuItemTagList,
																						   this.menuItemMakeVolume});
			this.menuItemOthers.Text = "その他(&O)";
			// 
			// menuItemVersionInformation
			// 
			this.menuItemVersionInformation.Index = 0;
			this.menuItemVersionInformation.Text = "バージョン情報(&V)";
			this.menuItemVersionInformation.Click += new System.EventHandler(this.menuItemVersionInformation_Click);
			// 
			// menuItemShowShortCutKeys
			// 
			this.menuItemShowShortCutKeys.Index = 1;
			this.menuItemShowShortCutKeys.Text = "ショートカットーキー一覧(&S)";
			this.menuItemShowShortCutKeys.Click += new System.EventHandler(this.menuItemShowShortCutKeys_Click);
			// 
			// menuItemOpenReadme
			// 
			this.menuItemOpenReadme.Index = 2;
			this.menuItemOpenReadme.Text = "readme.txtを開く(&R)";
			this.menuItemOpenReadme.Click += new System.EventHandler(this.menuItemOpenReadme_Click);
			// 
			// menuItemDemo
			// 
			this.menuItemDemo.Index = 3;
			this.menuItemDemo.Text = "デモ(&D)";
			this.menuItemDemo.Click += new System.EventHandler(this.menuItemDemo_Click);
			// 
			// menuItemStop
			// 
			this.menuItemStop.Index = 4;
			this.menuItemStop.Text = "一時停止";
			this.menuItemStop.Visible = false;
			this.menuItemStop.Click += new System.EventHandler(this.menuItemStop_Click);
			// 
			// menuItemTagList
			// 
			this.menuItemTagList.Index = 5;
			this.menuItemTagList.Text = "タグ一覧(&T)";
			this.menuItemTagList.Visible = false;
			this.menuItemTagList.Click += new System.EventHandler(this.menuItemTagList_Click);
			// 
			// menuItemMakeVolume
			// 
			this.menuItemMakeVolume.Index = 6;
			this.menuItemMakeVolume.Text = "ボリュームデータ作成";
			this.menuItemMakeVolume.Visible = false;
			this.menuItemMakeVolume.Click += new System.EventHandler(this.menuItemMakeVolume_Click);
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.toolBarButtonFit,
																						this.toolBarButtonLarge,
																						this.toolBarButtonSmall,
																						this.toolBarButtonOrderForms,
																						this.toolBarButtonDuplicate,
																						this.toolBarButtonSelectAll,
																						this.toolBarButtonFormBorderStyle,
																						this.toolBarButtonMoveImage,
																						this.toolBarButtonMeasure,
																						this.toolBarButtonDeleteMeasure,
																						this.toolBarButtonOriginalWindow,
																						this.toolBarButtonLung,
																						this.toolBarButtonAbdomen,
																						this.toolBarButtonFat,
																						this.toolBarButtonBone,
																						this.toolBarButtonBrain,
																						this.toolBarButtonShowInputForm,
																						this.toolBarButtonInformation});
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.toolBar1.ImageList = this.imageList1;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(990, 44);
			this.toolBar1.TabIndex = 3;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// toolBarButtonFit
			// 
			this.toolBarButtonFit.ImageIndex = 15;
			this.toolBarButtonFit.Tag = "最適";
			this.toolBarButtonFit.ToolTipText = "画像全体を適切な倍率で表示します。";
			// 
			// toolBarButtonLarge
			// 
			this.toolBarButtonLarge.ImageIndex = 1;
			this.toolBarButtonLarge.Tag = "拡大";
			this.toolBarButtonLarge.ToolTipText = "画像を拡大します";
			// 
			// toolBarButtonSmall
			// 
			this.toolBarButtonSmall.ImageIndex = 2;
			this.toolBarButtonSmall.Tag = "縮小";
			this.toolBarButtonSmall.ToolTipText = "画像を縮小します";
			// 
			// toolBarButtonOrderForms
			// 
			this.toolBarButtonOrderForms.ImageIndex = 8;
			this.toolBarButtonOrderForms.Tag = "整列";
			this.toolBarButtonOrderForms.ToolTipText = "ウィンドウを整列します。";
			// 
			// toolBarButtonDuplicate
			// 
			this.toolBarButtonDuplicate.ImageIndex = 16;
			this.toolBarButtonDuplicate.Tag = "複製";
			this.toolBarButtonDuplicate.ToolTipText = "ウィンドウを複製します。";
			// 
			// toolBarButtonSelectAll
			// 
			this.toolBarButtonSelectAll.ImageIndex = 11;
			this.toolBarButtonSelectAll.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonSelectAll.Tag = "全選";
			this.toolBarButtonSelectAll.ToolTipText = "すべての画像を選択します。";
			// 
			// toolBarButtonFormBorderStyle
			// 
			this.toolBarButtonFormBorderStyle.ImageIndex = 20;
			this.toolBarButtonFormBorderStyle.Pushed = true;
			this.toolBarButtonFormBorderStyle.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonFormBorderStyle.Tag = "枠";
			this.toolBarButtonFormBorderStyle.ToolTipText = "ウィンドウの枠を表示します";
			// 
			// toolBarButtonMoveImage
			// 
			this.toolBarButtonMoveImage.ImageIndex = 21;
			this.toolBarButtonMoveImage.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonMoveImage.Tag = "移動";
			this.toolBarButtonMoveImage.ToolTipText = "画像を移動します。";
			// 
			// toolBarButtonMeasure
			// 
			this.toolBarButtonMeasure.ImageIndex = 22;
			this.toolBarButtonMeasure.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonMeasure.Tag = "計測";
			this.toolBarButtonMeasure.ToolTipText = "長さを計測します。";
			// 
			// toolBarButtonDeleteMeasure
			// 
			this.toolBarButtonDeleteMeasure.ImageIndex = 23;
			this.toolBarButtonDeleteMeasure.Tag = "削除";
			this.toolBarButtonDeleteMeasure.ToolTipText = "計測情報を削除します。";
			// 
			// toolBarButtonOriginalWindow
			// 
			this.toolBarButtonOriginalWindow.ImageIndex = 18;
			this.toolBarButtonOriginalWindow.Tag = "戻す";
			this.toolBarButtonOriginalWindow.ToolTipText = "元の表示条件に戻します。";
			// 
			// toolBarButtonLung
			// 
			this.toolBarButtonLung.ImageIndex = 3;
			this.toolBarButtonLung.Tag = "肺野";
			this.toolBarButtonLung.ToolTipText = "肺野条件にします。";
			// 
			// toolBarButtonAbdomen
			// 
			this.toolBarButtonAbdomen.ImageIndex = 7;
			this.toolBarButtonAbdomen.Tag = "腹部";
			this.toolBarButtonAbdomen.ToolTipText = "腹部・縦隔条件にします。";
			// 
			// toolBarButtonFat
			// 
			this.toolBarButtonFat.ImageIndex = 19;
			this.toolBarButtonFat.Tag = "脂肪";
			this.toolBarButtonFat.ToolTipText = "脂肪条件にします。";
			// 
			// toolBarButtonBone
			// 
			this.toolBarButtonBone.ImageIndex = 12;
			this.toolBarButtonBone.Tag = "骨";
			this.toolBarButtonBone.ToolTipText = "骨条件にします。";
			// 
			// toolBarButtonBrain
			// 
			this.toolBarButtonBrain.ImageIndex = 13;
			this.toolBarButtonBrain.Tag = "脳";
			this.toolBarButtonBrain.ToolTipText = "脳条件にします。";
			// 
			// toolBarButtonShowInputForm
			// 
			this.toolBarButtonShowInputForm.ImageIndex = 17;
			this.toolBarButtonShowInputForm.Tag = "入力";
			this.toolBarButtonShowInputForm.ToolTipText = "フォルダ名入力フォームを表示します。";
			// 
			// toolBarButtonInformation
			// 
			this.toolBarButtonInformation.ImageIndex = 10;
			this.toolBarButtonInformation.Tag = "情報";
			this.toolBarButtonInformation.ToolTipText = "画像付帯情報の表示を変更します（詳細→簡易→無し）。";
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(0, 44);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 631);
			this.splitter1.TabIndex = 5;
			this.splitter1.TabStop = false;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Multiselect = true;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(3, 653);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusBarPanelFreeMemory,
																						  this.statusBarPanelDrawingMode});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(987, 22);
			this.statusBar1.TabIndex = 7;
			this.statusBar1.Text = "statusBar1";
			this.statusBar1.PanelClick += new System.Windows.Forms.StatusBarPanelClickEventHandler(this.statusBar1_PanelClick);
			// 
			// statusBarPanelFreeMemory
			// 
			this.statusBarPanelFreeMemory.ToolTipText = "フリーのメモリです。クリックで、メモリの確保を試みます。";
			// 
			// statusBarPanelDrawingMode
			// 
			this.statusBarPanelDrawingMode.ToolTipText = "描画モード。クリックで変更。";
			this.statusBarPanelDrawingMode.Width = 60;
			// 
			// timerMonitorFreeMemory
			// 
			this.timerMonitorFreeMemory.Enabled = true;
			this.timerMonitorFreeMemory.Interval = 1000;
			this.timerMonitorFreeMemory.Tick += new System.EventHandler(this.timerMonitorFreeMemory_Tick);
			// 
			// MainForm
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(990, 675);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.toolBar1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Vallerix";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
			this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseWheel);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelFreeMemory)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelDrawingMode)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// `Activate` brings the main window forward after a drop from another application. Only
		/// file drops are acted on; their data is an array of full paths, handed to `open`
		/// unchanged.
		/// </summary>
		private void MainForm_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			this.Activate();
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
				open(paths);
			}
		}

		private void MainForm_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Any drag is accepted here; drops that carry no file list are ignored in
			// `MainForm_DragDrop`.
			e.Effect = DragDropEffects.All;
		}

		/// <summary>
		/// Wraps a single file or folder path so both forms of input go through the array overload.
		/// </summary>
		private void open(string path)
		{
			string[] paths = new string[1];
			paths[0] = path;
			open(paths);
		}

		/// <summary>
		/// Reads the paths into studies and opens one `ImageForm` per study, sized to
		/// `Opt.DefaultImageFormSize` and bordered to match the border toggle. On any caught
		/// exception the method returns early, so the recent list changes only after a successful
		/// read.
		/// </summary>
		private void open(string[] paths)
		{
			DicomReader reader = new DicomReader(paths, this);
			try
			{
				// Each inner array is one study's images. A null result means the reader produced
				// nothing to open, and the method returns without touching the recent list.
				Dicom[][] dicomss = reader.GetStudies();
				if (dicomss == null)
				{
					return;
				}
				foreach (Dicom[] dicoms in dicomss)
				{
					ImageForm imageForm = new ImageForm(dicoms, this);
					imageForm.ClientSize = Opt.DefaultImageFormSize;
					imageForm.FormBorderStyle = getFormBorderStyle();
					imageForm.Show();
				}
			}
			catch (QuitRegisteringFilesException)
			{
				return;
			}
			catch (EndianException)
			{
				MessageBox.Show("Explicit Big Endianの構文なので読めません。", "エラー");
				return;
			}
			catch (Exception e)
			{
				MessageBox.Show("Dicomファイルの読み込み中にエラーが発生しました。\r\n" + e.Message, "エラー");
				return;
			}

			// Only the first path is recorded. If it already heads the list nothing moves;
			// otherwise each entry shifts down one place and the tenth drops off. Example: opening
			// the entry in slot 3 again puts it in slot 1, and its old copy now sits in slot 4.
			if (this.menuItemRecent1.Text != paths[0])
			{
				this.menuItemRecent10.Text = this.menuItemRecent9.Text;
				this.menuItemRecent9.Text = this.menuItemRecent8.Text;
				this.menuItemRecent8.Text = this.menuItemRecent7.Text;
				this.menuItemRecent7.Text = this.menuItemRecent6.Text;
				this.menuItemRecent6.Text = this.menuItemRecent5.Text;
				this.menuItemRecent5.Text = this.menuItemRecent4.Text;
				this.menuItemRecent4.Text = this.menuItemRecent3.Text;
				this.menuItemRecent3.Text = this.menuItemRecent2.Text;
				this.menuItemRecent2.Text = this.menuItemRecent1.Text;
				this.menuItemRecent1.Text = paths[0];
			}
		}

		/// <summary>
		/// Builds the path by joining `Opt.SearchPath` and the typed name with a backslash. For
		/// example, "C:\data" and "123" give "C:\data\123". Only an existing directory is opened;
		/// anything else shows a "folder does not exist" error.
		/// </summary>
		public void OpenByInputForm(string foldername)
		{
			string path = Opt.SearchPath + @"\" + foldername;
			DirectoryInfo di = new DirectoryInfo(path);
			if (di.Exists)
			{
				open(path);
				return;
			}

			MessageBox.Show("フォルダが存在しません。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Brings the toolbar into the order and visibility stored in `Opt.ToolBarButtonStructs`.
		/// The first pass compares button i with struct i and returns early when every Tag and
		/// Visible value already match. `Opt.ToolBarButtonStructs` must have at least as many
		/// entries as there are buttons, because it is indexed by button position.
		/// </summary>
		private void setToolBarButton()
		{
			int c = 0;
			for (int i = 0; i < toolBar1.Buttons.Count; i++)
			{
				if ((toolBar1.Buttons[i].Tag.ToString() == Opt.ToolBarButtonStructs[i].Name)
					&& (toolBar1.Buttons[i].Visible == Opt.ToolBarButtonStructs[i].Visible))
				{
					c++;
				}
			}
			if (toolBar1.Buttons.Count == c)
			{
				return;
			}

			// The toolbar is hidden while its buttons are removed and re-added, and shown again at
			// the end.
			this.toolBar1.Visible = false;

			// Buttons are copied out first because clearing the collection would otherwise lose
			// the references needed to re-add them.
			ToolBarButton[] tmpTBB = new ToolBarButton[toolBar1.Buttons.Count];
			for (int i = 0; i < toolBar1.Buttons.Count; i++)
			{
				tmpTBB[i] = toolBar1.Buttons[i];
			}

			toolBar1.Buttons.Clear();
			// Buttons are re-added in the order of the settings entries, matched by Tag name. A
			// button whose Tag matches no entry is not re-added, so it disappears from the
			// toolbar.
			for (int i = 0; i < Opt.ToolBarButtonStructs.Length; i++)
			{
				for (int j = 0; j < tmpTBB.Length; j++)
				{
					if (Opt.ToolBarButtonStructs[i].Name == tmpTBB[j].Tag.ToString())
					{
						tmpTBB[j].Visible = Opt.ToolBarButtonStructs[i].Visible;
						toolBar1.Buttons.Add(tmpTBB[j]);
					}
				}
			}

			this.toolBar1.Visible = true;
		}

		/// <summary>
		/// Fixed help text. If a Shortcut in `InitializeComponent` or a key in `KeyPressed`
		/// changes, this text must be edited by hand to match.
		/// </summary>
		private void menuItemShowShortCutKeys_Click(object sender, System.EventArgs e)
		{
			string message = "以下のショートカットキーが使えます。" +
				"\r\n←→: 前後の画像へ" +
				"\r\n↑↓: 前後のシリーズへ" +
				"\r\nTAB:画像切り替え" +
				"\r\nF1: 表示条件を元に戻す" +
				"\r\nF2: 肺野条件" +
				"\r\nF3: 骨条件" +
				"\r\nF4: 脳条件" +
				"\r\nF5: 画像拡大" +
				"\r\nF6: 画像縮小" +
				"\r\nF7: 画像を最適なサイズで表示" +
				"\r\nF8: 画像をピクセル等倍で表示" +
				"\r\nCTRL+A:全て選択" +
				"\r\nCTRL+R:選択解除" +
				"\r\nCTRL+D:複製する" +
				"\r\nCTRL+O:フォルダを開く" +
				"\r\nCTRL+Q:フォルダ名の入力" +
				"\r\nCTRL+P:ピクセルマッピング";
			MessageBox.Show(message, "ショートカットキー一覧");
		}

		private void menuItemOption_Click(object sender, System.EventArgs e)
		{
			ShowOptionForm();
		}

		/// <summary>
		/// The option dialog receives the same `Opt` instance and edits it while shown modally.
		/// Afterwards the toolbar layout is reapplied and every image form redrawn, so changes take
		/// effect without reopening images.
		/// </summary>
		public void ShowOptionForm()
		{
			FormTriviewerOption fto = new FormTriviewerOption(this.Opt);
			fto.ShowDialog();
			setToolBarButton();
			redrawAllImageForms();
		}

		private void menuItemQuit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Closes the focused child only if it is an image form; an input form that has focus stays
		/// open.
		/// </summary>
		private void menuItemCloseOneForm_Click(object sender, System.EventArgs e)
		{
			Form activeForm = this.ActiveMdiChild;
			if (activeForm is ImageForm)
			{
				activeForm.Close();
				return;
			}
		}

		private void menuItemCloseAllForms_Click(object sender, System.EventArgs e)
		{
			// `getAllImageForms` returns a new array, so closing forms while looping does not
			// change the collection being enumerated.
			ImageForm[] imageForms = getAllImageForms();
			foreach (ImageForm imageForm in imageForms)
			{
				imageForm.Close();
			}
		}

		/// <summary>
		/// Public entry point for navigation keys. Masking with `Keys.KeyCode` drops modifier bits,
		/// so Shift+Right acts as Right. Left and Right step the image; Down and Up step the series
		/// in every active form; other keys are ignored.
		/// </summary>
		public void KeyPressed(Keys keyData)
		{
			Keys keyCode = keyData & Keys.KeyCode;
			if (keyCode == Keys.Right || keyCode == Keys.Left)
			{
				int sabun = 0;
				if (keyCode == Keys.Right)
				{
					sabun = 1;
				}
				else 
				{
					sabun = -1;
				}

				if (!(this.ActiveMdiChild is ImageForm))
				{
					return;
				}

				ImageForm imf = (ImageForm)this.ActiveMdiChild;
				// The bounds are checked against the focused form only, and then all active forms
				// move. Example: the focused form at image 0 with Left gives -1, which is below 0,
				// so no active form moves at all.
				if ((imf.PresentNo + sabun) < 0 || (imf.PresentNo + sabun) > imf.GetDicoms().Length -1)
				{
					return;
				}

				foreach (ImageForm imageForm in getActiveImageForms())
				{
					imageForm.ChangeImage(sabun);
				}
				return;
			}

			if (keyCode == Keys.Down)
			{
				foreach (ImageForm imageForm in getActiveImageForms())
				{
					imageForm.ChangeSeries(true);
				}
				return;
			}

			if (keyCode == Keys.Up)
			{
				foreach (ImageForm imageForm in getActiveImageForms())
				{
					imageForm.ChangeSeries(false);
				}
				return;
			}
		}

		/// <summary>
		/// Each wheel notch is 120 units of Delta. The sign is flipped so wheeling down moves
		/// forward: a Delta of -240 gives i = 2 and two Right presses, while +120 gives i = -1 and
		/// one Left. Integer division makes a Delta smaller than 120 in size give 0, and then
		/// neither loop runs.
		/// </summary>
		private void MainForm_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int i = -e.Delta / 120;
			if (i > 0)
			{
				for (int j = 0; j < i; j++)
				{
					KeyPressed(Keys.Right);
				}
			}
			else
			{
				for (int j = 0; j > i; j--)
				{
					KeyPressed(Keys.Left);
				}
			}
		}

		/// <summary>
		/// Buttons are identified by reference. Most branches call the matching menu handler so
		/// toolbar and menu behave the same. The select-all toggle has no branch; its pushed state
		/// is read later by `getActiveImageForms`.
		/// </summary>
		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (e.Button == this.toolBarButtonFit)
			{
				menuItemFitImageSizeToPictureBox_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonLarge)
			{
				foreach (ImageForm imageForm in getActiveImageForms())
				{
					// The toolbar zoom steps by 1.5 and 1/1.5, larger than the menu's 1.1 steps.
					imageForm.Zoom(1.5);
					imageForm.Draw();
				}
				return;
			}

			if (e.Button == this.toolBarButtonSmall)
			{
				foreach (ImageForm imageForm in getActiveImageForms())
				{
					imageForm.Zoom(1/1.5);
					imageForm.Draw();
				}
				return;
			}

			if (e.Button == this.toolBarButtonOriginalWindow)
			{
				menuItemOriginalWindow_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonLung)
			{
				menuItemLungWindow_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonAbdomen)
			{
				menuItemAbdominalWindow_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonBone)
			{
				menuItemBoneWindow_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonAbdomen)
			{
				menuItemAbdominalWindow_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonLung)
			{
				menuItemLungWindow_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonFat)
			{
				menuItemFatWindow_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonBrain)
			{
				menuItemBrainWindow_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonShowInputForm)
			{
				menuItemShowInputForm_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonInformation)
			{
				// Cycles the overlay state 0 → 1 → 2 → 0. For example, 2 becomes 3, and 3 % 3
				// gives 0. Unlike most commands, every image form is redrawn, not only the active
				// ones.
				Opt.TagState++;
				Opt.TagState %= 3;
				foreach (ImageForm imageForm in getAllImageForms())
				{
					imageForm.Draw();
				}
				return;
			}

			if (e.Button == this.toolBarButtonOrderForms)
			{
				menuItemOrderForms_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonFormBorderStyle)
			{
				// Reads the toggle's pushed state after the click and applies the resulting border
				// style to every image form, selected or not.
				FormBorderStyle fbs = getFormBorderStyle();
				foreach (ImageForm imageForm in getAllImageForms())
				{
					imageForm.FormBorderStyle = fbs;
				}
				return;
			}

			if (e.Button == this.toolBarButtonDuplicate)
			{
				menuItemDuplicate_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonMoveImage)
			{
				menuItemMoveImage_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonMeasure)
			{
				menuItemMeasure_Click(sender, e);
				return;
			}

			if (e.Button == this.toolBarButtonDeleteMeasure)
			{
				foreach (ImageForm imageForm in getActiveImageForms())
				{
					imageForm.DeleteMathObjects(false);
					imageForm.Draw();
				}
				return;
			}
		}

		/// <summary>
		/// Shared by the border toggle, `open` and `menuItemDuplicate_Click`, so new and existing
		/// image forms get the same border. Pushed gives a sizable frame; released gives no border
		/// or title bar.
		/// </summary>
		private FormBorderStyle getFormBorderStyle()
		{
			FormBorderStyle fbs;
			if (this.toolBarButtonFormBorderStyle.Pushed)
			{
				fbs = FormBorderStyle.Sizable;
			}
			else
			{
				fbs = FormBorderStyle.None;
			}
			return fbs;
		}

		/// <summary>
		/// Lays out again with the current grid by clicking the checked grid item. The separator
		/// and this item are never checked, so they are skipped.
		/// </summary>
		private void menuItemOrderForms_Click(object sender, System.EventArgs e)
		{
			foreach (MenuItem m in this.menuItemOrder.MenuItems)
			{
				if (m.Checked)
				{
					m.PerformClick();
				}
			}
		}
		
		private void menuItemDuplicate_Click(object sender, System.EventArgs e)
		{
			Form activeForm = this.ActiveMdiChild;
			if (activeForm is ImageForm)
			{
				// The copy is produced by `ImageForm.Duplicate`; here it only gets the current
				// border style and is shown.
				ImageForm imageForm = ((ImageForm)activeForm).Duplicate();
				imageForm.FormBorderStyle = getFormBorderStyle();
				imageForm.Show();
			}
		}
		
		private void menuItemOriginalWindow_Click(object sender, System.EventArgs e)
		{
			foreach (ImageForm imageForm in this.getActiveImageForms())
			{
				// Both values are set to zero and the form redrawn. The menu and toolbar label
				// this action as a return to the original display.
				imageForm.WC = 0; imageForm.WW = 0; imageForm.Draw();
			}
		}

		private void menuItemAbdominalWindow_Click(object sender, System.EventArgs e)
		{
			changeWindowCenterAndWidth("腹部・縦隔");
		}
		
		private void menuItemLungWindow_Click(object sender, System.EventArgs e)
		{
			changeWindowCenterAndWidth("肺");
		}
		
		private void menuItemFatWindow_Click(object sender, System.EventArgs e)
		{
			changeWindowCenterAndWidth("脂肪");
		}
		
		private void menuItemBoneWindow_Click(object sender, System.EventArgs e)
		{
			changeWindowCenterAndWidth("骨");
		}
		
		private void menuItemBrainWindow_Click(object sender, System.EventArgs e)
		{
			changeWindowCenterAndWidth("脳");
		}

		/// <summary>
		/// Looks up a named preset in `Opt`. The names passed by the handlers above must match the
		/// names `Opt` stores.
		/// </summary>
		private void changeWindowCenterAndWidth(string name)
		{
			int wc, ww;
			Opt.GetWindowCenterAndWidth(name, out wc, out ww);

			ChangeWindowCenterAndWidth(wc, ww);
		}

		/// <summary>
		/// Public so other forms can apply arbitrary window values. It acts on the active forms
		/// only, and each is redrawn at once.
		/// </summary>
		public void ChangeWindowCenterAndWidth(int wc, int ww)
		{
			foreach (ImageForm imageForm in getActiveImageForms())
			{
				imageForm.WC = wc;
				imageForm.WW = ww;
				imageForm.Draw();
			}
		}

		private void menuItemZoomUp_Click(object sender, System.EventArgs e)
		{
			foreach (ImageForm imageForm in getActiveImageForms())
			{
				// 1.1 and 1/1.1 are inverses, so one step up and one step down return to the same
				// scale, apart from rounding.
				imageForm.Zoom(1.1);
				imageForm.Draw();
			}
		}

		private void menuItemZoomDown_Click(object sender, System.EventArgs e)
		{
			foreach (ImageForm imageForm in getActiveImageForms())
			{
				imageForm.Zoom(1/1.1);
				imageForm.Draw();
			}
		}
		
		/// <summary>
		/// Filters `MdiChildren` down to image forms, so the input form is skipped. It returns a
		/// fresh array, empty when no images are open.
		/// </summary>
		private ImageForm[] getAllImageForms()
		{
			ArrayList arrayList = new ArrayList();
			foreach (Form form in this.MdiChildren)
			{
				if (form is ImageForm)
				{
					arrayList.Add(form);
				}
			}
			return (ImageForm[])arrayList.ToArray(typeof(ImageForm));
		}

		/// <summary>
		/// Decides which forms a command acts on. With select-all pushed, it returns every image
		/// form. Otherwise it returns the focused child if that is an image form, or an empty
		/// array, so callers loop zero times.
		/// </summary>
		private ImageForm[] getActiveImageForms()
		{
			ArrayList arrayList = new ArrayList();
			
			if (this.toolBarButtonSelectAll.Pushed)
			{
				foreach (Form form in this.MdiChildren)
				{
					if (form is ImageForm)
					{
						arrayList.Add(form);
					}
				}
			}
			else if (this.ActiveMdiChild is ImageForm)
			{
				arrayList.Add(this.ActiveMdiChild);
			}

			return (ImageForm[])arrayList.ToArray(typeof(ImageForm));
		}

		private void redrawAllImageForms()
		{
			foreach (ImageForm imageForm in getAllImageForms())
			{
				imageForm.Draw();
			}
		}

		private void menuItemRecent1_Click(object sender, System.EventArgs e)
		{
			// The menu text itself is the path; an unused placeholder entry fails the existence
			// check in `menuItemRecentClick`.
			menuItemRecentClick(this.menuItemRecent1.Text);
		}

		private void menuItemRecent2_Click(object sender, System.EventArgs e)
		{
			menuItemRecentClick(this.menuItemRecent2.Text);
		}

		private void menuItemRecent3_Click(object sender, System.EventArgs e)
		{
			menuItemRecentClick(this.menuItemRecent3.Text);
		}

		private void menuItemRecent4_Click(object sender, System.EventArgs e)
		{
			menuItemRecentClick(this.menuItemRecent4.Text);
		}

		private void menuItemRecent5_Click(object sender, System.EventArgs e)
		{
			menuItemRecentClick(this.menuItemRecent5.Text);
		}

		private void menuItemRecent6_Click(object sender, System.EventArgs e)
		{
			menuItemRecentClick(this.menuItemRecent6.Text);
		}

		private void menuItemRecent7_Click(object sender, System.EventArgs e)
		{
			menuItemRecentClick(this.menuItemRecent7.Text);
		}

		private void menuItemRecent8_Click(object sender, System.EventArgs e)
		{
			menuItemRecentClick(this.menuItemRecent8.Text);
		}

		private void menuItemRecent9_Click(object sender, System.EventArgs e)
		{
			menuItemRecentClick(this.menuItemRecent9.Text);
		}

		private void menuItemRecent10_Click(object sender, System.EventArgs e)
		{
			menuItemRecentClick(this.menuItemRecent10.Text);
		}

		private void menuItemRecentClick(string path)
		{
			// Recent entries may be files or folders, so both kinds are tested before opening.
			DirectoryInfo di = new DirectoryInfo(path);
			FileInfo fi = new FileInfo(path);

			if (di.Exists || fi.Exists)
			{
				open(path);
				return;
			}
			MessageBox.Show("ファイルが存在しません。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Writes the ten entries one per line, top first, in the same order `loadRecentFiles`
		/// reads them back. Only `IOException` is caught and reported; other exceptions propagate.
		/// </summary>
		private void saveRecentFiles()
		{
			try
			{
				StreamWriter sw = new StreamWriter(Application.StartupPath + @"\recent.txt");
				sw.WriteLine(this.menuItemRecent1.Text);
				sw.WriteLine(this.menuItemRecent2.Text);
				sw.WriteLine(this.menuItemRecent3.Text);
				sw.WriteLine(this.menuItemRecent4.Text);
				sw.WriteLine(this.menuItemRecent5.Text);
				sw.WriteLine(this.menuItemRecent6.Text);
				sw.WriteLine(this.menuItemRecent7.Text);
				sw.WriteLine(this.menuItemRecent8.Text);
				sw.WriteLine(this.menuItemRecent9.Text);
				sw.WriteLine(this.menuItemRecent10.Text);
				sw.Close();
			}
			catch (IOException)
			{
				MessageBox.Show("エラーのため「最近開いた画像」を保存できませんでした");
			}
		}

		/// <summary>
		/// Reads up to ten lines into the recent items, top first. Only a missing file is handled;
		/// the designer placeholders then stay in place.
		/// </summary>
		private void loadRecentFiles()
		{
			try
			{
				StreamReader sr = new StreamReader(Application.StartupPath + @"\recent.txt");
				this.menuItemRecent1.Text = sr.ReadLine();
				this.menuItemRecent2.Text = sr.ReadLine();
				this.menuItemRecent3.Text = sr.ReadLine();
				this.menuItemRecent4.Text = sr.ReadLine();
				this.menuItemRecent5.Text = sr.ReadLine();
				this.menuItemRecent6.Text = sr.ReadLine();
				this.menuItemRecent7.Text = sr.ReadLine();
				this.menuItemRecent8.Text = sr.ReadLine();
				this.menuItemRecent9.Text = sr.ReadLine();
				this.menuItemRecent10.Text = sr.ReadLine();
				sr.Close();
			}
			catch (FileNotFoundException)
			{
				return;
			}
		}

		private void menuItemClearRecents_Click(object sender, System.EventArgs e)
		{
			try
			{
				// `FileInfo.Delete` does not throw when the file is absent, so clearing works even
				// before anything was saved.
				FileInfo fi = new FileInfo(Application.StartupPath + @"\recent.txt");
				fi.Delete();
			}
			catch (FileNotFoundException)
			{
			}

			// Restores the same placeholder texts the designer sets.
			this.menuItemRecent1.Text = "（最近開いた画像１）";
			this.menuItemRecent2.Text = "（最近開いた画像２）";
			this.menuItemRecent3.Text = "（最近開いた画像３）";
			this.menuItemRecent4.Text = "（最近開いた画像４）";
			this.menuItemRecent5.Text = "（最近開いた画像５）";
			this.menuItemRecent6.Text = "（最近開いた画像６）";
			this.menuItemRecent7.Text = "（最近開いた画像７）";
			this.menuItemRecent8.Text = "（最近開いた画像８）";
			this.menuItemRecent9.Text = "（最近開いた画像９）";
			this.menuItemRecent10.Text = "（最近開いた画像１０）";

		}

		private void menuItemVersionInformation_Click(object sender, System.EventArgs e)
		{
			Assembly thisAssembly = Assembly.GetExecutingAssembly();
			Version v = thisAssembly.GetName().Version;
			string version = v.Major + "." + v.Minor + "." + v.Build;
			MessageBox.Show("Vallerix\r\nVersion  " + version + "\r\nCopyright 2006 TallaVo", "バージョン情報", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Runs `Demo` on each active form and times the whole run. The elapsed time is counter
		/// ticks divided by the counter frequency. Every image in each form counts as one frame.
		/// For example, 200 images in 4 s give 50 FPS, and with a 512x512 client area that is
		/// 262,144 pixels per frame and about 13.1 megapixels per second.
		/// </summary>
		private void menuItemDemo_Click(object sender, System.EventArgs e)
		{
			ImageForm[] imageForms = getActiveImageForms();
			if (imageForms.Length == 0)
			{
				MessageBox.Show("画像を開いていただかないと、デモが実行できません。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			long start = 0, stop = 0, clock = 0;
			QueryPerformanceCounter(ref start);
			int ImageCount = 0;
			foreach (ImageForm imageForm in imageForms)
			{
				imageForm.Demo();
				ImageCount += imageForm.GetDicoms().Length;
			}
			QueryPerformanceFrequency(ref clock);
			QueryPerformanceCounter(ref stop);
			float elapsedTime = ((float)(stop - start)) / ((float)clock);
			float fps = ImageCount / elapsedTime;

			// Pixels per frame come from the first form's client area alone, even when several
			// forms of different sizes took part.
			float PixelCountPerFrame = imageForms[0].ClientSize.Width * imageForms[0].ClientSize.Height;
			float mpp = fps * PixelCountPerFrame / 1000000;
			TextBoxForm textBoxForm = new TextBoxForm();
			textBoxForm.Text = "結果";
			TextBox textBox = textBoxForm.TextBox1;
			textBox.Text = elapsedTime.ToString() + " sec\r\n" + ImageCount.ToString() + " frames of " + PixelCountPerFrame.ToString() + " pixels\r\n"
				+ fps.ToString() + " FPS\r\n" + mpp.ToString() + " mega pixels per sec"
				;
			textBoxForm.ShowDialog();
		}

		private void menuItemPixelMapping_Click(object sender, System.EventArgs e)
		{
			foreach (ImageForm imageForm in getActiveImageForms())
			{
				// Each form's flag is toggled on its own, so a selection with mixed states stays
				// mixed.
				imageForm.DoPixelMapping = !imageForm.DoPixelMapping;
				imageForm.Draw();
			}
		}

		private void menuItemShowInputForm_Click(object sender, System.EventArgs e)
		{
			// At most one input form exists. An existing one is activated; otherwise a new one is
			// created as an MDI child.
			bool inputFormExist = false;
			foreach (Form form in this.MdiChildren)
			{
				if (form is InputForm)
				{
					inputFormExist = true;
					form.Activate();
				}
			}
				
			if (!inputFormExist)
			{
				InputForm inputForm = new InputForm();
				inputForm.MdiParent = this;
				inputForm.Show();
			}
		}

		private void menuItemPixel1x_Click(object sender, System.EventArgs e)
		{
			foreach (ImageForm imageForm in getActiveImageForms())
			{
				imageForm.ChangeRateTo1();
				imageForm.Draw();
			}
		}

		/// <summary>
		/// Stores the mode in `Opt`, checks the one matching menu item and updates the status-bar
		/// label. All image forms are redrawn afterwards, even if the value matched none of the
		/// three cases.
		/// </summary>
		private void changeDrawingMode(Option.MyDrawingMode m)
		{
			if (m == Option.MyDrawingMode.GdiPlus)
			{
				this.Opt.DrawingMode = Option.MyDrawingMode.GdiPlus;
				this.menuItemUseGdiPlus.Checked = true;
				this.menuItemUseGdi32WithClear.Checked = false;
				this.menuItemUseGdi32WithoutClear.Checked = false;
				this.statusBarPanelDrawingMode.Text = "精密";
			}
			else if (m == Option.MyDrawingMode.Gdi32WithClear)
			{
				this.Opt.DrawingMode = Option.MyDrawingMode.Gdi32WithClear;
				this.menuItemUseGdiPlus.Checked = false;
				this.menuItemUseGdi32WithClear.Checked = true;
				this.menuItemUseGdi32WithoutClear.Checked = false;
				this.statusBarPanelDrawingMode.Text = "高速";
			}
			else if (m == Option.MyDrawingMode.Gdi32WithoutClear)
			{
				this.Opt.DrawingMode = Option.MyDrawingMode.Gdi32WithoutClear;
				this.menuItemUseGdiPlus.Checked = false;
				this.menuItemUseGdi32WithClear.Checked = false;
				this.menuItemUseGdi32WithoutClear.Checked = true;
				this.statusBarPanelDrawingMode.Text = "超高速";
			}
			redrawAllImageForms();
		}

		private void menuItemUseGdiPlus_Click(object sender, System.EventArgs e)
		{
			changeDrawingMode(Option.MyDrawingMode.GdiPlus);
		}

		private void menuItemUseGdi32WithClear_Click(object sender, System.EventArgs e)
		{
			changeDrawingMode(Option.MyDrawingMode.Gdi32WithClear);
		}

		private void menuItemUseGdi32WithoutClear_Click(object sender, System.EventArgs e)
		{
			changeDrawingMode(Option.MyDrawingMode.Gdi32WithoutClear);
		}

		private void menuItemStop_Click(object sender, System.EventArgs e)
		{
		}

		private void menuItemFitImageSizeToPictureBox_Click(object sender, System.EventArgs e)
		{
			foreach (ImageForm imageForm in getActiveImageForms())
			{
				imageForm.FittedToPictureBox = true;
				imageForm.Draw();
			}
		}

		/// <summary>
		/// Each grid item lays out columns × rows first, then becomes the only checked item, which
		/// `menuItemOrderForms_Click` later re-clicks.
		/// </summary>
		private void menuItem1x1_Click(object sender, System.EventArgs e)
		{
			orderForms(1, 1);
			clearMenuItemOrderForms();
			this.menuItem1x1.Checked = true;
		}

		private void menuItem2x1_Click(object sender, System.EventArgs e)
		{
			orderForms(2, 1);
			clearMenuItemOrderForms();
			this.menuItem2x1.Checked = true;
		}

		private void menuItem2x2_Click(object sender, System.EventArgs e)
		{
			orderForms(2, 2);
			clearMenuItemOrderForms();
			this.menuItem2x2.Checked = true;
		}

		private void menuItem3x2_Click(object sender, System.EventArgs e)
		{
			orderForms(3, 2);
			clearMenuItemOrderForms();
			this.menuItem3x2.Checked = true;
		}

		private void menuItem3x3_Click(object sender, System.EventArgs e)
		{
			orderForms(3, 3);
			clearMenuItemOrderForms();
			this.menuItem3x3.Checked = true;
		}

		private void menuItem4x3_Click(object sender, System.EventArgs e)
		{
			orderForms(4, 3);
			clearMenuItemOrderForms();
			this.menuItem4x3.Checked = true;
		}

		private void menuItem4x4_Click(object sender, System.EventArgs e)
		{
			orderForms(4, 4);
			clearMenuItemOrderForms();
			this.menuItem4x4.Checked = true;
		}

		private void menuItem5x4_Click(object sender, System.EventArgs e)
		{
			orderForms(5, 4);
			clearMenuItemOrderForms();
			this.menuItem5x4.Checked = true;
		}

		private void menuItem5x5_Click(object sender, System.EventArgs e)
		{
			orderForms(5, 5);
			clearMenuItemOrderForms();
			this.menuItem5x5.Checked = true;
		}

		private void menuItem6x5_Click(object sender, System.EventArgs e)
		{
			orderForms(6, 5);
			clearMenuItemOrderForms();
			this.menuItem6x5.Checked = true;
		}

		/// <summary>
		/// Tiles image forms in row-major order into an x-column by y-row grid inside the MDI
		/// client area. Forms are set to Normal first so the assigned location and size take
		/// effect. Forms beyond x*y keep their places.
		/// </summary>
		private void orderForms(int x, int y)
		{
			ImageForm[] imageForms = this.getAllImageForms();
			foreach (ImageForm imageForm in imageForms)
			{
				imageForm.WindowState = FormWindowState.Normal;
			}

			MdiClient mdiClient = null;
			// With `IsMdiContainer` set, the client area is an `MdiClient` control in `Controls`;
			// its size bounds the grid.
			foreach (Control control in this.Controls)
			{
				if (control is MdiClient) mdiClient = (MdiClient)control;
			}
			int formWidth = mdiClient.Width - 5;
			int formHeight = mdiClient.Height - 5;

			// Five pixels are kept as a margin, and integer division sets the cell size. Example:
			// a 1005x605 client with 2x1 gives 1000x600 and cells of 500x600; form 0 goes to (0,0)
			// and form 1 to (500,0).
			Size imageFormSize = new Size(formWidth / x, formHeight / y);

			for (int i = 0; i < y; i ++)
			{
				for (int j = 0; j < x; j++)
				{
					// Once the index passes the form count the inner loop stops; every later row
					// also stops at once.
					if (i * x + j >= imageForms.Length) break;
					
					ImageForm imageForm = imageForms[i * x + j];
					imageForm.Location = new Point(j * imageFormSize.Width, i * imageFormSize.Height);
					imageForm.Size = imageFormSize;
					imageForm.Focus();
				}
			}
		}

		private void clearMenuItemOrderForms()
		{
			this.menuItem1x1.Checked = this.menuItem2x1.Checked = this.menuItem2x2.Checked = this.menuItem3x2.Checked = this.menuItem3x3.Checked = this.menuItem4x3.Checked = this.menuItem4x4.Checked = this.menuItem5x4.Checked = this.menuItem5x5.Checked = this.menuItem6x5.Checked = false;
		}

		private void menuItemSelectAll_Click(object sender, System.EventArgs e)
		{
			// Only the toggle changes; `getActiveImageForms` reads it the next time a command
			// runs.
			this.toolBarButtonSelectAll.Pushed = true;
		}

		private void menuItemReleaseSelect_Click(object sender, System.EventArgs e)
		{
			this.toolBarButtonSelectAll.Pushed = false;
		}

		/// <summary>
		/// Keeps the mode field, the two toolbar toggles and the two menu checks in step. Every
		/// image form then updates its cursor for the new mode.
		/// </summary>
		private void menuItemMoveImage_Click(object sender, System.EventArgs e)
		{
			this.leftClickFunction = LeftClickFunctions.MoveImage;
			this.toolBarButtonMoveImage.Pushed = true;
			this.toolBarButtonMeasure.Pushed = false;
			this.menuItemMoveImage.Checked = true;
			this.menuItemMeasure.Checked = false;
			foreach (ImageForm imageForm in getAllImageForms())
			{
				imageForm.SetCursor();
			}
		}

		private void menuItemMeasure_Click(object sender, System.EventArgs e)
		{
			this.leftClickFunction = LeftClickFunctions.Measure;
			this.toolBarButtonMoveImage.Pushed = false;
			this.toolBarButtonMeasure.Pushed = true;
			this.menuItemMoveImage.Checked = false;
			this.menuItemMeasure.Checked = true;
			foreach (ImageForm imageForm in getAllImageForms())
			{
				imageForm.SetCursor();
			}
		}

		private void menuItemTagList_Click(object sender, System.EventArgs e)
		{
			// Shows tags of the image currently displayed in the first active form only.
			ImageForm[] imageForms = getActiveImageForms();
			if (imageForms.Length == 0) return;
			ImageForm imageForm = imageForms[0];
			string fileFullName = imageForm.GetPresentDicom().FileName;
			DicomTagViewer dicomTagViewer = new DicomTagViewer(fileFullName);
			dicomTagViewer.Owner = this;
			dicomTagViewer.Show();
		}

		private void menuItemOpenReadme_Click(object sender, System.EventArgs e)
		{			VELLENEX.ValvivioLib.OpenWithShell(Application.StartupPath + @"\readme.txt");
		}

		/// <summary>
		/// Criterion strings are passed unchanged to `ImageForm.Sort`; each handler below pairs one
		/// string with its menu label.
		/// </summary>
		private void sort(string criterion)
		{
			foreach (ImageForm imageForm in getActiveImageForms())
			{
				imageForm.Sort(criterion);
			}
		}

		private void menuItemSortByIm_Click(object sender, System.EventArgs e)
		{
			sort("Se>Im");
		}

		private void menuItemSortBySL_Click(object sender, System.EventArgs e)
		{
			sort("Se>SL>Im");
		}

		private void menuItemSortBySLSe_Click(object sender, System.EventArgs e)
		{
			sort("SL>Se>Im");
		}

		private void menuItemSortByEchoNumber_Click(object sender, System.EventArgs e)
		{
			sort("Se>Ec>Im");
		}

		private void menuItemReverse_Click(object sender, System.EventArgs e)
		{
			foreach (ImageForm imageForm in getActiveImageForms())
			{
				imageForm.Reverse();
			}
		}

		private void menuItemOpenFile_Click(object sender, System.EventArgs e)
		{
			// Multiple selection is enabled in the designer, so all chosen files go to `open`
			// together; only the first enters the recent list.
			openFileDialog1.Filter = "すべてのファイル(*.*)|*.*|DICOMファイル(*.dcm)|*.dcm";
			DialogResult dr = openFileDialog1.ShowDialog();
			if (dr == DialogResult.OK)
			{
				open(openFileDialog1.FileNames);
			}
		}

		private void menuItemOpenFolder_Click(object sender, System.EventArgs e)
		{
			DialogResult dr = folderBrowserDialog1.ShowDialog();
			if (dr == DialogResult.OK)
			{
				open(folderBrowserDialog1.SelectedPath);
			}
		}

		private void timerMonitorFreeMemory_Tick(object sender, System.EventArgs e)
		{
			// Runs every 1000 ms. Bytes are converted to MB by dividing twice by 1024, with
			// truncation; for example, 1,610,612,736 bytes shows as "1536MB free".
			long freeMemoryMB = MyTools.freeMemory() / 1024 / 1024;
			statusBarPanelFreeMemory.Text = freeMemoryMB.ToString() + "MB free";
		}

		private void statusBar1_PanelClick(object sender, System.Windows.Forms.StatusBarPanelClickEventArgs e)
		{
			// Clicking the memory panel forces a garbage collection; the figure refreshes on the
			// next timer tick.
			if (e.StatusBarPanel == this.statusBarPanelFreeMemory)
			{
				System.GC.Collect();
				return;
			}

			if (e.StatusBarPanel == this.statusBarPanelDrawingMode)
			{
				// Switches between GdiPlus and Gdi32WithClear; from any mode other than GdiPlus
				// the click selects GdiPlus.
				if (this.Opt.DrawingMode == Option.MyDrawingMode.GdiPlus) menuItemUseGdi32WithClear_Click(sender, e);
				else menuItemUseGdiPlus_Click(sender, e);
				return;
			}
		}

		/// <summary>
		/// Writes the active form's pixel data as one raw block of 16-bit values, image after image
		/// in array order, to a fixed file path. The buffer is sized from image 0, so every image
		/// must have the same Rows and Columns. For example, 100 images of 512x512 give 26,214,400
		/// values, or 52,428,800 bytes.
		/// </summary>
		private void menuItemMakeVolume_Click(object sender, System.EventArgs e)
		{
			ImageForm imf;
			if (this.ActiveMdiChild is ImageForm)
			{
				imf = (ImageForm)this.ActiveMdiChild;
			}
			else return;

			short[] dataArray = new short[imf.GetDicoms().Length * imf.GetDicom(0).Rows * imf.GetDicom(0).Columns];
			int imageCount = 0, outputDataCount = 0;

			for (int j = 0; j < imf.GetDicoms().Length; j++)
			{
				for (int c = 0; c < imf.GetDicoms()[j].Rows; c++)
					for (int r = 0; r < imf.GetDicoms()[j].Columns; r++)
					{
						dataArray[outputDataCount++] = imf.GetDicoms()[j].PdShort[imageCount++];
					}
				// The source index restarts for each image, while the output index keeps running
				// across images.
				imageCount = 0;
			}

			FileStream fio = new FileStream(@"e:\sample.dat", FileMode.Create);
			BinaryWriter sw = new BinaryWriter(fio);
			for (int i = 0; i < dataArray.Length;i++)
			{
				sw.Write(dataArray[i]);
			}
			fio.Close();
		}

		/// <summary>
		/// After confirmation, the focused image form's client size becomes the size `open` gives
		/// to new forms. With no image form focused, nothing changes.
		/// </summary>
		private void menuItemDefaultImageFormSize_Click(object sender, System.EventArgs e)
		{
			DialogResult dr = MessageBox.Show("現在フォーカスのあるウィンドウのサイズを\r\n今後新規で開く際の既定値に設定しますが、\r\nよろしいですか？", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
			if (dr == DialogResult.No) return;
			ImageForm imf;
			if (this.ActiveMdiChild is ImageForm)
			{
				imf = (ImageForm)this.ActiveMdiChild;
			}
			else return;
			this.Opt.DefaultImageFormSize = imf.ClientSize;
		}

		private void menuItemProperty_Click(object sender, System.EventArgs e)
		{
			ImageForm imf;
			if (this.ActiveMdiChild is ImageForm)
			{
				imf = (ImageForm)this.ActiveMdiChild;
			}
			else return;

			Dicom dicom = imf.GetPresentDicom();
			// Builds the property text from fields of the image currently displayed; MR images
			// also get TR, TE and TI.
			string s = "ファイル名:" + dicom.FileName + "\r\n種類:" + dicom.Modality + "\r\n検査日:" + dicom.StudyDate + "\r\n患者名:" + dicom.PatientName +
				"\r\n年齢:" + dicom.Age + "\r\n性別:" + dicom.Gender + "\r\n患者ID:" + dicom.PatientID + "\r\n施設名:" + dicom.Institute +
				"\r\n検査記述:" + dicom.StudyDescription + "\r\nシリーズ記述:" + dicom.SeriesDescription + "\r\nシリーズ番号:" + dicom.SeriesID +
				"\r\nイメージ番号:" + dicom.ImageID + "\r\nピクセル数:" + dicom.Columns + "x" + dicom.Rows + "\r\nFOV径:" + dicom.Dfov + "mm" + "\r\nスライス厚:" + dicom.SliceThickness + "mm" + "\r\nピクセル間隔:" + dicom.PixelSpacing.X + "mm" +
				"\r\n造影剤:" + dicom.CE + "\r\n転送構文:" + dicom.TransferSyntax + "\r\n光度測定解釈:" + dicom.PhotometricInterpretation;
			if (dicom.Modality == "MR")
			{
				s += "\r\nTR:" + dicom.TR + "\r\nTE:" + dicom.TE + "\r\nTI:" + dicom.TI;
			}
			s += "\r\n";
			// Splitting on NUL and joining the pieces removes every NUL character, so a NUL inside
			// a value does not cut the text short in the text box.
			string[] sArray = s.Split('\0');
			s = "";
			foreach (string ss in sArray)
			{
				s += ss;
			}

			TextBoxForm tbf = new TextBoxForm();
			// Owned by the image form, so the properties window stays above it and closes with it.
			tbf.Owner = imf;
			tbf.Text = "画像のプロパティ";
			tbf.TextBox1.Text = s;
			tbf.Show();
		}

		/// <summary>
		/// Left-click modes; the values are 0 for moving the image and 1 for measuring.
		/// </summary>
		public enum LeftClickFunctions
		{
			MoveImage = 0,
			Measure = 1,
		}
	}
}
