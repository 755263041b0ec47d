namespace VELLENEX
{
	partial class ViewForm
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.menuStrip1 = new VELLENEX.MenuStripEx();
			this.miFile = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemSaveAs = new System.Windows.Forms.ToolStripMenuItem();
			this.miTransform = new System.Windows.Forms.ToolStripMenuItem();
			this.miView = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemTrim = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemReslice = new System.Windows.Forms.ToolStripMenuItem();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.toolStripMenuItemSaveAsDrView = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemReverseZ = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemBonConv = new System.Windows.Forms.ToolStripMenuItem();
			this.miRefresh = new System.Windows.Forms.ToolStripMenuItem();
			this.miInterpolation = new System.Windows.Forms.ToolStripMenuItem();
			this.miTrim2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.miPunchOut = new System.Windows.Forms.ToolStripMenuItem();
			this.fontDialog = new System.Windows.Forms.FontDialog();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.miMedian = new System.Windows.Forms.ToolStripMenuItem();
			this.miOthers = new System.Windows.Forms.ToolStripMenuItem();
			this.miTitleFormat = new System.Windows.Forms.ToolStripMenuItem();
			this.miTrimZ = new System.Windows.Forms.ToolStripMenuItem();
			this.miStatusBar = new System.Windows.Forms.ToolStripMenuItem();
			this.statusBar = new System.Windows.Forms.StatusStrip();
			this.lbStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.miSaveAsEcat7old = new System.Windows.Forms.ToolStripMenuItem();
			this.miReslice1mm = new System.Windows.Forms.ToolStripMenuItem();
			this.miSaveAsAnalyze = new System.Windows.Forms.ToolStripMenuItem();
			this.miNormalize = new System.Windows.Forms.ToolStripMenuItem();
			this.miCopyRoiValue = new System.Windows.Forms.ToolStripMenuItem();
			this.btTrimZlower = new System.Windows.Forms.ToolStripMenuItem();
			this.miShiftRotate = new System.Windows.Forms.ToolStripMenuItem();
			this.miMedianXY = new System.Windows.Forms.ToolStripMenuItem();
			this.miTrimF = new System.Windows.Forms.ToolStripMenuItem();
			this.miResliceZ = new System.Windows.Forms.ToolStripMenuItem();
			this.miClut = new System.Windows.Forms.ToolStripMenuItem();
			this.miEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.miUndo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.miNumOfTiles = new System.Windows.Forms.ToolStripMenuItem();
			this.lblFirstSlice = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblZoom = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.miPositionOfRoiInfo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.miTextColor = new System.Windows.Forms.ToolStripMenuItem();
			this.miLineColor = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.miFontOfScale = new System.Windows.Forms.ToolStripMenuItem();
			this.miFontOfTitle = new System.Windows.Forms.ToolStripMenuItem();
			this.miFontOfTable = new System.Windows.Forms.ToolStripMenuItem();
			this.miFontOfRoi = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miEditRoi = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
			this.miMax = new System.Windows.Forms.ToolStripMenuItem();
			this.miMin = new System.Windows.Forms.ToolStripMenuItem();
			this.miGrid = new System.Windows.Forms.ToolStripMenuItem();
			this.miFontOfSerialNumber = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
			this.miFontClassical = new System.Windows.Forms.ToolStripMenuItem();
			this.miFontCool = new System.Windows.Forms.ToolStripMenuItem();
			this.miScreen2_3 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
			this.miProperty = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
			this.miMacroAxial = new System.Windows.Forms.ToolStripMenuItem();
			this.miRedo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
			this.scrollControlPanel = new System.Windows.Forms.Panel();
			this.miAnimationFrame = new System.Windows.Forms.ToolStripMenuItem();
			this.timerAnimationFrame = new System.Windows.Forms.Timer(this.components);
			this.miMacroCoronal = new System.Windows.Forms.ToolStripMenuItem();
			this.miSagittal = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
			this.miMarcoAxialB64 = new System.Windows.Forms.ToolStripMenuItem();
			this.miMarcoCoronalB64 = new System.Windows.Forms.ToolStripMenuItem();
			this.miMarcoSagittalB64 = new System.Windows.Forms.ToolStripMenuItem();
			this.miAdaptiveRegionGrowingOld = new System.Windows.Forms.ToolStripMenuItem();
			this.miPasteRoi = new System.Windows.Forms.ToolStripMenuItem();
			this.miAdaptiveRGInputOld = new System.Windows.Forms.ToolStripMenuItem();
			this.miGaussian = new System.Windows.Forms.ToolStripMenuItem();
			this.BottomToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.TopToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.RightToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.LeftToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.ContentPanel = new System.Windows.Forms.ToolStripContentPanel();
			this.panelMother = new System.Windows.Forms.Panel();
			this.panelMain = new System.Windows.Forms.Panel();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.btApply = new System.Windows.Forms.Button();
			this.cbEnabledShiftRotation = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.numRotateZ = new System.Windows.Forms.NumericUpDown();
			this.numRotateY = new System.Windows.Forms.NumericUpDown();
			this.numShiftZ = new System.Windows.Forms.NumericUpDown();
			this.numRotateX = new System.Windows.Forms.NumericUpDown();
			this.numShiftY = new System.Windows.Forms.NumericUpDown();
			this.numShiftX = new System.Windows.Forms.NumericUpDown();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.tbCvrThreshold = new System.Windows.Forms.TextBox();
			this.btCvr = new System.Windows.Forms.Button();
			this.tbDiamoxCbf = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.miGaussian3D = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator24 = new System.Windows.Forms.ToolStripSeparator();
			this.miReverseX = new System.Windows.Forms.ToolStripMenuItem();
			this.miReverseY = new System.Windows.Forms.ToolStripMenuItem();
			this.miSaveAsNeurostat = new System.Windows.Forms.ToolStripMenuItem();
			this.miTest10timesDisplay = new System.Windows.Forms.ToolStripMenuItem();
			this.miMask = new System.Windows.Forms.ToolStripMenuItem();
			this.miSaveMask = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.miOpenMask = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.miMaxBg05 = new System.Windows.Forms.ToolStripMenuItem();
			this.miSetRoiAtGravityCenter = new System.Windows.Forms.ToolStripMenuItem();
			this.miMeanAllRoi = new System.Windows.Forms.ToolStripMenuItem();
			this.miHistogram = new System.Windows.Forms.ToolStripMenuItem();
			this.miProjection = new System.Windows.Forms.ToolStripMenuItem();
			this.miZoom = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
			this.miVoxelList = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
			this.miOpenTalairach = new System.Windows.Forms.ToolStripMenuItem();
			this.miRotationDegradationTest = new System.Windows.Forms.ToolStripMenuItem();
			this.miDivisionOfColorScale = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
			this.miSaveAPicture = new System.Windows.Forms.ToolStripMenuItem();
			this.miGaussian3Dfft = new System.Windows.Forms.ToolStripMenuItem();
			this.tabControl2 = new System.Windows.Forms.TabControl();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.tabPage6 = new System.Windows.Forms.TabPage();
			this.panelLeftSide = new System.Windows.Forms.Panel();
			this.panelOtherTabs = new System.Windows.Forms.Panel();
			this.panelCommonTab = new System.Windows.Forms.Panel();
			this.tabControl3 = new System.Windows.Forms.TabControl();
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.btScreenCapture = new System.Windows.Forms.Button();
			this.panelACSD = new System.Windows.Forms.Panel();
			this.btSag = new System.Windows.Forms.RadioButton();
			this.btCor = new System.Windows.Forms.RadioButton();
			this.btAxi = new System.Windows.Forms.RadioButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.miSeed = new System.Windows.Forms.RadioButton();
			this.btLine = new System.Windows.Forms.RadioButton();
			this.btPolygonMode = new System.Windows.Forms.RadioButton();
			this.btBoxMode = new System.Windows.Forms.RadioButton();
			this.btSelectingMode = new System.Windows.Forms.RadioButton();
			this.btRoiExtension = new System.Windows.Forms.Button();
			this.chbDrawLN = new System.Windows.Forms.ComboBox();
			this.cbRoiSize = new System.Windows.Forms.ComboBox();
			this.cbRoiShape = new System.Windows.Forms.ComboBox();
			this.cbRoiAppearance = new System.Windows.Forms.ComboBox();
			this.button1 = new System.Windows.Forms.Button();
			this.cbFrames = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btTac = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btRGapply2 = new System.Windows.Forms.Button();
			this.miSearch2 = new System.Windows.Forms.Button();
			this.btDelRoi = new System.Windows.Forms.Button();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.btRoiLesion = new System.Windows.Forms.Button();
			this.btLnRatioCopy = new System.Windows.Forms.Button();
			this.btRoiNormal = new System.Windows.Forms.Button();
			this.btCopyAllRoi = new System.Windows.Forms.Button();
			this.btRoiEdit = new System.Windows.Forms.Button();
			this.btRoiClear = new System.Windows.Forms.Button();
			this.btEsc = new System.Windows.Forms.Button();
			this.btPasteRoi = new System.Windows.Forms.Button();
			this.btStatistics = new System.Windows.Forms.Button();
			this.miResliceAlongPresentSlice = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.miToolbox = new System.Windows.Forms.ToolStripMenuItem();
			this.miShowMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.btOptimizeN = new System.Windows.Forms.Button();
			this.miReverselyDisplay = new System.Windows.Forms.ToolStripMenuItem();
			this.btCalc = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.btApplyFilterInFourierSpace = new System.Windows.Forms.Button();
			this.btUpdateFilterList = new System.Windows.Forms.Button();
			this.lbFilter = new System.Windows.Forms.ListBox();
			this.btCalcReverseFilter = new System.Windows.Forms.Button();
			this.btEditFilter = new System.Windows.Forms.Button();
			this.btApplyFilterInRealSpace = new System.Windows.Forms.Button();
			this.miTrimZSymmetric = new System.Windows.Forms.ToolStripMenuItem();
			this.miResizeTo2n = new System.Windows.Forms.ToolStripMenuItem();
			this.btMedian = new System.Windows.Forms.Button();
			this.miHistogramRoi = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.btTbgdApply = new System.Windows.Forms.Button();
			this.btTbgdBacth = new System.Windows.Forms.Button();
			this.miHann2Dfft = new System.Windows.Forms.ToolStripMenuItem();
			this.btDyn = new System.Windows.Forms.CheckBox();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.button7 = new System.Windows.Forms.Button();
			this.button6 = new System.Windows.Forms.Button();
			this.btMul = new System.Windows.Forms.CheckBox();
			this.btCoreg = new System.Windows.Forms.Button();
			this.btScattergram = new System.Windows.Forms.Button();
			this.miCellArrangement = new System.Windows.Forms.ToolStripMenuItem();
			this.miPreset = new System.Windows.Forms.ToolStripMenuItem();
			this.lbVolumes = new System.Windows.Forms.ListBox();
			this.miSaveAsEcat7 = new System.Windows.Forms.ToolStripMenuItem();
			this.miAnimationScale = new System.Windows.Forms.ToolStripMenuItem();
			this.timerAnimationScale = new System.Windows.Forms.Timer(this.components);
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.miPolygon = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.miNewDisplayMode = new System.Windows.Forms.ToolStripMenuItem();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label7 = new System.Windows.Forms.Label();
			this.btNormalRoi = new System.Windows.Forms.RadioButton();
			this.label6 = new System.Windows.Forms.Label();
			this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
			this.btRed = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numRotateZ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numRotateY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numShiftZ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numRotateX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numShiftY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numShiftX)).BeginInit();
			this.menuStrip1.SuspendLayout();
			this.statusBar.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.scrollControlPanel.SuspendLayout();
			this.panelMother.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tabControl2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.tabPage4.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage6.SuspendLayout();
			this.panelLeftSide.SuspendLayout();
			this.panelOtherTabs.SuspendLayout();
			this.panelCommonTab.SuspendLayout();
			this.tabControl3.SuspendLayout();
			this.tabPage5.SuspendLayout();
			this.panelACSD.SuspendLayout();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.miFile,
						this.miEdit,
						this.miView,
						this.toolStripMenuItem3,
						this.toolStripMenuItem4,
						this.toolStripMenuItem5,
						this.toolStripMenuItem8,
						this.miOthers});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(1000, 24);
			// 
			// miFile
			// 
			this.miFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.toolStripMenuItemSaveAs,
						this.miSaveAsEcat7,
						this.miSaveAsEcat7old,
						this.miSaveAsAnalyze,
						this.miSaveAsNeurostat,
						this.toolStripMenuItemSaveAsDrView,
						this.toolStripSeparator1,
						this.miSaveMask,
						this.miOpenMask,
						this.toolStripSeparator12,
						this.miOpenTalairach,
						this.miSaveAPicture,
						this.toolStripSeparator13,
						this.miProperty});
			this.miFile.Name = "miFile";
			this.miFile.Text = "File";
			// 
			// toolStripMenuItemSaveAs
			// 
			this.toolStripMenuItemSaveAs.Name = "toolStripMenuItemSaveAs";
			this.toolStripMenuItemSaveAs.Text = "Save as PRA format...";
			this.toolStripMenuItemSaveAs.Click += new System.EventHandler(this.miSaveAsPRAformat_Click);
			// 
			// miTransform
			// 
			this.miTransform.Name = "miTransform";
			this.miTransform.Text = "Transform...";
			this.miTransform.Click += new System.EventHandler(this.miTransform_Click);
			// 
			// miView
			// 
			this.miView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.miRefresh,
						this.miInterpolation,
						this.miGrid,
						this.miMask,
						this.miNewDisplayMode,
						this.toolStripSeparator3,
						this.miClut,
						this.miMax,
						this.miMin,
						this.miMaxBg05,
						this.miDivisionOfColorScale,
						this.toolStripSeparator9,
						this.miZoom,
						this.miNumOfTiles,
						this.miCellArrangement,
						this.miReverselyDisplay,
						this.miPreset,
						this.toolStripSeparator10,
						this.toolStripMenuItem1,
						this.toolStripMenuItem2,
						this.miPositionOfRoiInfo,
						this.miTitleFormat,
						this.toolStripSeparator11,
						this.miStatusBar,
						this.miToolbox,
						this.miShowMenu,
						this.miScreen2_3,
						this.toolStripSeparator15,
						this.miAnimationFrame,
						this.miAnimationScale});
			this.miView.Name = "miView";
			this.miView.Text = "View";
			// 
			// toolStripMenuItemTrim
			// 
			this.toolStripMenuItemTrim.Name = "toolStripMenuItemTrim";
			this.toolStripMenuItemTrim.Text = "Trim XY...";
			this.toolStripMenuItemTrim.Click += new System.EventHandler(this.miTrim_Click);
			// 
			// toolStripMenuItemReslice
			// 
			this.toolStripMenuItemReslice.Name = "toolStripMenuItemReslice";
			this.toolStripMenuItemReslice.Text = "Reslice into isotropic";
			this.toolStripMenuItemReslice.Click += new System.EventHandler(this.toolStripMenuItemReslice_Click);
			// 
			// toolStripMenuItemSaveAsDrView
			// 
			this.toolStripMenuItemSaveAsDrView.Name = "toolStripMenuItemSaveAsDrView";
			this.toolStripMenuItemSaveAsDrView.Text = "Save as Dr.View...";
			this.toolStripMenuItemSaveAsDrView.Click += new System.EventHandler(this.toolStripMenuItemSaveAsDrView_Click);
			// 
			// toolStripMenuItemReverseZ
			// 
			this.toolStripMenuItemReverseZ.Name = "toolStripMenuItemReverseZ";
			this.toolStripMenuItemReverseZ.Text = "Reverse Z";
			this.toolStripMenuItemReverseZ.Click += new System.EventHandler(this.miReverseZ_Click);
			// 
			// toolStripMenuItemBonConv
			// 
			this.toolStripMenuItemBonConv.Name = "toolStripMenuItemBonConv";
			this.toolStripMenuItemBonConv.Text = "Bon conversion";
			this.toolStripMenuItemBonConv.Click += new System.EventHandler(this.toolStripMenuItemBonConv_Click);
			// 
			// miRefresh
			// 
			this.miRefresh.Name = "miRefresh";
			this.miRefresh.ShortcutKeys = System.Windows.Forms.Keys.F5;
			this.miRefresh.Text = "Refresh";
			this.miRefresh.Click += new System.EventHandler(this.display);
			// 
			// miInterpolation
			// 
			this.miInterpolation.CheckOnClick = true;
			this.miInterpolation.Name = "miInterpolation";
			this.miInterpolation.Text = "Interpolation";
			this.miInterpolation.Click += new System.EventHandler(this.display);
			// 
			// miTrim2
			// 
			this.miTrim2.Name = "miTrim2";
			this.miTrim2.Text = "Trim XY (2)...";
			this.miTrim2.Click += new System.EventHandler(this.miTrim2_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			// 
			// miPunchOut
			// 
			this.miPunchOut.Name = "miPunchOut";
			this.miPunchOut.Text = "Punch out ROI";
			this.miPunchOut.Click += new System.EventHandler(this.miPunchOut_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			// 
			// miMedian
			// 
			this.miMedian.Name = "miMedian";
			this.miMedian.Text = "Median (XYZ)";
			this.miMedian.Click += new System.EventHandler(this.miMedian_Click);
			// 
			// miOthers
			// 
			this.miOthers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.miTest10timesDisplay,
						this.toolStripMenuItem7,
						this.toolStripSeparator24,
						this.miRotationDegradationTest,
						this.toolStripMenuItem6});
			this.miOthers.Name = "miOthers";
			this.miOthers.Text = "Others";
			// 
			// miTitleFormat
			// 
			this.miTitleFormat.Name = "miTitleFormat";
			this.miTitleFormat.Text = "Title format...";
			this.miTitleFormat.Click += new System.EventHandler(this.miTitleFormat_Click);
			// 
			// miTrimZ
			// 
			this.miTrimZ.Name = "miTrimZ";
			this.miTrimZ.Text = "Trim Z...";
			this.miTrimZ.Click += new System.EventHandler(this.miTrimZ_Click);
			// 
			// miStatusBar
			// 
			this.miStatusBar.CheckOnClick = true;
			this.miStatusBar.CheckState = System.Windows.Forms.CheckState.Checked;
			this.miStatusBar.Checked = true;
			this.miStatusBar.Name = "miStatusBar";
			this.miStatusBar.Text = "Status bar";
			this.miStatusBar.Click += new System.EventHandler(this.miStatusBar_Click);
			// 
			// statusBar
			// 
			this.statusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.lbStatus,
						this.lblFirstSlice,
						this.lblZoom,
						this.toolStripStatusLabel1});
			this.statusBar.Location = new System.Drawing.Point(0, 678);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(1000, 22);
			// 
			// lbStatus
			// 
			this.lbStatus.Name = "lbStatus";
			this.lbStatus.Size = new System.Drawing.Size(700, 17);
			this.lbStatus.Spring = true;
			this.lbStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// miSaveAsEcat7old
			// 
			this.miSaveAsEcat7old.Name = "miSaveAsEcat7old";
			this.miSaveAsEcat7old.Text = "Save as ECAT7 (old)...";
			this.miSaveAsEcat7old.Click += new System.EventHandler(this.miSaveAsEcat7old_Click);
			// 
			// miReslice1mm
			// 
			this.miReslice1mm.Name = "miReslice1mm";
			this.miReslice1mm.Text = "Reslice 1 mm";
			this.miReslice1mm.Click += new System.EventHandler(this.miReslice1mm_Click);
			// 
			// miSaveAsAnalyze
			// 
			this.miSaveAsAnalyze.Name = "miSaveAsAnalyze";
			this.miSaveAsAnalyze.Text = "Save as Analyze...";
			this.miSaveAsAnalyze.Click += new System.EventHandler(this.miSaveAsAnalyze_Click);
			// 
			// miNormalize
			// 
			this.miNormalize.Name = "miNormalize";
			this.miNormalize.Text = "Normalize";
			this.miNormalize.Click += new System.EventHandler(this.miNormalize_Click);
			// 
			// miCopyRoiValue
			// 
			this.miCopyRoiValue.Name = "miCopyRoiValue";
			this.miCopyRoiValue.Text = "Copy ROI value";
			// 
			// btTrimZlower
			// 
			this.btTrimZlower.Name = "btTrimZlower";
			this.btTrimZlower.Text = "Trim Z (lower)...";
			this.btTrimZlower.Click += new System.EventHandler(this.btTrimZlower_Click);
			// 
			// miShiftRotate
			// 
			this.miShiftRotate.Name = "miShiftRotate";
			this.miShiftRotate.Text = "Shift/Rotate...";
			this.miShiftRotate.Click += new System.EventHandler(this.miShiftRotate_Click);
			// 
			// miMedianXY
			// 
			this.miMedianXY.Name = "miMedianXY";
			this.miMedianXY.Text = "Median (XY)";
			this.miMedianXY.Click += new System.EventHandler(this.miMedianXY_Click);
			// 
			// miTrimF
			// 
			this.miTrimF.Name = "miTrimF";
			this.miTrimF.Text = "Trim frames...";
			this.miTrimF.Click += new System.EventHandler(this.miTrimF_Click);
			// 
			// miResliceZ
			// 
			this.miResliceZ.Name = "miResliceZ";
			this.miResliceZ.Text = "Reslice...";
			this.miResliceZ.Click += new System.EventHandler(this.miResliceZ_Click);
			// 
			// miClut
			// 
			this.miClut.Name = "miClut";
			this.miClut.Text = "Color table";
			// 
			// miEdit
			// 
			this.miEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.miUndo,
						this.miRedo,
						this.toolStripSeparator2,
						this.miEditRoi,
						this.miPasteRoi,
						this.miCopyRoiValue});
			this.miEdit.Name = "miEdit";
			this.miEdit.Text = "Edit";
			// 
			// miUndo
			// 
			this.miUndo.Name = "miUndo";
			this.miUndo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
			this.miUndo.Text = "Undo";
			this.miUndo.Click += new System.EventHandler(this.miUndo_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			// 
			// miNumOfTiles
			// 
			this.miNumOfTiles.Name = "miNumOfTiles";
			this.miNumOfTiles.Text = "Number of tiles...";
			this.miNumOfTiles.Click += new System.EventHandler(this.miTileChange_Click);
			// 
			// lblFirstSlice
			// 
			this.lblFirstSlice.IsLink = true;
			this.lblFirstSlice.Name = "lblFirstSlice";
			this.lblFirstSlice.Size = new System.Drawing.Size(64, 17);
			this.lblFirstSlice.Text = "First slice";
			this.lblFirstSlice.Click += new System.EventHandler(this.lblFirstSlice_Click);
			// 
			// lblZoom
			// 
			this.lblZoom.Name = "lblZoom";
			this.lblZoom.Size = new System.Drawing.Size(80, 17);
			this.lblZoom.Text = "Zoom";
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			// 
			// miPositionOfRoiInfo
			// 
			this.miPositionOfRoiInfo.Name = "miPositionOfRoiInfo";
			this.miPositionOfRoiInfo.Text = "Position of ROI info";
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.miLineColor,
						this.miTextColor});
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Text = "色";
			// 
			// miTextColor
			// 
			this.miTextColor.Name = "miTextColor";
			this.miTextColor.Text = "Text color";
			// 
			// miLineColor
			// 
			this.miLineColor.Name = "miLineColor";
			this.miLineColor.Text = "Line color";
			this.miLineColor.Click += new System.EventHandler(this.miLineColor_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.miFontOfScale,
						this.miFontOfTitle,
						this.miFontOfTable,
						this.miFontOfRoi,
						this.miFontOfSerialNumber,
						this.toolStripSeparator14,
						this.miFontClassical,
						this.miFontCool});
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Text = "フォント";
			// 
			// miFontOfScale
			// 
			this.miFontOfScale.Name = "miFontOfScale";
			this.miFontOfScale.Text = "Scale";
			this.miFontOfScale.Click += new System.EventHandler(this.miFont_Click);
			// 
			// miFontOfTitle
			// 
			this.miFontOfTitle.Name = "miFontOfTitle";
			this.miFontOfTitle.Text = "Title";
			this.miFontOfTitle.Click += new System.EventHandler(this.miFont_Click);
			// 
			// miFontOfTable
			// 
			this.miFontOfTable.Name = "miFontOfTable";
			this.miFontOfTable.Text = "Table";
			this.miFontOfTable.Click += new System.EventHandler(this.miFont_Click);
			// 
			// miFontOfRoi
			// 
			this.miFontOfRoi.Name = "miFontOfRoi";
			this.miFontOfRoi.Text = "ROI";
			this.miFontOfRoi.Click += new System.EventHandler(this.miFont_Click);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
			// 
			// miEditRoi
			// 
			this.miEditRoi.Name = "miEditRoi";
			this.miEditRoi.Text = "Edit ROI...";
			this.miEditRoi.Click += new System.EventHandler(this.miEditRoi_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.miMedian,
						this.miMedianXY,
						this.toolStripSeparator21,
						this.miGaussian,
						this.miGaussian3D,
						this.miGaussian3Dfft,
						this.miHann2Dfft});
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Text = "フィルタ";
			// 
			// miMax
			// 
			this.miMax.Name = "miMax";
			this.miMax.Text = "Max...";
			this.miMax.Click += new System.EventHandler(this.miMax_Click);
			// 
			// miMin
			// 
			this.miMin.Name = "miMin";
			this.miMin.Text = "Min...";
			this.miMin.Click += new System.EventHandler(this.miMin_Click);
			// 
			// miGrid
			// 
			this.miGrid.Name = "miGrid";
			this.miGrid.Text = "Grid";
			this.miGrid.Click += new System.EventHandler(this.miGrid_Click);
			// 
			// miFontOfSerialNumber
			// 
			this.miFontOfSerialNumber.Name = "miFontOfSerialNumber";
			this.miFontOfSerialNumber.Text = "Serial number";
			this.miFontOfSerialNumber.Click += new System.EventHandler(this.miFont_Click);
			// 
			// toolStripSeparator14
			// 
			this.toolStripSeparator14.Name = "toolStripSeparator14";
			// 
			// miFontClassical
			// 
			this.miFontClassical.Name = "miFontClassical";
			this.miFontClassical.Text = "Classical";
			this.miFontClassical.Click += new System.EventHandler(this.miFontClassical_Click);
			// 
			// miFontCool
			// 
			this.miFontCool.Name = "miFontCool";
			this.miFontCool.Text = "Cool";
			this.miFontCool.Click += new System.EventHandler(this.miFontCool_Click);
			// 
			// miScreen2_3
			// 
			this.miScreen2_3.Name = "miScreen2_3";
			this.miScreen2_3.Text = "Screen 2-3";
			this.miScreen2_3.Click += new System.EventHandler(this.miScreen2_3_Click);
			// 
			// toolStripSeparator15
			// 
			this.toolStripSeparator15.Name = "toolStripSeparator15";
			// 
			// miProperty
			// 
			this.miProperty.Name = "miProperty";
			this.miProperty.Text = "Property";
			this.miProperty.Click += new System.EventHandler(this.miProperty_Click);
			// 
			// toolStripMenuItem8
			// 
			this.toolStripMenuItem8.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.miMacroAxial,
						this.miMacroCoronal,
						this.miSagittal,
						this.toolStripSeparator23,
						this.miMarcoAxialB64,
						this.miMarcoCoronalB64,
						this.miMarcoSagittalB64});
			this.toolStripMenuItem8.Name = "toolStripMenuItem8";
			this.toolStripMenuItem8.Text = "マクロ";
			// 
			// miMacroAxial
			// 
			this.miMacroAxial.Name = "miMacroAxial";
			this.miMacroAxial.Text = "Axial";
			this.miMacroAxial.Click += new System.EventHandler(this.miMacroAxial_Click);
			// 
			// miRedo
			// 
			this.miRedo.Name = "miRedo";
			this.miRedo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
			this.miRedo.Text = "Redo";
			this.miRedo.Click += new System.EventHandler(this.miRedo_Click);
			// 
			// toolStripSeparator21
			// 
			this.toolStripSeparator21.Name = "toolStripSeparator21";
			// 
			// toolStripMenuItem10
			// 
			this.toolStripMenuItem10.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.toolStripMenuItemReslice,
						this.miReslice1mm,
						this.miResliceZ,
						this.miResliceAlongPresentSlice,
						this.toolStripMenuItemBonConv,
						this.miResizeTo2n});
			this.toolStripMenuItem10.Name = "toolStripMenuItem10";
			this.toolStripMenuItem10.Text = "リスライス";
			// 
			// scrollControlPanel
			// 
			this.scrollControlPanel.Location = new System.Drawing.Point(0, 0);
			this.scrollControlPanel.Name = "scrollControlPanel";
			this.scrollControlPanel.Size = new System.Drawing.Size(1, 1);
			// 
			// miAnimationFrame
			// 
			this.miAnimationFrame.Name = "miAnimationFrame";
			this.miAnimationFrame.Text = "Animation (frames)";
			this.miAnimationFrame.Click += new System.EventHandler(this.miTimer_Click);
			// 
			// timerAnimationFrame
			// 
			this.timerAnimationFrame.Interval = 200;
			this.timerAnimationFrame.Tick += new System.EventHandler(this.timerAnimationFrame_Tick);
			// 
			// miMacroCoronal
			// 
			this.miMacroCoronal.Name = "miMacroCoronal";
			this.miMacroCoronal.Text = "Coronal";
			this.miMacroCoronal.Click += new System.EventHandler(this.miMacroCoronal_Click);
			// 
			// miSagittal
			// 
			this.miSagittal.Name = "miSagittal";
			this.miSagittal.Text = "Sagittal";
			this.miSagittal.Click += new System.EventHandler(this.miSagittal_Click);
			// 
			// toolStripMenuItem9
			// 
			this.toolStripMenuItem9.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.toolStripMenuItemTrim,
						this.miTrim2,
						this.miTrimZ,
						this.btTrimZlower,
						this.miTrimZSymmetric,
						this.miTrimF});
			this.toolStripMenuItem9.Name = "toolStripMenuItem9";
			this.toolStripMenuItem9.Text = "トリミング";
			// 
			// toolStripSeparator22
			// 
			this.toolStripSeparator22.Name = "toolStripSeparator22";
			// 
			// toolStripMenuItem11
			// 
			this.toolStripMenuItem11.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.miReverseX,
						this.miReverseY,
						this.toolStripMenuItemReverseZ});
			this.toolStripMenuItem11.Name = "toolStripMenuItem11";
			this.toolStripMenuItem11.Text = "反転";
			// 
			// miMarcoAxialB64
			// 
			this.miMarcoAxialB64.Name = "miMarcoAxialB64";
			this.miMarcoAxialB64.Text = "Axial (B64)";
			this.miMarcoAxialB64.Click += new System.EventHandler(this.miMarcoAxialB64_Click);
			// 
			// miMarcoCoronalB64
			// 
			this.miMarcoCoronalB64.Name = "miMarcoCoronalB64";
			this.miMarcoCoronalB64.Text = "Coronal (B64)";
			this.miMarcoCoronalB64.Click += new System.EventHandler(this.miMarcoCoronalB64_Click);
			// 
			// miMarcoSagittalB64
			// 
			this.miMarcoSagittalB64.Name = "miMarcoSagittalB64";
			this.miMarcoSagittalB64.Text = "Sagittal (B64)";
			this.miMarcoSagittalB64.Click += new System.EventHandler(this.miMarcoSagittalB64_Click);
			// 
			// miAdaptiveRegionGrowingOld
			// 
			this.miAdaptiveRegionGrowingOld.Name = "miAdaptiveRegionGrowingOld";
			this.miAdaptiveRegionGrowingOld.Text = "Adaptive region growing (old)...";
			this.miAdaptiveRegionGrowingOld.Click += new System.EventHandler(this.miAdaptiveRegionGrowingOld_Click);
			// 
			// miPasteRoi
			// 
			this.miPasteRoi.Name = "miPasteRoi";
			this.miPasteRoi.Text = "Paste ROI";
			this.miPasteRoi.Click += new System.EventHandler(this.miPasteRoi_Click);
			// 
			// miAdaptiveRGInputOld
			// 
			this.miAdaptiveRGInputOld.Name = "miAdaptiveRGInputOld";
			this.miAdaptiveRGInputOld.Text = "Adaptive RG input (old)...";
			this.miAdaptiveRGInputOld.Click += new System.EventHandler(this.miAdaptiveRGInputOld_Click);
			// 
			// miGaussian
			// 
			this.miGaussian.Name = "miGaussian";
			this.miGaussian.Text = "Gaussian 2D...";
			this.miGaussian.Click += new System.EventHandler(this.miGaussian_Click);
			// 
			// BottomToolStripPanel
			// 
			this.BottomToolStripPanel.Location = new System.Drawing.Point(0, 0);
			this.BottomToolStripPanel.Name = "BottomToolStripPanel";
			this.BottomToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.BottomToolStripPanel.Size = new System.Drawing.Size(0, 0);
			// 
			// TopToolStripPanel
			// 
			this.TopToolStripPanel.Location = new System.Drawing.Point(0, 0);
			this.TopToolStripPanel.Name = "TopToolStripPanel";
			this.TopToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.TopToolStripPanel.Size = new System.Drawing.Size(0, 0);
			// 
			// RightToolStripPanel
			// 
			this.RightToolStripPanel.Location = new System.Drawing.Point(0, 0);
			this.RightToolStripPanel.Name = "RightToolStripPanel";
			this.RightToolStripPanel.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.RightToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.RightToolStripPanel.Size = new System.Drawing.Size(0, 0);
			// 
			// LeftToolStripPanel
			// 
			this.LeftToolStripPanel.Location = new System.Drawing.Point(0, 0);
			this.LeftToolStripPanel.Name = "LeftToolStripPanel";
			this.LeftToolStripPanel.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.LeftToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.LeftToolStripPanel.Size = new System.Drawing.Size(0, 0);
			// 
			// ContentPanel
			// 
			this.ContentPanel.Name = "ContentPanel";
			this.ContentPanel.Size = new System.Drawing.Size(150, 150);
			// 
			// panelMother
			// 
			this.panelMother.Controls.Add(this.panelMain);
			this.panelMother.Controls.Add(this.scrollControlPanel);
			this.panelMother.AutoScroll = true;
			this.panelMother.BackColor = System.Drawing.Color.Black;
			this.panelMother.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMother.Location = new System.Drawing.Point(236, 24);
			this.panelMother.Name = "panelMother";
			this.panelMother.Size = new System.Drawing.Size(764, 654);
			// 
			// panelMain
			// 
			this.panelMain.BackColor = System.Drawing.Color.Black;
			this.panelMain.Location = new System.Drawing.Point(0, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(600, 500);
			this.panelMain.Click += new System.EventHandler(this.pbMain_Click);
			this.panelMain.DoubleClick += new System.EventHandler(this.pbMain_DoubleClick);
			this.panelMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseDown);
			this.panelMain.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseMove);
			this.panelMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseUp);
			this.panelMain.Paint += new System.Windows.Forms.PaintEventHandler(this.panelMain_Paint);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.cbEnabledShiftRotation);
			this.groupBox4.Controls.Add(this.label4);
			this.groupBox4.Controls.Add(this.numShiftX);
			this.groupBox4.Controls.Add(this.numShiftY);
			this.groupBox4.Controls.Add(this.numShiftZ);
			this.groupBox4.Controls.Add(this.label5);
			this.groupBox4.Controls.Add(this.numRotateX);
			this.groupBox4.Controls.Add(this.numRotateY);
			this.groupBox4.Controls.Add(this.numRotateZ);
			this.groupBox4.Controls.Add(this.btApply);
			this.groupBox4.Location = new System.Drawing.Point(3, 3);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(200, 126);
			this.groupBox4.Text = "Shift / Rotation";
			// 
			// btApply
			// 
			this.btApply.Enabled = false;
			this.btApply.Location = new System.Drawing.Point(110, 14);
			this.btApply.Name = "btApply";
			this.btApply.Size = new System.Drawing.Size(84, 23);
			this.btApply.Text = "Apply";
			this.btApply.UseVisualStyleBackColor = true;
			this.btApply.Click += new System.EventHandler(this.btApply_Click);
			// 
			// cbEnabledShiftRotation
			// 
			this.cbEnabledShiftRotation.Location = new System.Drawing.Point(6, 16);
			this.cbEnabledShiftRotation.Name = "cbEnabledShiftRotation";
			this.cbEnabledShiftRotation.Size = new System.Drawing.Size(100, 20);
			this.cbEnabledShiftRotation.Text = "Enabled";
			this.cbEnabledShiftRotation.UseVisualStyleBackColor = true;
			this.cbEnabledShiftRotation.CheckedChanged += new System.EventHandler(this.cbEnabledShiftNRotation_CheckedChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(6, 82);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(100, 15);
			this.label5.Text = "Rotate x, y, z";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(6, 42);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 15);
			this.label4.Text = "Shift x, y, z";
			// 
			// numRotateZ
			// 
			this.numRotateZ.DecimalPlaces = 1;
			this.numRotateZ.Enabled = false;
			this.numRotateZ.Location = new System.Drawing.Point(132, 98);
			this.numRotateZ.Maximum = new decimal(new int[] {180, 0, 0, 0});
			this.numRotateZ.Minimum = new decimal(new int[] {180, 0, 0, -2147483648});
			this.numRotateZ.Name = "numRotateZ";
			this.numRotateZ.Size = new System.Drawing.Size(58, 19);
			this.numRotateZ.ValueChanged += new System.EventHandler(this.nudShiftNRotate_ValueChanged);
			// 
			// numRotateY
			// 
			this.numRotateY.DecimalPlaces = 1;
			this.numRotateY.Enabled = false;
			this.numRotateY.Location = new System.Drawing.Point(69, 98);
			this.numRotateY.Maximum = new decimal(new int[] {180, 0, 0, 0});
			this.numRotateY.Minimum = new decimal(new int[] {180, 0, 0, -2147483648});
			this.numRotateY.Name = "numRotateY";
			this.numRotateY.Size = new System.Drawing.Size(58, 19);
			this.numRotateY.ValueChanged += new System.EventHandler(this.nudShiftNRotate_ValueChanged);
			// 
			// numShiftZ
			// 
			this.numShiftZ.DecimalPlaces = 1;
			this.numShiftZ.Enabled = false;
			this.numShiftZ.Location = new System.Drawing.Point(132, 58);
			this.numShiftZ.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.numShiftZ.Minimum = new decimal(new int[] {1000, 0, 0, -2147483648});
			this.numShiftZ.Name = "numShiftZ";
			this.numShiftZ.Size = new System.Drawing.Size(58, 19);
			this.numShiftZ.ValueChanged += new System.EventHandler(this.nudShiftNRotate_ValueChanged);
			// 
			// numRotateX
			// 
			this.numRotateX.DecimalPlaces = 1;
			this.numRotateX.Enabled = false;
			this.numRotateX.Location = new System.Drawing.Point(6, 98);
			this.numRotateX.Maximum = new decimal(new int[] {180, 0, 0, 0});
			this.numRotateX.Minimum = new decimal(new int[] {180, 0, 0, -2147483648});
			this.numRotateX.Name = "numRotateX";
			this.numRotateX.Size = new System.Drawing.Size(58, 19);
			this.numRotateX.ValueChanged += new System.EventHandler(this.nudShiftNRotate_ValueChanged);
			// 
			// numShiftY
			// 
			this.numShiftY.DecimalPlaces = 1;
			this.numShiftY.Enabled = false;
			this.numShiftY.Location = new System.Drawing.Point(69, 58);
			this.numShiftY.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.numShiftY.Minimum = new decimal(new int[] {1000, 0, 0, -2147483648});
			this.numShiftY.Name = "numShiftY";
			this.numShiftY.Size = new System.Drawing.Size(58, 19);
			this.numShiftY.ValueChanged += new System.EventHandler(this.nudShiftNRotate_ValueChanged);
			// 
			// numShiftX
			// 
			this.numShiftX.DecimalPlaces = 1;
			this.numShiftX.Enabled = false;
			this.numShiftX.Location = new System.Drawing.Point(6, 58);
			this.numShiftX.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.numShiftX.Minimum = new decimal(new int[] {1000, 0, 0, -2147483648});
			this.numShiftX.Name = "numShiftX";
			this.numShiftX.Size = new System.Drawing.Size(58, 19);
			this.numShiftX.ValueChanged += new System.EventHandler(this.nudShiftNRotate_ValueChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.btCalc);
			this.groupBox3.Controls.Add(this.btMedian);
			this.groupBox3.Controls.Add(this.button1);
			this.groupBox3.Controls.Add(this.button2);
			this.groupBox3.Location = new System.Drawing.Point(3, 124);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(200, 76);
			this.groupBox3.Text = "Calculation";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.tbDiamoxCbf);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.tbCvrThreshold);
			this.groupBox2.Controls.Add(this.btCvr);
			this.groupBox2.Location = new System.Drawing.Point(3, 3);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(200, 118);
			this.groupBox2.Text = "CVR";
			// 
			// tbCvrThreshold
			// 
			this.tbCvrThreshold.Location = new System.Drawing.Point(80, 57);
			this.tbCvrThreshold.Name = "tbCvrThreshold";
			this.tbCvrThreshold.Size = new System.Drawing.Size(60, 19);
			// 
			// btCvr
			// 
			this.btCvr.Location = new System.Drawing.Point(6, 86);
			this.btCvr.Name = "btCvr";
			this.btCvr.Size = new System.Drawing.Size(100, 23);
			this.btCvr.Text = "CVR";
			this.btCvr.UseVisualStyleBackColor = true;
			this.btCvr.Click += new System.EventHandler(this.btCvr_Click);
			// 
			// tbDiamoxCbf
			// 
			this.tbDiamoxCbf.AllowDrop = true;
			this.tbDiamoxCbf.Location = new System.Drawing.Point(6, 34);
			this.tbDiamoxCbf.Name = "tbDiamoxCbf";
			this.tbDiamoxCbf.Size = new System.Drawing.Size(188, 19);
			this.tbDiamoxCbf.DragDrop += new System.Windows.Forms.DragEventHandler(this.tbDiamoxCbf_DragDrop);
			this.tbDiamoxCbf.DragEnter += new System.Windows.Forms.DragEventHandler(this.tbDiamoxCbf_DragEnter);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(6, 60);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(70, 15);
			this.label3.Text = "Threshold";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(6, 18);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(200, 15);
			this.label2.Text = "Diamox CBF (drop a file)";
			// 
			// miGaussian3D
			// 
			this.miGaussian3D.Name = "miGaussian3D";
			this.miGaussian3D.Text = "Gaussian 3D...";
			this.miGaussian3D.Click += new System.EventHandler(this.miGaussian3D_Click);
			// 
			// toolStripSeparator24
			// 
			this.toolStripSeparator24.Name = "toolStripSeparator24";
			// 
			// miReverseX
			// 
			this.miReverseX.Name = "miReverseX";
			this.miReverseX.Text = "Reverse X";
			this.miReverseX.Click += new System.EventHandler(this.miReverseX_Click);
			// 
			// miReverseY
			// 
			this.miReverseY.Name = "miReverseY";
			this.miReverseY.Text = "Reverse Y";
			this.miReverseY.Click += new System.EventHandler(this.miReverseY_Click);
			// 
			// miSaveAsNeurostat
			// 
			this.miSaveAsNeurostat.Name = "miSaveAsNeurostat";
			this.miSaveAsNeurostat.Text = "Save as NEUROSTAT...";
			this.miSaveAsNeurostat.Click += new System.EventHandler(this.miSaveAsNeurostat_Click);
			// 
			// miTest10timesDisplay
			// 
			this.miTest10timesDisplay.Name = "miTest10timesDisplay";
			this.miTest10timesDisplay.Text = "Display 10 times (mode 0/1)";
			this.miTest10timesDisplay.Click += new System.EventHandler(this.miTest10timesDisplay_Click);
			// 
			// miMask
			// 
			this.miMask.CheckOnClick = true;
			this.miMask.Name = "miMask";
			this.miMask.Text = "Mask";
			this.miMask.Click += new System.EventHandler(this.display);
			// 
			// miSaveMask
			// 
			this.miSaveMask.Name = "miSaveMask";
			this.miSaveMask.Text = "Save mask...";
			this.miSaveMask.Click += new System.EventHandler(this.miSaveMask_Click);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			// 
			// miOpenMask
			// 
			this.miOpenMask.Name = "miOpenMask";
			this.miOpenMask.Text = "Open mask...";
			this.miOpenMask.Click += new System.EventHandler(this.miOpenMask_Click);
			// 
			// miMaxBg05
			// 
			this.miMaxBg05.Name = "miMaxBg05";
			this.miMaxBg05.Text = "Max (tumor, BG 0.5)...";
			this.miMaxBg05.Click += new System.EventHandler(this.miMaxBg05_Click);
			// 
			// miSetRoiAtGravityCenter
			// 
			this.miSetRoiAtGravityCenter.Name = "miSetRoiAtGravityCenter";
			this.miSetRoiAtGravityCenter.Text = "Set ROI at gravity center";
			this.miSetRoiAtGravityCenter.Click += new System.EventHandler(this.miSetRoiAtGravityCenter_Click);
			// 
			// miMeanAllRoi
			// 
			this.miMeanAllRoi.Name = "miMeanAllRoi";
			this.miMeanAllRoi.Text = "Mean of all ROIs";
			this.miMeanAllRoi.Click += new System.EventHandler(this.miMeanAllRoi_Click);
			// 
			// miHistogram
			// 
			this.miHistogram.Name = "miHistogram";
			this.miHistogram.Text = "Histogram";
			this.miHistogram.Click += new System.EventHandler(this.miHistogram_Click);
			// 
			// miProjection
			// 
			this.miProjection.Name = "miProjection";
			this.miProjection.Text = "Projection movie...";
			this.miProjection.Click += new System.EventHandler(this.miProjection_Click);
			// 
			// miZoom
			// 
			this.miZoom.Name = "miZoom";
			this.miZoom.Text = "Zoom...";
			this.miZoom.Click += new System.EventHandler(this.miZoom_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.toolStripMenuItem9,
						this.toolStripMenuItem10,
						this.toolStripMenuItem11,
						this.toolStripSeparator4,
						this.miTransform,
						this.miShiftRotate,
						this.miPunchOut,
						this.miNormalize,
						this.miPolygon,
						this.miProjection});
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Text = "ツール";
			// 
			// toolStripMenuItem5
			// 
			this.toolStripMenuItem5.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.miSetRoiAtGravityCenter,
						this.miMeanAllRoi,
						this.miVoxelList,
						this.miHistogram,
						this.miHistogramRoi,
						this.toolStripSeparator22,
						this.miAdaptiveRegionGrowingOld,
						this.miAdaptiveRGInputOld});
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Text = "ROI";
			// 
			// miVoxelList
			// 
			this.miVoxelList.Name = "miVoxelList";
			this.miVoxelList.Text = "Voxel list";
			this.miVoxelList.Click += new System.EventHandler(this.miVoxelList_Click);
			// 
			// toolStripSeparator13
			// 
			this.toolStripSeparator13.Name = "toolStripSeparator13";
			// 
			// miOpenTalairach
			// 
			this.miOpenTalairach.Name = "miOpenTalairach";
			this.miOpenTalairach.Text = "Open Talairach...";
			this.miOpenTalairach.Click += new System.EventHandler(this.miOpenTalairach_Click);
			// 
			// miRotationDegradationTest
			// 
			this.miRotationDegradationTest.Name = "miRotationDegradationTest";
			this.miRotationDegradationTest.Text = "Rotation degradation test...";
			this.miRotationDegradationTest.Click += new System.EventHandler(this.miRotationDegradationTest_Click);
			// 
			// miDivisionOfColorScale
			// 
			this.miDivisionOfColorScale.Name = "miDivisionOfColorScale";
			this.miDivisionOfColorScale.Text = "Division of color scale...";
			this.miDivisionOfColorScale.Click += new System.EventHandler(this.miDivisionOfColorScale_Click);
			// 
			// toolStripMenuItem6
			// 
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			this.toolStripMenuItem6.Text = "テストパターン";
			this.toolStripMenuItem6.Click += new System.EventHandler(this.toolStripMenuItem6_Click);
			// 
			// toolStripSeparator23
			// 
			this.toolStripSeparator23.Name = "toolStripSeparator23";
			// 
			// miSaveAPicture
			// 
			this.miSaveAPicture.Name = "miSaveAPicture";
			this.miSaveAPicture.Text = "Save a picture...";
			this.miSaveAPicture.Click += new System.EventHandler(this.miSaveAPicture_Click);
			// 
			// miGaussian3Dfft
			// 
			this.miGaussian3Dfft.Name = "miGaussian3Dfft";
			this.miGaussian3Dfft.Text = "Gaussian 3D (FFT)...";
			this.miGaussian3Dfft.Click += new System.EventHandler(this.miGaussian3Dfft_Click);
			// 
			// tabControl2
			// 
			this.tabControl2.Controls.Add(this.tabPage1);
			this.tabControl2.Controls.Add(this.tabPage3);
			this.tabControl2.Controls.Add(this.tabPage2);
			this.tabControl2.Controls.Add(this.tabPage4);
			this.tabControl2.Controls.Add(this.tabPage6);
			this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl2.Name = "tabControl2";
			this.tabControl2.SelectedIndex = 0;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.groupBox2);
			this.tabPage3.Controls.Add(this.groupBox3);
			this.tabPage3.AutoScroll = true;
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Text = "Calc";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// tabPage4
			// 
			this.tabPage4.Controls.Add(this.lbFilter);
			this.tabPage4.Controls.Add(this.btUpdateFilterList);
			this.tabPage4.Controls.Add(this.btEditFilter);
			this.tabPage4.Controls.Add(this.btApplyFilterInRealSpace);
			this.tabPage4.Controls.Add(this.btApplyFilterInFourierSpace);
			this.tabPage4.Controls.Add(this.btCalcReverseFilter);
			this.tabPage4.Controls.Add(this.button3);
			this.tabPage4.AutoScroll = true;
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage4.Text = "Filter";
			this.tabPage4.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.groupBox1);
			this.tabPage2.Controls.Add(this.groupBox6);
			this.tabPage2.AutoScroll = true;
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Text = "RG";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// tabPage6
			// 
			this.tabPage6.Controls.Add(this.groupBox4);
			this.tabPage6.AutoScroll = true;
			this.tabPage6.Name = "tabPage6";
			this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage6.Text = "Image correction";
			this.tabPage6.UseVisualStyleBackColor = true;
			// 
			// panelLeftSide
			// 
			this.panelLeftSide.Controls.Add(this.panelOtherTabs);
			this.panelLeftSide.Controls.Add(this.panelCommonTab);
			this.panelLeftSide.AutoScroll = true;
			this.panelLeftSide.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeftSide.Location = new System.Drawing.Point(0, 24);
			this.panelLeftSide.Name = "panelLeftSide";
			this.panelLeftSide.Size = new System.Drawing.Size(236, 654);
			// 
			// panelOtherTabs
			// 
			this.panelOtherTabs.Controls.Add(this.tabControl2);
			this.panelOtherTabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelOtherTabs.Location = new System.Drawing.Point(0, 376);
			this.panelOtherTabs.Name = "panelOtherTabs";
			this.panelOtherTabs.Size = new System.Drawing.Size(236, 278);
			// 
			// panelCommonTab
			// 
			this.panelCommonTab.Controls.Add(this.tabControl3);
			this.panelCommonTab.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelCommonTab.Location = new System.Drawing.Point(0, 0);
			this.panelCommonTab.Name = "panelCommonTab";
			this.panelCommonTab.Size = new System.Drawing.Size(236, 376);
			// 
			// tabControl3
			// 
			this.tabControl3.Controls.Add(this.tabPage5);
			this.tabControl3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl3.Name = "tabControl3";
			this.tabControl3.SelectedIndex = 0;
			// 
			// tabPage5
			// 
			this.tabPage5.Controls.Add(this.panelACSD);
			this.tabPage5.Controls.Add(this.label1);
			this.tabPage5.Controls.Add(this.cbFrames);
			this.tabPage5.Controls.Add(this.btDyn);
			this.tabPage5.Controls.Add(this.lbVolumes);
			this.tabPage5.Controls.Add(this.btMul);
			this.tabPage5.Controls.Add(this.btCoreg);
			this.tabPage5.Controls.Add(this.button6);
			this.tabPage5.Controls.Add(this.button7);
			this.tabPage5.Controls.Add(this.btOptimizeN);
			this.tabPage5.Controls.Add(this.panel1);
			this.tabPage5.Controls.Add(this.panel2);
			this.tabPage5.Controls.Add(this.cbRoiShape);
			this.tabPage5.Controls.Add(this.cbRoiSize);
			this.tabPage5.Controls.Add(this.cbRoiAppearance);
			this.tabPage5.Controls.Add(this.chbDrawLN);
			this.tabPage5.Controls.Add(this.btScreenCapture);
			this.tabPage5.Controls.Add(this.btTac);
			this.tabPage5.AutoScroll = true;
			this.tabPage5.Name = "tabPage5";
			this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage5.Text = "Common";
			this.tabPage5.UseVisualStyleBackColor = true;
			this.tabPage5.Click += new System.EventHandler(this.tabPage5_Click);
			// 
			// btScreenCapture
			// 
			this.btScreenCapture.Location = new System.Drawing.Point(3, 312);
			this.btScreenCapture.Name = "btScreenCapture";
			this.btScreenCapture.Size = new System.Drawing.Size(105, 23);
			this.btScreenCapture.Text = "Screen capture";
			this.btScreenCapture.UseVisualStyleBackColor = true;
			this.btScreenCapture.Click += new System.EventHandler(this.btScreenCapture_Click);
			// 
			// panelACSD
			// 
			this.panelACSD.Controls.Add(this.btAxi);
			this.panelACSD.Controls.Add(this.btCor);
			this.panelACSD.Controls.Add(this.btSag);
			this.panelACSD.Location = new System.Drawing.Point(3, 3);
			this.panelACSD.Name = "panelACSD";
			this.panelACSD.Size = new System.Drawing.Size(214, 24);
			// 
			// btSag
			// 
			this.btSag.Location = new System.Drawing.Point(140, 2);
			this.btSag.Name = "btSag";
			this.btSag.Size = new System.Drawing.Size(64, 20);
			this.btSag.Text = "Sag";
			this.btSag.UseVisualStyleBackColor = true;
			this.btSag.Click += new System.EventHandler(this.btSag_Click);
			// 
			// btCor
			// 
			this.btCor.Location = new System.Drawing.Point(70, 2);
			this.btCor.Name = "btCor";
			this.btCor.Size = new System.Drawing.Size(64, 20);
			this.btCor.Text = "Cor";
			this.btCor.UseVisualStyleBackColor = true;
			this.btCor.Click += new System.EventHandler(this.btCor_Click);
			// 
			// btAxi
			// 
			this.btAxi.Checked = true;
			this.btAxi.Location = new System.Drawing.Point(0, 2);
			this.btAxi.Name = "btAxi";
			this.btAxi.Size = new System.Drawing.Size(64, 20);
			this.btAxi.TabStop = true;
			this.btAxi.Text = "Axi";
			this.btAxi.UseVisualStyleBackColor = true;
			this.btAxi.Click += new System.EventHandler(this.btAxi_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label6);
			this.panel1.Controls.Add(this.btSelectingMode);
			this.panel1.Controls.Add(this.btBoxMode);
			this.panel1.Controls.Add(this.btPolygonMode);
			this.panel1.Controls.Add(this.btLine);
			this.panel1.Controls.Add(this.miSeed);
			this.panel1.Location = new System.Drawing.Point(3, 150);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(214, 62);
			// 
			// miSeed
			// 
			this.miSeed.Location = new System.Drawing.Point(72, 38);
			this.miSeed.Name = "miSeed";
			this.miSeed.Size = new System.Drawing.Size(70, 20);
			this.miSeed.Text = "Seed";
			this.miSeed.UseVisualStyleBackColor = true;
			this.miSeed.Click += new System.EventHandler(this.miSeed_Click);
			// 
			// btLine
			// 
			this.btLine.Location = new System.Drawing.Point(0, 38);
			this.btLine.Name = "btLine";
			this.btLine.Size = new System.Drawing.Size(70, 20);
			this.btLine.Text = "Line";
			this.btLine.UseVisualStyleBackColor = true;
			this.btLine.Click += new System.EventHandler(this.btLine_Click);
			// 
			// btPolygonMode
			// 
			this.btPolygonMode.Location = new System.Drawing.Point(144, 16);
			this.btPolygonMode.Name = "btPolygonMode";
			this.btPolygonMode.Size = new System.Drawing.Size(70, 20);
			this.btPolygonMode.Text = "Polygon";
			this.btPolygonMode.UseVisualStyleBackColor = true;
			this.btPolygonMode.Click += new System.EventHandler(this.btPolygonMode_Click);
			// 
			// btBoxMode
			// 
			this.btBoxMode.Location = new System.Drawing.Point(72, 16);
			this.btBoxMode.Name = "btBoxMode";
			this.btBoxMode.Size = new System.Drawing.Size(70, 20);
			this.btBoxMode.Text = "Box";
			this.btBoxMode.UseVisualStyleBackColor = true;
			this.btBoxMode.Click += new System.EventHandler(this.btBox_Click);
			// 
			// btSelectingMode
			// 
			this.btSelectingMode.Checked = true;
			this.btSelectingMode.Location = new System.Drawing.Point(0, 16);
			this.btSelectingMode.Name = "btSelectingMode";
			this.btSelectingMode.Size = new System.Drawing.Size(70, 20);
			this.btSelectingMode.TabStop = true;
			this.btSelectingMode.Text = "Select";
			this.btSelectingMode.UseVisualStyleBackColor = true;
			this.btSelectingMode.Click += new System.EventHandler(this.btSelectingMouse_Click);
			// 
			// btRoiExtension
			// 
			this.btRoiExtension.Location = new System.Drawing.Point(102, 141);
			this.btRoiExtension.Name = "btRoiExtension";
			this.btRoiExtension.Size = new System.Drawing.Size(92, 23);
			this.btRoiExtension.Text = "Extension";
			this.btRoiExtension.UseVisualStyleBackColor = true;
			this.btRoiExtension.Click += new System.EventHandler(this.btRoiExtension_Click);
			// 
			// chbDrawLN
			// 
			this.chbDrawLN.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.chbDrawLN.FormattingEnabled = true;
			this.chbDrawLN.Location = new System.Drawing.Point(112, 284);
			this.chbDrawLN.Name = "chbDrawLN";
			this.chbDrawLN.Size = new System.Drawing.Size(105, 20);
			this.chbDrawLN.SelectedIndexChanged += new System.EventHandler(this.display);
			// 
			// cbRoiSize
			// 
			this.cbRoiSize.FormattingEnabled = true;
			this.cbRoiSize.Location = new System.Drawing.Point(112, 258);
			this.cbRoiSize.Name = "cbRoiSize";
			this.cbRoiSize.Size = new System.Drawing.Size(50, 20);
			this.cbRoiSize.TextChanged += new System.EventHandler(this.cbRoiSize_TextChanged);
			// 
			// cbRoiShape
			// 
			this.cbRoiShape.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbRoiShape.FormattingEnabled = true;
			this.cbRoiShape.Location = new System.Drawing.Point(3, 258);
			this.cbRoiShape.Name = "cbRoiShape";
			this.cbRoiShape.Size = new System.Drawing.Size(105, 20);
			this.cbRoiShape.SelectedIndexChanged += new System.EventHandler(this.display);
			// 
			// cbRoiAppearance
			// 
			this.cbRoiAppearance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbRoiAppearance.FormattingEnabled = true;
			this.cbRoiAppearance.Location = new System.Drawing.Point(3, 284);
			this.cbRoiAppearance.Name = "cbRoiAppearance";
			this.cbRoiAppearance.Size = new System.Drawing.Size(105, 20);
			this.cbRoiAppearance.SelectedIndexChanged += new System.EventHandler(this.display);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(6, 45);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(92, 23);
			this.button1.Text = "Average";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// cbFrames
			// 
			this.cbFrames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFrames.FormattingEnabled = true;
			this.cbFrames.Location = new System.Drawing.Point(48, 30);
			this.cbFrames.Name = "cbFrames";
			this.cbFrames.Size = new System.Drawing.Size(100, 20);
			this.cbFrames.SelectedIndexChanged += new System.EventHandler(this.display);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 33);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(42, 16);
			this.label1.Text = "Frame";
			// 
			// btTac
			// 
			this.btTac.Location = new System.Drawing.Point(112, 312);
			this.btTac.Name = "btTac";
			this.btTac.Size = new System.Drawing.Size(105, 23);
			this.btTac.Text = "TAC";
			this.btTac.UseVisualStyleBackColor = true;
			this.btTac.Click += new System.EventHandler(this.btTac_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.miSearch2);
			this.groupBox1.Controls.Add(this.btRGapply2);
			this.groupBox1.Location = new System.Drawing.Point(3, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(200, 52);
			this.groupBox1.Text = "Region growing";
			// 
			// btRGapply2
			// 
			this.btRGapply2.Location = new System.Drawing.Point(102, 18);
			this.btRGapply2.Name = "btRGapply2";
			this.btRGapply2.Size = new System.Drawing.Size(92, 23);
			this.btRGapply2.Text = "Apply...";
			this.btRGapply2.UseVisualStyleBackColor = true;
			this.btRGapply2.Click += new System.EventHandler(this.btRGapply2_Click);
			// 
			// miSearch2
			// 
			this.miSearch2.Location = new System.Drawing.Point(6, 18);
			this.miSearch2.Name = "miSearch2";
			this.miSearch2.Size = new System.Drawing.Size(92, 23);
			this.miSearch2.Text = "Search...";
			this.miSearch2.UseVisualStyleBackColor = true;
			this.miSearch2.Click += new System.EventHandler(this.miSearch2_Click);
			// 
			// btDelRoi
			// 
			this.btDelRoi.Location = new System.Drawing.Point(6, 91);
			this.btDelRoi.Name = "btDelRoi";
			this.btDelRoi.Size = new System.Drawing.Size(92, 23);
			this.btDelRoi.Text = "Delete (Del)";
			this.btDelRoi.UseVisualStyleBackColor = true;
			this.btDelRoi.Click += new System.EventHandler(this.btDelRoi_Click);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.btRoiLesion);
			this.groupBox5.Controls.Add(this.btRoiNormal);
			this.groupBox5.Controls.Add(this.btLnRatioCopy);
			this.groupBox5.Controls.Add(this.btRoiEdit);
			this.groupBox5.Controls.Add(this.btCopyAllRoi);
			this.groupBox5.Controls.Add(this.btPasteRoi);
			this.groupBox5.Controls.Add(this.btDelRoi);
			this.groupBox5.Controls.Add(this.btRoiClear);
			this.groupBox5.Controls.Add(this.btEsc);
			this.groupBox5.Controls.Add(this.btStatistics);
			this.groupBox5.Controls.Add(this.btRed);
			this.groupBox5.Controls.Add(this.btRoiExtension);
			this.groupBox5.Controls.Add(this.btScattergram);
			this.groupBox5.Location = new System.Drawing.Point(3, 3);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(200, 194);
			this.groupBox5.Text = "ROI";
			// 
			// btRoiLesion
			// 
			this.btRoiLesion.Location = new System.Drawing.Point(6, 16);
			this.btRoiLesion.Name = "btRoiLesion";
			this.btRoiLesion.Size = new System.Drawing.Size(92, 23);
			this.btRoiLesion.Text = "Lesion (L)";
			this.btRoiLesion.UseVisualStyleBackColor = true;
			this.btRoiLesion.Click += new System.EventHandler(this.btRoiLesion_Click);
			// 
			// btLnRatioCopy
			// 
			this.btLnRatioCopy.Location = new System.Drawing.Point(6, 41);
			this.btLnRatioCopy.Name = "btLnRatioCopy";
			this.btLnRatioCopy.Size = new System.Drawing.Size(92, 23);
			this.btLnRatioCopy.Text = "Copy L/N ratio";
			this.btLnRatioCopy.UseVisualStyleBackColor = true;
			this.btLnRatioCopy.Click += new System.EventHandler(this.btTnRatioCopy_Click);
			// 
			// btRoiNormal
			// 
			this.btRoiNormal.Location = new System.Drawing.Point(102, 16);
			this.btRoiNormal.Name = "btRoiNormal";
			this.btRoiNormal.Size = new System.Drawing.Size(92, 23);
			this.btRoiNormal.Text = "Normal (N)";
			this.btRoiNormal.UseVisualStyleBackColor = true;
			this.btRoiNormal.Click += new System.EventHandler(this.btRoiNormal_Click);
			// 
			// btCopyAllRoi
			// 
			this.btCopyAllRoi.Location = new System.Drawing.Point(6, 66);
			this.btCopyAllRoi.Name = "btCopyAllRoi";
			this.btCopyAllRoi.Size = new System.Drawing.Size(92, 23);
			this.btCopyAllRoi.Text = "Copy all ROIs";
			this.btCopyAllRoi.UseVisualStyleBackColor = true;
			this.btCopyAllRoi.Click += new System.EventHandler(this.btCopyAllRoi_Click);
			// 
			// btRoiEdit
			// 
			this.btRoiEdit.Location = new System.Drawing.Point(102, 41);
			this.btRoiEdit.Name = "btRoiEdit";
			this.btRoiEdit.Size = new System.Drawing.Size(92, 23);
			this.btRoiEdit.Text = "Edit";
			this.btRoiEdit.UseVisualStyleBackColor = true;
			this.btRoiEdit.Click += new System.EventHandler(this.btRoiEdit_Click);
			// 
			// btRoiClear
			// 
			this.btRoiClear.Location = new System.Drawing.Point(102, 91);
			this.btRoiClear.Name = "btRoiClear";
			this.btRoiClear.Size = new System.Drawing.Size(92, 23);
			this.btRoiClear.Text = "Clear all";
			this.btRoiClear.UseVisualStyleBackColor = true;
			this.btRoiClear.Click += new System.EventHandler(this.btRoiClear_Click);
			// 
			// btEsc
			// 
			this.btEsc.Location = new System.Drawing.Point(6, 116);
			this.btEsc.Name = "btEsc";
			this.btEsc.Size = new System.Drawing.Size(92, 23);
			this.btEsc.Text = "Esc";
			this.btEsc.UseVisualStyleBackColor = true;
			this.btEsc.Click += new System.EventHandler(this.btEsc_Click);
			// 
			// btPasteRoi
			// 
			this.btPasteRoi.Location = new System.Drawing.Point(102, 66);
			this.btPasteRoi.Name = "btPasteRoi";
			this.btPasteRoi.Size = new System.Drawing.Size(92, 23);
			this.btPasteRoi.Text = "Paste ROIs";
			this.btPasteRoi.UseVisualStyleBackColor = true;
			this.btPasteRoi.Click += new System.EventHandler(this.btPasteRoi_Click);
			// 
			// btStatistics
			// 
			this.btStatistics.Location = new System.Drawing.Point(102, 116);
			this.btStatistics.Name = "btStatistics";
			this.btStatistics.Size = new System.Drawing.Size(92, 23);
			this.btStatistics.Text = "Statistics";
			this.btStatistics.UseVisualStyleBackColor = true;
			this.btStatistics.Click += new System.EventHandler(this.btStatistics_Click);
			// 
			// miResliceAlongPresentSlice
			// 
			this.miResliceAlongPresentSlice.Name = "miResliceAlongPresentSlice";
			this.miResliceAlongPresentSlice.Text = "Reslice along present slice...";
			this.miResliceAlongPresentSlice.Click += new System.EventHandler(this.btReslice_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			// 
			// miToolbox
			// 
			this.miToolbox.CheckOnClick = true;
			this.miToolbox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.miToolbox.Checked = true;
			this.miToolbox.Name = "miToolbox";
			this.miToolbox.Text = "Toolbox";
			this.miToolbox.Click += new System.EventHandler(this.miToolbox_Click);
			// 
			// miShowMenu
			// 
			this.miShowMenu.CheckOnClick = true;
			this.miShowMenu.CheckState = System.Windows.Forms.CheckState.Checked;
			this.miShowMenu.Checked = true;
			this.miShowMenu.Name = "miShowMenu";
			this.miShowMenu.Text = "Menu";
			this.miShowMenu.Click += new System.EventHandler(this.miShowMenu_Click);
			// 
			// btOptimizeN
			// 
			this.btOptimizeN.Location = new System.Drawing.Point(149, 122);
			this.btOptimizeN.Name = "btOptimizeN";
			this.btOptimizeN.Size = new System.Drawing.Size(68, 23);
			this.btOptimizeN.Text = "Fit tiles";
			this.btOptimizeN.UseVisualStyleBackColor = true;
			this.btOptimizeN.Click += new System.EventHandler(this.btOptimizeN_Click);
			// 
			// miReverselyDisplay
			// 
			this.miReverselyDisplay.Name = "miReverselyDisplay";
			this.miReverselyDisplay.Text = "Reversely display";
			this.miReverselyDisplay.Click += new System.EventHandler(this.btReverse_Click);
			// 
			// btCalc
			// 
			this.btCalc.Location = new System.Drawing.Point(6, 18);
			this.btCalc.Name = "btCalc";
			this.btCalc.Size = new System.Drawing.Size(92, 23);
			this.btCalc.Text = "Subtract";
			this.btCalc.UseVisualStyleBackColor = true;
			this.btCalc.Click += new System.EventHandler(this.btCalc_Click);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(105, 146);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(98, 23);
			this.button3.Text = "button3";
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(102, 45);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(92, 23);
			this.button2.Text = "Average (sag)";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// btApplyFilterInFourierSpace
			// 
			this.btApplyFilterInFourierSpace.Location = new System.Drawing.Point(105, 121);
			this.btApplyFilterInFourierSpace.Name = "btApplyFilterInFourierSpace";
			this.btApplyFilterInFourierSpace.Size = new System.Drawing.Size(98, 23);
			this.btApplyFilterInFourierSpace.Text = "Apply (Fourier)";
			this.btApplyFilterInFourierSpace.UseVisualStyleBackColor = true;
			this.btApplyFilterInFourierSpace.Click += new System.EventHandler(this.btApplyFilter_Click);
			// 
			// btUpdateFilterList
			// 
			this.btUpdateFilterList.Location = new System.Drawing.Point(3, 96);
			this.btUpdateFilterList.Name = "btUpdateFilterList";
			this.btUpdateFilterList.Size = new System.Drawing.Size(98, 23);
			this.btUpdateFilterList.Text = "Update list";
			this.btUpdateFilterList.UseVisualStyleBackColor = true;
			this.btUpdateFilterList.Click += new System.EventHandler(this.btUpdateFilterList_Click);
			// 
			// lbFilter
			// 
			this.lbFilter.FormattingEnabled = true;
			this.lbFilter.IntegralHeight = false;
			this.lbFilter.Location = new System.Drawing.Point(3, 3);
			this.lbFilter.Name = "lbFilter";
			this.lbFilter.Size = new System.Drawing.Size(200, 90);
			// 
			// btCalcReverseFilter
			// 
			this.btCalcReverseFilter.Location = new System.Drawing.Point(3, 146);
			this.btCalcReverseFilter.Name = "btCalcReverseFilter";
			this.btCalcReverseFilter.Size = new System.Drawing.Size(98, 23);
			this.btCalcReverseFilter.Text = "Reverse filter";
			this.btCalcReverseFilter.UseVisualStyleBackColor = true;
			this.btCalcReverseFilter.Click += new System.EventHandler(this.calcReverseFilter_Click);
			// 
			// btEditFilter
			// 
			this.btEditFilter.Location = new System.Drawing.Point(105, 96);
			this.btEditFilter.Name = "btEditFilter";
			this.btEditFilter.Size = new System.Drawing.Size(98, 23);
			this.btEditFilter.Text = "Edit";
			this.btEditFilter.UseVisualStyleBackColor = true;
			this.btEditFilter.Click += new System.EventHandler(this.btEditFilter_Click);
			// 
			// btApplyFilterInRealSpace
			// 
			this.btApplyFilterInRealSpace.Location = new System.Drawing.Point(3, 121);
			this.btApplyFilterInRealSpace.Name = "btApplyFilterInRealSpace";
			this.btApplyFilterInRealSpace.Size = new System.Drawing.Size(98, 23);
			this.btApplyFilterInRealSpace.Text = "Apply (real)";
			this.btApplyFilterInRealSpace.UseVisualStyleBackColor = true;
			this.btApplyFilterInRealSpace.Click += new System.EventHandler(this.btApplyFilter_Click);
			// 
			// miTrimZSymmetric
			// 
			this.miTrimZSymmetric.Name = "miTrimZSymmetric";
			this.miTrimZSymmetric.Text = "Trim Z (symmetric)...";
			this.miTrimZSymmetric.Click += new System.EventHandler(this.miTrimZSymmetric_Click);
			// 
			// miResizeTo2n
			// 
			this.miResizeTo2n.Name = "miResizeTo2n";
			this.miResizeTo2n.Text = "Resize to 2^n";
			this.miResizeTo2n.Click += new System.EventHandler(this.bt2n_Click);
			// 
			// btMedian
			// 
			this.btMedian.Location = new System.Drawing.Point(102, 18);
			this.btMedian.Name = "btMedian";
			this.btMedian.Size = new System.Drawing.Size(92, 23);
			this.btMedian.Text = "Median 3x3x3";
			this.btMedian.UseVisualStyleBackColor = true;
			this.btMedian.Click += new System.EventHandler(this.btMedian_Click_1);
			// 
			// miHistogramRoi
			// 
			this.miHistogramRoi.Name = "miHistogramRoi";
			this.miHistogramRoi.Text = "Histogram (ROI)";
			this.miHistogramRoi.Click += new System.EventHandler(this.miHistogramRoi_Click);
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.btTbgdApply);
			this.groupBox6.Controls.Add(this.btTbgdBacth);
			this.groupBox6.Location = new System.Drawing.Point(3, 60);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(200, 52);
			this.groupBox6.Text = "Tbgd";
			// 
			// btTbgdApply
			// 
			this.btTbgdApply.Location = new System.Drawing.Point(6, 18);
			this.btTbgdApply.Name = "btTbgdApply";
			this.btTbgdApply.Size = new System.Drawing.Size(92, 23);
			this.btTbgdApply.Text = "Apply...";
			this.btTbgdApply.UseVisualStyleBackColor = true;
			this.btTbgdApply.Click += new System.EventHandler(this.btTbgdApply_Click);
			// 
			// btTbgdBacth
			// 
			this.btTbgdBacth.Location = new System.Drawing.Point(102, 18);
			this.btTbgdBacth.Name = "btTbgdBacth";
			this.btTbgdBacth.Size = new System.Drawing.Size(92, 23);
			this.btTbgdBacth.Text = "Batch...";
			this.btTbgdBacth.UseVisualStyleBackColor = true;
			this.btTbgdBacth.Click += new System.EventHandler(this.btTbgdBacth_Click);
			// 
			// miHann2Dfft
			// 
			this.miHann2Dfft.Name = "miHann2Dfft";
			this.miHann2Dfft.Text = "Hann 2D (FFT)";
			this.miHann2Dfft.Click += new System.EventHandler(this.miHann2Dfft_Click);
			// 
			// btDyn
			// 
			this.btDyn.Location = new System.Drawing.Point(156, 30);
			this.btDyn.Name = "btDyn";
			this.btDyn.Size = new System.Drawing.Size(60, 22);
			this.btDyn.Text = "Dyn";
			this.btDyn.UseVisualStyleBackColor = true;
			this.btDyn.Click += new System.EventHandler(this.btDyn_Click);
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.groupBox5);
			this.tabPage1.AutoScroll = true;
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Text = "ROI";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// button7
			// 
			this.button7.Location = new System.Drawing.Point(76, 122);
			this.button7.Name = "button7";
			this.button7.Size = new System.Drawing.Size(70, 23);
			this.button7.Text = "Slice +1";
			this.button7.UseVisualStyleBackColor = true;
			this.button7.Click += new System.EventHandler(this.button7_Click);
			// 
			// button6
			// 
			this.button6.Location = new System.Drawing.Point(3, 122);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(70, 23);
			this.button6.Text = "Slice -1";
			this.button6.UseVisualStyleBackColor = true;
			this.button6.Click += new System.EventHandler(this.button6_Click);
			// 
			// btMul
			// 
			this.btMul.Location = new System.Drawing.Point(156, 56);
			this.btMul.Name = "btMul";
			this.btMul.Size = new System.Drawing.Size(60, 22);
			this.btMul.Text = "Mul";
			this.btMul.UseVisualStyleBackColor = true;
			this.btMul.Click += new System.EventHandler(this.btMul_Click);
			// 
			// btCoreg
			// 
			this.btCoreg.Location = new System.Drawing.Point(156, 80);
			this.btCoreg.Name = "btCoreg";
			this.btCoreg.Size = new System.Drawing.Size(60, 23);
			this.btCoreg.Text = "Coreg";
			this.btCoreg.UseVisualStyleBackColor = true;
			this.btCoreg.Click += new System.EventHandler(this.btCoreg_Click);
			// 
			// btScattergram
			// 
			this.btScattergram.Location = new System.Drawing.Point(6, 166);
			this.btScattergram.Name = "btScattergram";
			this.btScattergram.Size = new System.Drawing.Size(92, 23);
			this.btScattergram.Text = "Scattergram";
			this.btScattergram.UseVisualStyleBackColor = true;
			this.btScattergram.Click += new System.EventHandler(this.btScattergram_Click);
			// 
			// miCellArrangement
			// 
			this.miCellArrangement.Name = "miCellArrangement";
			this.miCellArrangement.Text = "Cell arrangement...";
			this.miCellArrangement.Click += new System.EventHandler(this.miCellArrangement_Click);
			// 
			// miPreset
			// 
			this.miPreset.Name = "miPreset";
			this.miPreset.Text = "Preset (save layout)";
			this.miPreset.Click += new System.EventHandler(this.btSaveLayout_Click);
			// 
			// lbVolumes
			// 
			this.lbVolumes.FormattingEnabled = true;
			this.lbVolumes.IntegralHeight = false;
			this.lbVolumes.Location = new System.Drawing.Point(3, 56);
			this.lbVolumes.Name = "lbVolumes";
			this.lbVolumes.Size = new System.Drawing.Size(148, 60);
			this.lbVolumes.SelectedIndexChanged += new System.EventHandler(this.lbVolumes_SelectedIndexChanged);
			// 
			// miSaveAsEcat7
			// 
			this.miSaveAsEcat7.Name = "miSaveAsEcat7";
			this.miSaveAsEcat7.Text = "Save as ECAT7...";
			this.miSaveAsEcat7.Click += new System.EventHandler(this.miSaveAsEcat7_Click);
			// 
			// miAnimationScale
			// 
			this.miAnimationScale.Name = "miAnimationScale";
			this.miAnimationScale.Text = "Animation (scale)";
			this.miAnimationScale.Click += new System.EventHandler(this.miAnimationScale_Click);
			// 
			// timerAnimationScale
			// 
			this.timerAnimationScale.Interval = 100;
			this.timerAnimationScale.Tick += new System.EventHandler(this.timerAnimationScale_Tick);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			// 
			// miPolygon
			// 
			this.miPolygon.Name = "miPolygon";
			this.miPolygon.Text = "Polygon (isosurface STL)...";
			this.miPolygon.Click += new System.EventHandler(this.miPolygon_Click);
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
			// 
			// miNewDisplayMode
			// 
			this.miNewDisplayMode.CheckOnClick = true;
			this.miNewDisplayMode.Name = "miNewDisplayMode";
			this.miNewDisplayMode.Text = "New display mode";
			this.miNewDisplayMode.Click += new System.EventHandler(this.miNewDisplayMode_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.label7);
			this.panel2.Controls.Add(this.btNormalRoi);
			this.panel2.Location = new System.Drawing.Point(3, 214);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(214, 40);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(0, 0);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(120, 15);
			this.label7.Text = "Right button";
			// 
			// btNormalRoi
			// 
			this.btNormalRoi.Checked = true;
			this.btNormalRoi.Location = new System.Drawing.Point(0, 16);
			this.btNormalRoi.Name = "btNormalRoi";
			this.btNormalRoi.Size = new System.Drawing.Size(100, 20);
			this.btNormalRoi.TabStop = true;
			this.btNormalRoi.Text = "Normal ROI";
			this.btNormalRoi.UseVisualStyleBackColor = true;
			this.btNormalRoi.Click += new System.EventHandler(this.btNormalRoi_Click);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(0, 0);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(120, 15);
			this.label6.Text = "Left button";
			// 
			// toolStripMenuItem7
			// 
			this.toolStripMenuItem7.Name = "toolStripMenuItem7";
			this.toolStripMenuItem7.Text = "表示速度テスト";
			this.toolStripMenuItem7.Click += new System.EventHandler(this.toolStripMenuItem7_Click);
			// 
			// btRed
			// 
			this.btRed.Location = new System.Drawing.Point(6, 141);
			this.btRed.Name = "btRed";
			this.btRed.Size = new System.Drawing.Size(92, 23);
			this.btRed.Text = "9 ROIs";
			this.btRed.UseVisualStyleBackColor = true;
			this.btRed.Click += new System.EventHandler(this.btRed_Click);
			// 
			// ViewForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1000, 700);
			this.Controls.Add(this.panelMother);
			this.Controls.Add(this.panelLeftSide);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.menuStrip1);
			this.KeyPreview = true;
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "ViewForm";
			this.Text = "ViewForm";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewForm_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.numRotateZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numRotateY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numShiftZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numRotateX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numShiftY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numShiftX)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panelACSD.ResumeLayout(false);
			this.panelACSD.PerformLayout();
			this.tabPage5.ResumeLayout(false);
			this.tabPage5.PerformLayout();
			this.tabControl3.ResumeLayout(false);
			this.panelCommonTab.ResumeLayout(false);
			this.panelCommonTab.PerformLayout();
			this.panelOtherTabs.ResumeLayout(false);
			this.panelOtherTabs.PerformLayout();
			this.panelLeftSide.ResumeLayout(false);
			this.panelLeftSide.PerformLayout();
			this.tabPage6.ResumeLayout(false);
			this.tabPage6.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.tabPage4.ResumeLayout(false);
			this.tabPage4.PerformLayout();
			this.tabPage3.ResumeLayout(false);
			this.tabPage3.PerformLayout();
			this.tabControl2.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.panelMain.ResumeLayout(false);
			this.panelMain.PerformLayout();
			this.panelMother.ResumeLayout(false);
			this.panelMother.PerformLayout();
			this.scrollControlPanel.ResumeLayout(false);
			this.scrollControlPanel.PerformLayout();
			this.contextMenuStrip1.ResumeLayout(false);
			this.statusBar.ResumeLayout(false);
			this.statusBar.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
