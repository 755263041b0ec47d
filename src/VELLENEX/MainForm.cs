/*
 * Runs the main window: a menu that opens analysis and tool forms, a drop area that opens one
 * file, a list of volumes opened together, and a read-only log box. Single files and folders go
 * through the static Open. It sends folders to DicomConverterForm, and text files whose first line
 * is a macro header to Macro. Images go to openBitmap, and anything else is loaded as a Volume and
 * shown in a ViewForm. The list keeps each file's full path in its item Tag; drops, Load List and
 * the most-recent entry all feed openList, which fills the list and then opens every entry through
 * btOpenMulti. The path last opened by drop or list is written to Constants.Recent for the F1
 * item, and Report lets other code append to the log once the constructor has set Instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace VELLENEX
{
    public class MainForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private VELLENEX.MenuStripEx menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem miFile;
        private System.Windows.Forms.ToolStripMenuItem miAnalyze;
        private System.Windows.Forms.ToolStripMenuItem miTools;
        private System.Windows.Forms.ToolStripMenuItem miOthers;
        private System.Windows.Forms.ToolStripMenuItem miOpen;
        private System.Windows.Forms.ToolStripMenuItem miQuit;
        private System.Windows.Forms.ToolStripMenuItem miCbf;
        private System.Windows.Forms.ToolStripMenuItem miBatchReslicer;
        private System.Windows.Forms.ToolStripMenuItem miMerge;
        private System.Windows.Forms.ToolStripMenuItem imVoxelComparer;
        private System.Windows.Forms.ToolStripMenuItem miPhantom;
        private System.Windows.Forms.ToolStripMenuItem miCbfDemo;
        private System.Windows.Forms.ToolStripMenuItem miAbout;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.TextBox tbMain;
        private System.Windows.Forms.ToolStripMenuItem miEdit;
        private System.Windows.Forms.ToolStripMenuItem miSelectAll;
        private System.Windows.Forms.ToolStripMenuItem miCopy;
        private System.Windows.Forms.ToolStripMenuItem miClear;
        private System.Windows.Forms.ToolStripMenuItem miWindow;
        private System.Windows.Forms.ToolStripMenuItem miTopMost;
        private System.Windows.Forms.ToolStripMenuItem miDvConv;
        private System.Windows.Forms.ToolStripMenuItem miRegistration;
        private System.Windows.Forms.ToolStripMenuItem miDicomConverter;
        private System.Windows.Forms.ToolStripMenuItem miOpenByMmf;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.ToolStripMenuItem miTlePrepare;
        private System.Windows.Forms.ToolStripMenuItem miOpenMostRecent;
        private System.Windows.Forms.ToolStripMenuItem miPhantomMaker;
        private System.Windows.Forms.ToolStripMenuItem miOpenAppFolder;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem miTestForm;
        private System.Windows.Forms.ToolStripMenuItem miConfigulation;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem miOpenMultiCBF;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem miOpenMultiCBF2;
        private System.Windows.Forms.ToolStripMenuItem miGasCBFfloatFixed;
        private System.Windows.Forms.ToolStripMenuItem miGasCBFfloatFixedforNormal;
        private System.Windows.Forms.ToolStripMenuItem miCopyAll;
        private System.Windows.Forms.ToolStripMenuItem miMultimatrix;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Each item shows a volume's file name, sizes, pixel sizes and Nf, and stores the full
        /// path in its Tag; Tag is what duplicate checks, Save List and btOpenMulti use.
        /// </summary>
        private System.Windows.Forms.ListView lvMulti;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private VELLENEX.ToolStripEx toolStripEx1;
        private System.Windows.Forms.ToolStripButton btOpenMulti;
        private System.Windows.Forms.ToolStripButton btSaveList;
        private System.Windows.Forms.ToolStripButton btLoadList;
        private System.Windows.Forms.ToolStripButton btUp;
        private System.Windows.Forms.ToolStripButton btDown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem miCbfSteadyState;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton btClear;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem miOpenTempDir;
        private System.Windows.Forms.ToolStripMenuItem miDicomSorter;
        private System.Windows.Forms.ToolStripMenuItem miSubtraction;
        private System.Windows.Forms.ToolStripMenuItem miDicomToPRAformat;


        /// <summary>
        /// Set by the constructor and read by the static Report; until it is set, Report writes
        /// nothing.
        /// </summary>
        public static MainForm Instance;

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// 使用されているすべてのリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it was created, so a form without designer
            // components skips this step.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip1 = new VELLENEX.MenuStripEx();
            this.miFile = new System.Windows.Forms.ToolStripMenuItem();
            this.miOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.miOpenMostRecent = new System.Windows.Forms.ToolStripMenuItem();
            this.miOpenByMmf = new System.Windows.Forms.ToolStripMenuItem();
            this.miOpenMultiCBF = new System.Windows.Forms.ToolStripMenuItem();
            this.miOpenMultiCBF2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.miGasCBFfloatFixed = new System.Windows.Forms.ToolStripMenuItem();
            this.miGasCBFfloatFixedforNormal = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.miOpenAppFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.miOpenTempDir = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.miQuit = new System.Windows.Forms.ToolStripMenuItem();
            this.miEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.miSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.miCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.miClear = new System.Windows.Forms.ToolStripMenuItem();
            this.miCopyAll = new System.Windows.Forms.ToolStripMenuItem();
            this.miAnalyze = new System.Windows.Forms.ToolStripMenuItem();
            this.miCbfSteadyState = new System.Windows.Forms.ToolStripMenuItem();
            this.miCbf = new System.Windows.Forms.ToolStripMenuItem();
            this.miTools = new System.Windows.Forms.ToolStripMenuItem();
            this.miDicomConverter = new System.Windows.Forms.ToolStripMenuItem();
            this.miBatchReslicer = new System.Windows.Forms.ToolStripMenuItem();
            this.imVoxelComparer = new System.Windows.Forms.ToolStripMenuItem();
            this.miPhantomMaker = new System.Windows.Forms.ToolStripMenuItem();
            this.miPhantom = new System.Windows.Forms.ToolStripMenuItem();
            this.miCbfDemo = new System.Windows.Forms.ToolStripMenuItem();
            this.miDvConv = new System.Windows.Forms.ToolStripMenuItem();
            this.miRegistration = new System.Windows.Forms.ToolStripMenuItem();
            this.miTlePrepare = new System.Windows.Forms.ToolStripMenuItem();
            this.miMerge = new System.Windows.Forms.ToolStripMenuItem();
            this.miDicomSorter = new System.Windows.Forms.ToolStripMenuItem();
            this.miSubtraction = new System.Windows.Forms.ToolStripMenuItem();
            this.miDicomToPRAformat = new System.Windows.Forms.ToolStripMenuItem();
            this.miMultimatrix = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.miConfigulation = new System.Windows.Forms.ToolStripMenuItem();
            this.miWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.miTopMost = new System.Windows.Forms.ToolStripMenuItem();
            this.miOthers = new System.Windows.Forms.ToolStripMenuItem();
            this.miAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.miTestForm = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.tbMain = new System.Windows.Forms.TextBox();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lvMulti = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader4 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.toolStripEx1 = new VELLENEX.ToolStripEx();
            this.btOpenMulti = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.btUp = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.btDown = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btSaveList = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btLoadList = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.btClear = new System.Windows.Forms.ToolStripButton();
            this.menuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.toolStripEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.ClickThrough = true;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miFile,
            this.miEdit,
            this.miAnalyze,
            this.miTools,
            this.miWindow,
            this.miOthers});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(4, 1, 0, 1);
            this.menuStrip1.Size = new System.Drawing.Size(602, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // miFile
            // 
            this.miFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miOpen,
            this.miOpenMostRecent,
            this.miOpenByMmf,
            this.miOpenMultiCBF,
            this.miOpenMultiCBF2,
            this.toolStripMenuItem1,
            this.miGasCBFfloatFixed,
            this.miGasCBFfloatFixedforNormal,
            this.toolStripSeparator9,
            this.miOpenAppFolder,
            this.miOpenTempDir,
            this.toolStripSeparator8,
            this.miQuit});
            this.miFile.Name = "miFile";
            this.miFile.Size = new System.Drawing.Size(36, 22);
            this.miFile.Text = "&File";
            // 
            // miOpen
            // 
            this.miOpen.Name = "miOpen";
            this.miOpen.Size = new System.Drawing.Size(306, 22);
            this.miOpen.Text = "&Open";
            this.miOpen.Click += new System.EventHandler(this.miOpen_Click);
            // 
            // miOpenMostRecent
            // 
            this.miOpenMostRecent.Name = "miOpenMostRecent";
            this.miOpenMostRecent.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.miOpenMostRecent.Size = new System.Drawing.Size(306, 22);
            this.miOpenMostRecent.Text = "Open the most recent file";
            this.miOpenMostRecent.Click += new System.EventHandler(this.miOpenMostRecent_Click);
            // 
            // miOpenByMmf
            // 
            this.miOpenByMmf.Name = "miOpenByMmf";
            this.miOpenByMmf.Size = new System.Drawing.Size(306, 22);
            this.miOpenByMmf.Text = "Open a gas study by Multi-Matrix form";
            this.miOpenByMmf.Click += new System.EventHandler(this.miOpenByMmf_Click);
            // 
            // miOpenMultiCBF
            // 
            this.miOpenMultiCBF.Name = "miOpenMultiCBF";
            this.miOpenMultiCBF.Size = new System.Drawing.Size(306, 22);
            this.miOpenMultiCBF.Text = "Open Multi CBF";
            this.miOpenMultiCBF.Click += new System.EventHandler(this.miOpenMultiCBF_Click);
            // 
            // miOpenMultiCBF2
            // 
            this.miOpenMultiCBF2.Name = "miOpenMultiCBF2";
            this.miOpenMultiCBF2.Size = new System.Drawing.Size(306, 22);
            this.miOpenMultiCBF2.Text = "Open Multi CBF 2";
            this.miOpenMultiCBF2.Click += new System.EventHandler(this.miOpenMultiCBF2_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(306, 22);
            this.toolStripMenuItem1.Text = "Simply open a gas study by Multi-Matrix form";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // miGasCBFfloatFixed
            // 
            this.miGasCBFfloatFixed.Name = "miGasCBFfloatFixed";
            this.miGasCBFfloatFixed.Size = new System.Drawing.Size(306, 22);
            this.miGasCBFfloatFixed.Text = "Gas CBFfloat CBFfixed P";
            this.miGasCBFfloatFixed.Click += new System.EventHandler(this.miGasCBFfloatFixed_Click);
            // 
            // miGasCBFfloatFixedforNormal
            // 
            this.miGasCBFfloatFixedforNormal.Name = "miGasCBFfloatFixedforNormal";
            this.miGasCBFfloatFixedforNormal.Size = new System.Drawing.Size(306, 22);
            this.miGasCBFfloatFixedforNormal.Text = "Gas CBFfloat CBFfixed P for normal";
            this.miGasCBFfloatFixedforNormal.Click += new System.EventHandler(this.miGasCBFfloatFixedforNormal_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(303, 6);
            // 
            // miOpenAppFolder
            // 
            this.miOpenAppFolder.Name = "miOpenAppFolder";
            this.miOpenAppFolder.Size = new System.Drawing.Size(306, 22);
            this.miOpenAppFolder.Text = "Open Application Folder";
            this.miOpenAppFolder.Click += new System.EventHandler(this.miOpenAppFolder_Click);
            // 
            // miOpenTempDir
            // 
            this.miOpenTempDir.Name = "miOpenTempDir";
            this.miOpenTempDir.Size = new System.Drawing.Size(306, 22);
            this.miOpenTempDir.Text = "Open Temporay Directory";
            this.miOpenTempDir.Click += new System.EventHandler(this.miOpenTempDir_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(303, 6);
            // 
            // miQuit
            // 
            this.miQuit.Name = "miQuit";
            this.miQuit.Size = new System.Drawing.Size(306, 22);
            this.miQuit.Text = "&Quit";
            this.miQuit.Click += new System.EventHandler(this.miQuit_Click);
            // 
            // miEdit
            // 
            this.miEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miSelectAll,
            this.miCopy,
            this.miClear,
            this.miCopyAll});
            this.miEdit.Name = "miEdit";
            this.miEdit.Size = new System.Drawing.Size(37, 22);
            this.miEdit.Text = "&Edit";
            // 
            // miSelectAll
            // 
            this.miSelectAll.Name = "miSelectAll";
            this.miSelectAll.Size = new System.Drawing.Size(120, 22);
            this.miSelectAll.Text = "Select &All";
            this.miSelectAll.Click += new System.EventHandler(this.miSelectAll_Click);
            // 
            // miCopy
            // 
            this.miCopy.Name = "miCopy";
            this.miCopy.Size = new System.Drawing.Size(120, 22);
            this.miCopy.Text = "&Copy";
            this.miCopy.Click += new System.EventHandler(this.miCopy_Click);
            // 
            // miClear
            // 
            this.miClear.Name = "miClear";
            this.miClear.Size = new System.Drawing.Size(120, 22);
            this.miClear.Text = "C&lear";
            this.miClear.Click += new System.EventHandler(this.miClear_Click);
            // 
            // miCopyAll
            // 
            this.miCopyAll.Name = "miCopyAll";
            this.miCopyAll.Size = new System.Drawing.Size(120, 22);
            this.miCopyAll.Text = "Copy All";
            this.miCopyAll.Click += new System.EventHandler(this.miCopyAll_Click);
            // 
            // miAnalyze
            // 
            this.miAnalyze.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miCbfSteadyState,
            this.miCbf});
            this.miAnalyze.Name = "miAnalyze";
            this.miAnalyze.Size = new System.Drawing.Size(57, 22);
            this.miAnalyze.Text = "&Analyze";
            // 
            // miCbfSteadyState
            // 
            this.miCbfSteadyState.Name = "miCbfSteadyState";
            this.miCbfSteadyState.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.miCbfSteadyState.Size = new System.Drawing.Size(181, 22);
            this.miCbfSteadyState.Text = "CBF &steady-state";
            this.miCbfSteadyState.Click += new System.EventHandler(this.miCbfSteadyState_Click);
            // 
            // miCbf
            // 
            this.miCbf.Name = "miCbf";
            this.miCbf.Size = new System.Drawing.Size(181, 22);
            this.miCbf.Text = "&CBF dynamic";
            this.miCbf.Click += new System.EventHandler(this.miCbf_Click);
            // 
            // miTools
            // 
            this.miTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDicomConverter,
            this.miBatchReslicer,
            this.imVoxelComparer,
            this.miPhantomMaker,
            this.miPhantom,
            this.miCbfDemo,
            this.miDvConv,
            this.miRegistration,
            this.miTlePrepare,
            this.miMerge,
            this.miDicomSorter,
            this.miSubtraction,
            this.miDicomToPRAformat,
            this.miMultimatrix,
            this.toolStripSeparator3,
            this.miConfigulation});
            this.miTools.Name = "miTools";
            this.miTools.Size = new System.Drawing.Size(45, 22);
            this.miTools.Text = "&Tools";
            // 
            // miDicomConverter
            // 
            this.miDicomConverter.Name = "miDicomConverter";
            this.miDicomConverter.Size = new System.Drawing.Size(207, 22);
            this.miDicomConverter.Text = "&Dicom Converter";
            this.miDicomConverter.Click += new System.EventHandler(this.miDicomConverter_Click);
            // 
            // miBatchReslicer
            // 
            this.miBatchReslicer.Name = "miBatchReslicer";
            this.miBatchReslicer.Size = new System.Drawing.Size(207, 22);
            this.miBatchReslicer.Text = "&Batch Reslicer";
            this.miBatchReslicer.Click += new System.EventHandler(this.miBatchReslicer_Click);
            // 
            // imVoxelComparer
            // 
            this.imVoxelComparer.Name = "imVoxelComparer";
            this.imVoxelComparer.Size = new System.Drawing.Size(207, 22);
            this.imVoxelComparer.Text = "&Voxel Comparer";
            this.imVoxelComparer.Click += new System.EventHandler(this.miVoxelComparer_Click);
            // 
            // miPhantomMaker
            // 
            this.miPhantomMaker.Name = "miPhantomMaker";
            this.miPhantomMaker.Size = new System.Drawing.Size(207, 22);
            this.miPhantomMaker.Text = "&Phantom Maker";
            this.miPhantomMaker.Click += new System.EventHandler(this.miPhantomMaker_Click);
            // 
            // miPhantom
            // 
            this.miPhantom.Name = "miPhantom";
            this.miPhantom.Size = new System.Drawing.Size(207, 22);
            this.miPhantom.Text = "(retired) Make a &Phantom";
            this.miPhantom.Click += new System.EventHandler(this.miPhantom_Click);
            // 
            // miCbfDemo
            // 
            this.miCbfDemo.Name = "miCbfDemo";
            this.miCbfDemo.Size = new System.Drawing.Size(207, 22);
            this.miCbfDemo.Text = "CB&F NLS Demo";
            this.miCbfDemo.Click += new System.EventHandler(this.miCbfDemo_Click);
            // 
            // miDvConv
            // 
            this.miDvConv.Name = "miDvConv";
            this.miDvConv.Size = new System.Drawing.Size(207, 22);
            this.miDvConv.Text = "D&V Convertor";
            this.miDvConv.Click += new System.EventHandler(this.miDvConv_Click);
            // 
            // miRegistration
            // 
            this.miRegistration.Name = "miRegistration";
            this.miRegistration.Size = new System.Drawing.Size(207, 22);
            this.miRegistration.Text = "&Registration";
            this.miRegistration.Click += new System.EventHandler(this.miRegistration_Click);
            // 
            // miTlePrepare
            // 
            this.miTlePrepare.Name = "miTlePrepare";
            this.miTlePrepare.Size = new System.Drawing.Size(207, 22);
            this.miTlePrepare.Text = "&TLE Preperation";
            this.miTlePrepare.Click += new System.EventHandler(this.miTlePrepare_Click);
            // 
            // miMerge
            // 
            this.miMerge.Name = "miMerge";
            this.miMerge.Size = new System.Drawing.Size(207, 22);
            this.miMerge.Text = "&Merge";
            this.miMerge.Click += new System.EventHandler(this.miMerge_Click);
            // 
            // miDicomSorter
            // 
            this.miDicomSorter.Name = "miDicomSorter";
            this.miDicomSorter.Size = new System.Drawing.Size(207, 22);
            this.miDicomSorter.Text = "Dicom Sorter";
            this.miDicomSorter.Click += new System.EventHandler(this.miDicomSorter_Click);
            // 
            // miSubtraction
            // 
            this.miSubtraction.Name = "miSubtraction";
            this.miSubtraction.Size = new System.Drawing.Size(207, 22);
            this.miSubtraction.Text = "Subtraction";
            this.miSubtraction.Click += new System.EventHandler(this.miSubtraction_Click);
            // 
            // miDicomToPRAformat
            // 
            this.miDicomToPRAformat.Name = "miDicomToPRAformat";
            this.miDicomToPRAformat.Size = new System.Drawing.Size(207, 22);
            this.miDicomToPRAformat.Text = "DICOM to PRAformat form";
            this.miDicomToPRAformat.Click += new System.EventHandler(this.miDicomToPRAformat_Click);
            // 
            // miMultimatrix
            // 
            this.miMultimatrix.Name = "miMultimatrix";
            this.miMultimatrix.Size = new System.Drawing.Size(207, 22);
            this.miMultimatrix.Text = "(retired) Multimatrix";
            this.miMultimatrix.Click += new System.EventHandler(this.miMultimatrixRetired_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(204, 6);
            // 
            // miConfigulation
            // 
            this.miConfigulation.Name = "miConfigulation";
            this.miConfigulation.ShortcutKeys = System.Windows.Forms.Keys.F12;
            this.miConfigulation.Size = new System.Drawing.Size(207, 22);
            this.miConfigulation.Text = "&Configuration";
            this.miConfigulation.Click += new System.EventHandler(this.miConfigulation_Click);
            // 
            // miWindow
            // 
            this.miWindow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miTopMost});
            this.miWindow.Name = "miWindow";
            this.miWindow.Size = new System.Drawing.Size(55, 22);
            this.miWindow.Text = "&Window";
            // 
            // miTopMost
            // 
            this.miTopMost.CheckOnClick = true;
            this.miTopMost.Name = "miTopMost";
            this.miTopMost.Size = new System.Drawing.Size(118, 22);
            this.miTopMost.Text = "&Top most";
            this.miTopMost.Click += new System.EventHandler(this.miTopMost_Click);
            // 
            // miOthers
            // 
            this.miOthers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAbout,
            this.toolStripSeparator4,
            this.miTestForm});
            this.miOthers.Name = "miOthers";
            this.miOthers.Size = new System.Drawing.Size(51, 22);
            this.miOthers.Text = "&Others";
            // 
            // miAbout
            // 
            this.miAbout.Name = "miAbout";
            this.miAbout.Size = new System.Drawing.Size(147, 22);
            this.miAbout.Text = "&About";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(144, 6);
            // 
            // miTestForm
            // 
            this.miTestForm.Name = "miTestForm";
            this.miTestForm.ShortcutKeys = System.Windows.Forms.Keys.F11;
            this.miTestForm.Size = new System.Drawing.Size(147, 22);
            this.miTestForm.Text = "&Test Form";
            this.miTestForm.Click += new System.EventHandler(this.miTestForm_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // tbMain
            // 
            this.tbMain.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tbMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tbMain.Location = new System.Drawing.Point(0, 167);
            this.tbMain.Margin = new System.Windows.Forms.Padding(2);
            this.tbMain.Multiline = true;
            this.tbMain.Name = "tbMain";
            this.tbMain.ReadOnly = true;
            this.tbMain.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbMain.Size = new System.Drawing.Size(602, 249);
            this.tbMain.TabIndex = 1;
            this.tbMain.WordWrap = false;
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.SelectedPath = "E:\\Yamada_DiamoxP\\";
            this.folderBrowserDialog1.ShowNewFolderButton = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 96);
            this.label1.TabIndex = 2;
            this.label1.Text = "Drop here\r\nto open\r\nsingle file";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(162, 143);
            this.panel1.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lvMulti);
            this.panel2.Controls.Add(this.toolStripEx1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(162, 24);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(440, 143);
            this.panel2.TabIndex = 4;
            // 
            // lvMulti
            // 
            this.lvMulti.AllowDrop = true;
            this.lvMulti.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this.lvMulti.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvMulti.FullRowSelect = true;
            this.lvMulti.Location = new System.Drawing.Point(0, 25);
            this.lvMulti.MultiSelect = false;
            this.lvMulti.Name = "lvMulti";
            this.lvMulti.Size = new System.Drawing.Size(440, 118);
            this.lvMulti.TabIndex = 0;
            this.lvMulti.UseCompatibleStateImageBehavior = false;
            this.lvMulti.View = System.Windows.Forms.View.Details;
            this.lvMulti.DragDrop += new System.Windows.Forms.DragEventHandler(this.lvMulti_DragDrop);
            this.lvMulti.DragEnter += new System.Windows.Forms.DragEventHandler(this.lvMulti_DragEnter);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Filename";
            this.columnHeader1.Width = 138;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Nx Ny Nz";
            this.columnHeader2.Width = 97;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Px Py Pz";
            this.columnHeader3.Width = 127;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Nf";
            // 
            // toolStripEx1
            // 
            this.toolStripEx1.ClickThrough = true;
            this.toolStripEx1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btOpenMulti,
            this.toolStripSeparator5,
            this.btUp,
            this.toolStripSeparator6,
            this.btDown,
            this.toolStripSeparator2,
            this.btSaveList,
            this.toolStripSeparator1,
            this.btLoadList,
            this.toolStripSeparator7,
            this.btClear});
            this.toolStripEx1.Location = new System.Drawing.Point(0, 0);
            this.toolStripEx1.Name = "toolStripEx1";
            this.toolStripEx1.Size = new System.Drawing.Size(440, 25);
            this.toolStripEx1.TabIndex = 1;
            this.toolStripEx1.Text = "toolStripEx1";
            // 
            // btOpenMulti
            // 
            this.btOpenMulti.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btOpenMulti.Image = ((System.Drawing.Image)(resources.GetObject("btOpenMulti.Image")));
            this.btOpenMulti.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btOpenMulti.Name = "btOpenMulti";
            this.btOpenMulti.Size = new System.Drawing.Size(35, 22);
            this.btOpenMulti.Text = "Open";
            this.btOpenMulti.Click += new System.EventHandler(this.btOpenMulti_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // btUp
            // 
            this.btUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btUp.Image = ((System.Drawing.Image)(resources.GetObject("btUp.Image")));
            this.btUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btUp.Name = "btUp";
            this.btUp.Size = new System.Drawing.Size(23, 22);
            this.btUp.Text = "up";
            this.btUp.Click += new System.EventHandler(this.btUp_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // btDown
            // 
            this.btDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btDown.Image = ((System.Drawing.Image)(resources.GetObject("btDown.Image")));
            this.btDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btDown.Name = "btDown";
            this.btDown.Size = new System.Drawing.Size(35, 22);
            this.btDown.Text = "down";
            this.btDown.Click += new System.EventHandler(this.btDown_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // btSaveList
            // 
            this.btSaveList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btSaveList.Image = ((System.Drawing.Image)(resources.GetObject("btSaveList.Image")));
            this.btSaveList.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btSaveList.Name = "btSaveList";
            this.btSaveList.Size = new System.Drawing.Size(57, 22);
            this.btSaveList.Text = "Save List";
            this.btSaveList.Click += new System.EventHandler(this.btSaveList_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // btLoadList
            // 
            this.btLoadList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btLoadList.Image = ((System.Drawing.Image)(resources.GetObject("btLoadList.Image")));
            this.btLoadList.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btLoadList.Name = "btLoadList";
            this.btLoadList.Size = new System.Drawing.Size(56, 22);
            this.btLoadList.Text = "Load List";
            this.btLoadList.Click += new System.EventHandler(this.btLoadList_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // btClear
            // 
            this.btClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btClear.Image = ((System.Drawing.Image)(resources.GetObject("btClear.Image")));
            this.btClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btClear.Name = "btClear";
            this.btClear.Size = new System.Drawing.Size(36, 22);
            this.btClear.Text = "Clear";
            this.btClear.Click += new System.EventHandler(this.btClear_Click);
            // 
            // MainForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(602, 416);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tbMain);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(100, 100);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "VELLENEX";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.toolStripEx1.ResumeLayout(false);
            this.toolStripEx1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Instance is assigned only after InitializeComponent, so tbMain exists before any Report
        /// can reach writeLine.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            Instance = this;
            DirectoryInfo tempDir = new DirectoryInfo(Constants.TempDir);
            // Constants.TempDir is created here if missing, so later code can write into it
            // without checking.
            if (!tempDir.Exists)
            {
                tempDir.Create();
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The first command-line argument is the executable path, and its last write time is
            // shown as the build date in the welcome line.
            FileInfo fi = new FileInfo(Environment.GetCommandLineArgs()[0]);
            // This welcome line is written before Config.Load, so it is filtered by whatever
            // Config report settings are in place before loading.
            Report("Welcome! VELLENEX, PET Research Assistant (" + fi.LastWriteTime.ToShortDateString() + " version)");
            Config.Load();
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Shown fires after the window first appears, so the test form opens on top of an
            // already visible main window.
            if (Config.DirectlyOpenTestForm)
            {
                miTestForm.PerformClick();
            }
        }

        private void MainForm_DragDrop(object sender, DragEventArgs e)
        {
            this.Activate();
            // Only the first of several dropped paths is used.
            string[] path = (string[])e.Data.GetData(DataFormats.FileDrop);
            // The path is recorded before opening, so F1 can reopen it even if Open then throws.
            saveRecentPath(path[0]);
            Open(path[0]);
        }

        private void MainForm_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted; other drag data gets no drop effect.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.All : DragDropEffects.None;
        }

        private void lvMulti_DragDrop(object sender, DragEventArgs e)
        {
            this.Activate();
            string[] path = (string[])e.Data.GetData(DataFormats.FileDrop);
            // As with the form drop, only the first dropped path is used.
            openList(path[0]);
        }

        /// <summary>
        /// A path ending in ".txt" (case-sensitive) is read as a list with one volume path per
        /// line; any other path is taken as a single volume file.
        /// </summary>
        private void openList(string path)
        {
            List<string> pathList = new List<string>();
            if (path.EndsWith(".txt"))
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(path))
                {
                    string dir = "";
                    List<string> ls = new List<string>();
                    while (!sr.EndOfStream)
                    {
                        ls.Add(sr.ReadLine());
                    }
                    // List files either hold full paths or bare names relative to the list's own
                    // folder. Only the first line is tested for a backslash (or a rooted path, as
                    // Save List writes on Linux), and that choice is applied to every line.
                    if (ls.Count > 0 && !(ls[0].Contains('\\') || Path.IsPathRooted(ls[0])))
                    {
                        // Example: a list in folder D holding the line "b" yields D + "\b". Lines
                        // that already hold a backslash keep their own path because dir stays
                        // empty.
                        dir = Path.GetDirectoryName(path) + @"\";
                    }
                    foreach (string p in ls)
                    {
                        // Blank lines are skipped, so a trailing empty line in the file adds
                        // nothing.
                        if (p != "") pathList.Add(dir + p);
                    }
                }
            }
            else
            {
                pathList.Add(path);
            }
            // Every Volume is constructed before any duplicate check, so each listed file is read
            // even if it is already in the list.
            pathList.ConvertAll(x => new Volume(x)).ForEach(v =>
                {
                    ListViewItem lvi = new ListViewItem(new string[] { System.IO.Path.GetFileName(v.Fullpath), string.Format("{0} {1} {2}", v.Nx, v.Ny, v.Nz), string.Format("{0:f2} {1:f2} {2:f2}", v.Px, v.Py, v.Pz), string.Format("{0}", v.Nf) });
                    lvi.Tag = v.Fullpath;
                    // Duplicates are matched by full path against the Tags already listed. The
                    // return only leaves the lambda for this volume, so the remaining volumes are
                    // still added.
                    if (lvMulti.Items.Cast<ListViewItem>().Any(item => v.Fullpath == (item.Tag as string)))
                    {
                        MessageBox.Show("Already registered file.");
                        return;
                    }
                    else
                    {
                        lvMulti.Items.Add(lvi);
                    }
                }
            );
            // The list or file path itself becomes the recent entry, and miOpenMostRecent sends
            // ".txt" paths back here.
            saveRecentPath(path);
            // After every load the whole list, including items added earlier, is opened at once in
            // a ViewForm.
            btOpenMulti.PerformClick();
        }

        private void lvMulti_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.All : DragDropEffects.None;
        }

        /// <summary>
        /// Open has already matched the header on the first line; this reads the second line as the
        /// mode and runs the matching block on the remaining lines. File names in the macro are
        /// resolved against the macro's own folder.
        /// </summary>
        public static void Macro(string filename)
        {
            string dir = Path.GetDirectoryName(filename);
            using (StreamReader sr = new StreamReader(filename))
            {
                // Skips the header line that Open checked.
                sr.ReadLine();
                string s = sr.ReadLine();
                if (s == "Transform")
                {
                    while (!sr.EndOfStream)
                    {
                        string st = sr.ReadLine();
                        // Transform lines are "command filename" split on single spaces; unknown
                        // commands are ignored.
                        string[] ss = st.Split(' ');
                        if (ss[0] == "Gaussian5mm")
                        {
                            Volume m1 = new Volume(dir + "\\" + ss[1]);
                            Volume m = m1.Gaussian2D(5.0, 5);
                            // The result is written next to the source with "g5" appended to its
                            // name.
                            m.SaveAsPRAformat(dir + "\\" + ss[1] + "g5");
                        }
                        if (ss[0] == "512to168+G5")
                        {
                            Volume m1 = new Volume(dir + "\\" + ss[1]);
                            // Example: Px = 0.5 gives DNp = 0.5 × 512 / 168 ≈ 1.524, and that
                            // value is passed to Reslice2 for axes 0 and 1 after smoothing.
                            double DNp = m1.Px * 512.0f / 168.0f;
                            Volume m = m1.Gaussian2D(5.0, 5).Reslice2(0, DNp).Reslice2(1, DNp);
                            m.SaveAsPRAformat(dir + "\\" + ss[1] + "g5");
                        }
                    }
                }
                if (s == "MultiMatrixFusion")
                {
                    List<Volume> lv = new List<Volume>();
                    while (!sr.EndOfStream)
                    {
                        string st = sr.ReadLine();
                        // Fusion lines are "filename,a,b,c,d,e,f"; the six numbers are parsed with
                        // the current culture and passed to Volume.Transform in order.
                        string[] ss = st.Split(',');
                        Volume m1 = new Volume(dir + "\\" + ss[0]);
                        Volume m = m1.Transform(double.Parse(ss[1]), double.Parse(ss[2]), double.Parse(ss[3]), double.Parse(ss[4]), double.Parse(ss[5]), double.Parse(ss[6]));
                        lv.Add(m);
                    }
                    new ViewForm(lv.ToArray()).Show();
                }
                if (s == "Subtraction")
                {
                    List<Volume> lv = new List<Volume>();
                    // Exactly two lines are read here, and each volume is transformed before being
                    // passed to SubtractionForm.Subtraction.
                    for (int i = 0; i < 2; i++)
                    {
                        string st = sr.ReadLine();
                        string[] ss = st.Split(',');
                        Volume m1 = new Volume(dir + "\\" + ss[0]);
                        lv.Add(m1.Transform(double.Parse(ss[1]), double.Parse(ss[2]), double.Parse(ss[3]), double.Parse(ss[4]), double.Parse(ss[5]), double.Parse(ss[6])));
                    }
                    new ViewForm(SubtractionForm.Subtraction(lv)).Show();
                }
            }
        }

        /// <summary>
        /// The recent file is overwritten each time, so it only ever holds the latest path.
        /// </summary>
        private static void saveRecentPath(string path)
        {
            using (StreamWriter sw = new StreamWriter(Constants.Recent, false))
            {
                sw.WriteLine(path);
            }
        }

        public static void Open(string path)
        {
            // A folder is handed to DicomConverterForm; no volume is opened here in that case.
            if (Directory.Exists(path))
            {
                DicomConverterForm f = new DicomConverterForm(path);
                f.Show();
            }
            else
            {
                // The first line is read as text even from binary files; only an exact match to
                // one of the three headers is treated as a macro.
                using (StreamReader sr = new StreamReader(path))
                {
                    string s = sr.ReadLine();
                    // The reader is disposed before Macro opens the same file again.
                    if (s == "VELLENEXMacro" || s == "VPMacro" || s == "QuadViewMacro")
                    {
                        Macro(path);
                        return;
                    }
                }
                {
                    Volume m;
                    // The extension is lowercased so ".JPG" and ".jpg" both go through openBitmap;
                    // ".tiff" is not in the list and falls through to Volume.
                    string s = Path.GetExtension(path).ToLower();
                    if (s == ".jpg" || s == ".jpeg" || s == ".bmp" || s == ".tif")
                    {
                        m = openBitmap(path);
                    }
                    else
                    {
                        m = new Volume(path);
                    }
                    if (m.Vd != null) Open(m); // 単独の DICOM ファイルはメッセージだけで画像を持たない
                }
            }
        }

        /// <summary>
        /// Wraps one volume into a one-element array so it opens in the same viewer used for
        /// multiple volumes.
        /// </summary>
        public static void Open(Volume matrix)
        {
            new ViewForm(new Volume[] { matrix }).Show();
        }

        private void miOpen_Click(object sender, EventArgs e)
        {
            // openFileDialog1 is shared with Load List, which sets a ".txt" filter, so the filter
            // is reset here every time.
            openFileDialog1.Filter = "All Files|*.*";
            DialogResult dr = openFileDialog1.ShowDialog();
            if (dr == DialogResult.OK)
            {
                Open(openFileDialog1.FileName);
            }
        }

        /// <summary>
        /// Builds a one-slice, one-frame volume the size of the image, with the remaining size
        /// arguments set to 1, holding a grey value per pixel.
        /// </summary>
        private static Volume openBitmap(string path)
        {
            Bitmap b = new Bitmap(path);
            Volume v = new Volume(b.Width, b.Height, 1, 1, 1, 1, 1);
            v.Fullpath = path;
            for (int y = 0; y < v.Ny; y++)
            {
                for (int x = 0; x < v.Nx; x++)
                {
                    Color c = b.GetPixel(x, y);
                    // Weighted sum of the channels; a white pixel (255, 255, 255) gives about
                    // 255.0 and a pure red one about 76.2.
                    float f = 0.298912f * c.R + 0.586611f * c.G + 0.114478f * c.B;
                    v.SetFloatValue(0, x, y, 0, f);
                }
            }
            return v;
        }

        private void miQuit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void miAbout_Click(object sender, EventArgs e)
        {
            Assembly assm = Assembly.GetExecutingAssembly();
            Version v = assm.GetName().Version;
            // All four version parts are joined with dots, e.g. 1.2.3.4.
            string vs = v.Major + "." + v.Minor + "." + v.Build + "." + v.Revision;

            MessageBox.Show(
                "VELLENEX, PET Research Assistant\r\n" +
                "Version  " + vs + "\r\n" +
                "Copyright 2007-2010 Yamada Taro",
                "About VELLENEX, PET Research Assistant",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information
                );
        }

        private void miBatchReslicer_Click(object sender, EventArgs e)
        {
            new BatchReslicerFrom().Show();
        }

        private void miVoxelComparer_Click(object sender, EventArgs e)
        {
            new VoxelComparerForm().Show();
        }

        private void miPhantom_Click(object sender, EventArgs e)
        {
            new PhantomMakerForm().Show();
        }

        private void miCbfDemo_Click(object sender, EventArgs e)
        {
            new CbfGraphDemo().Show();
        }

        private void miMerge_Click(object sender, EventArgs e)
        {
            new MergeForm().Show();
        }

        /// <summary>
        /// The dynamic CBF item opens GasSlowBolus.
        /// </summary>
        private void miCbf_Click(object sender, EventArgs e)
        {
            new GasSlowBolus().Show();
        }

        private void miCbfSteadyState_Click(object sender, EventArgs e)
        {
            new CbfSteadyState().Show();
        }

        /// <summary>
        /// Callable from any thread and with any object, whose ToString is written; nothing is
        /// written before the form exists.
        /// </summary>
        public static void Report(object s)
        {
            if (Instance != null)
            {
                Instance.writeLine2(s.ToString());
            }
        }

        private void writeLine2(string s)
        {
            // Invoke runs writeLine on the form's UI thread and blocks the caller until the line
            // is appended.
            this.Invoke(new Action<string>(writeLine), new object[] { s });
        }

        /// <summary>
        /// This must be called by main thread.
        /// Use writeLine2() wrapper method for multi-threaded program.
        /// </summary>
        /// <param name="s"></param>
        private void writeLine(string s)
        {
            // Both the static WriteLineEnabled switch and Config.ReportEnabled must be true for
            // anything to be logged.
            if (WriteLineEnabled && Config.ReportEnabled)
            {
                if (Config.TimeStampWithReport)
                {
                    // The timestamp and a tab go in front of the message on the same line.
                    tbMain.AppendText(DateTime.Now.ToString("HH:mm:ss.fff\t"));
                }
                tbMain.AppendText(s + "\r\n");
                // DoEvents lets the text box repaint while long work keeps the UI thread busy.
                Application.DoEvents();
            }
        }

        private void miClear_Click(object sender, EventArgs e)
        {
            tbMain.Clear();
        }

        private void miSelectAll_Click(object sender, EventArgs e)
        {
            tbMain.Select(0, tbMain.TextLength); // Mono の SelectAll は何も選ばないことがあるので、全体を Select で選ぶ
        }

        private void miCopy_Click(object sender, EventArgs e)
        {
            // The SelectedText is copied as is; with no selection it is an empty string.
            Clipboard.SetText(tbMain.SelectedText);
        }

        private void miCopyAll_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(tbMain.Text);
        }

        private void miTopMost_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already toggled Checked before Click fires, so this reads the new
            // state.
            TopMost = ((ToolStripMenuItem)sender).Checked;
        }

        private void miDvConv_Click(object sender, EventArgs e)
        {
            new DvConvertorForm().Show();
        }

        private void miRegistration_Click(object sender, EventArgs e)
        {
            new RegistrationForm().Show();
        }

        private void miDicomConverter_Click(object sender, EventArgs e)
        {
            new DicomConverterForm().Show();
        }

        /// <summary>
        /// Loads three rest and three Diamox volumes from fixed folders, shifts the Diamox set by
        /// the difference between the two CenterG.prn points, and shows all six together. The
        /// dialog text is set but no dialog is shown.
        /// </summary>
        private void miOpenByMmf_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.Description = "Multi-Matrix Form: Select Rest Folder";
            string t6 = @"L:\DiamoxP2\23Patients\patient0529\";
            Volume v1 = new Volume(t6 + "CBFdata");
            Volume v2 = new Volume(t6 + "CBVdata");
            Volume v3 = new Volume(t6 + "Pdata");
            folderBrowserDialog1.Description = "Multi-Matrix Form: Select Diamox Folder";
            string t7 = @"L:\DiamoxP2\23Patients\patient0529dia\";
            Volume v4 = new Volume(t7 + "CBFdata");
            Volume v5 = new Volume(t7 + "CBVdata");
            Volume v6 = new Volume(t7 + "Pdata");
            int x1;
            int y1;
            using (StreamReader sr = new StreamReader(t6 + "CenterG.prn"))
            {
                x1 = int.Parse(sr.ReadLine());
                y1 = int.Parse(sr.ReadLine());
            }
            int x2;
            int y2;
            using (StreamReader sr = new StreamReader(t7 + "CenterG.prn"))
            {
                x2 = int.Parse(sr.ReadLine());
                y2 = int.Parse(sr.ReadLine());
            }
            // The pixel offset is divided by 1.3333 and rounded by adding 0.5 and truncating: x1 −
            // x2 = 10 gives 8, while −10 gives −7 because truncation goes toward zero.
            TMatrix tm = TMatrix.Move((int)((x1 - x2) / 1.3333f + 0.5f), (int)((y1 - y2) / 1.3333f + 0.5f), 0);
            v4 = v4.Transform(tm);
            v5 = v5.Transform(tm);
            v6 = v6.Transform(tm);
            {
                Volume[] ss = { v1, v2, v3, v4, v5, v6 };
                new ViewForm(ss).Show();
            }
        }

        private void miTlePrepare_Click(object sender, EventArgs e)
        {
            new TlePrepareForm().Show();
        }

        private void miOpenMostRecent_Click(object sender, EventArgs e)
        {
            try
            {
                string recentPath;
                using (StreamReader sr = new StreamReader(Constants.Recent))
                {
                    // Only the first line of the recent file is used.
                    recentPath = sr.ReadLine();
                }
                // List paths go back to openList so the list view is refilled; anything else goes
                // to Open.
                if (recentPath.EndsWith(".txt"))
                {
                    openList(recentPath);
                }
                else
                {
                    Open(recentPath);
                }
            }
            catch (FileNotFoundException)
            {
                MessageBox.Show("Recent record not found.");
            }
        }

        private void miOpenAppFolder_Click(object sender, EventArgs e)
        {
            ValvivioLib.OpenWithShell(Application.StartupPath);
        }

        private void miOpenTempDir_Click(object sender, EventArgs e)
        {
            ValvivioLib.OpenWithShell(Constants.TempDir);
        }

        private void miPhantomMaker_Click(object sender, EventArgs e)
        {
            new PhantomMakerForm().Show();
        }

        private void miConfigulation_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process p = ValvivioLib.OpenWithShell(Constants.ConfigFile);
            p.EnableRaisingEvents = true;
            // SynchronizingObject makes Exited run on this form's UI thread, so Config.Load runs
            // on the same thread as the rest of the form once the editor process exits.
            p.SynchronizingObject = this;
            p.Exited += (x, y) => { Config.Load(); };
        }

        private void miTestForm_Click(object sender, EventArgs e)
        {
            new Test().Show();
        }

        /// <summary>
        /// Global switch read by writeLine; clearing it silences Report for the whole program.
        /// </summary>
        public static bool WriteLineEnabled = true;

        private void miOpenMultiCBF_Click(object sender, EventArgs e)
        {
            // The callback receives a dropped folder and loads its CBFdata plus the CBFdata of the
            // same-named folder under P06 two levels up: for R\X\p, the second file is
            // R\P06\p\CBFdata.
            DragDrogForm dd = new DragDrogForm(path =>
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                Volume v1 = new Volume(path + @"\CBFdata");
                Volume v2 = new Volume(dir.Parent.Parent.FullName + @"\P06\" + dir.Name + @"\CBFdata");
                Volume[] vs = { v1, v2 };
                new ViewForm(vs).Show();
            }, "Drug and drop here a patient folder in \"FloatingP\" folder,\r\nthen \"CBFdata\" files in this folder and brothers\r\n(P06, P08 and P10) are opened\r\nusing MultiMatrixForm.");
            dd.Show();
        }

        private void miOpenMultiCBF2_Click(object sender, EventArgs e)
        {
            DragDrogForm dd = new DragDrogForm(path =>
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                Volume v1 = new Volume(path + @"\CBFdata");
                // Same as above, but the second volume comes from the DC_11Fix07 folder.
                Volume v2 = new Volume(dir.Parent.Parent.FullName + @"\DC_11Fix07\" + dir.Name + @"\CBFdata");
                Volume[] vs = { v1, v2 };
                new ViewForm(vs).Show();
            }, "Drug and drop here a patient folder in \"FloatingP\" folder,\r\nthen \"CBFdata\" files in this folder and brothers\r\n(P07) are opened\r\nusing MultiMatrixForm.");
            dd.Show();
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.SelectedPath = @"M:\DiamoxP2\DC_11Patients";
            folderBrowserDialog1.Description = "Multi-Matrix Form: Select Rest Folder";
            // Cancelling the dialog leaves without loading anything.
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) return;
            string t6 = folderBrowserDialog1.SelectedPath + "\\";
            Volume v1 = new Volume(t6 + "CBFdata");
            Volume v2 = new Volume(t6 + "Pdata");
            Volume[] ss = { v1, v2 };
            new ViewForm(ss).Show();
        }

        private void miGasCBFfloatFixed_Click(object sender, EventArgs e)
        {
            DragDrogForm dd = new DragDrogForm(path =>
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                Volume v1 = new Volume(path + @"\CBFdata");
                // The viewer gets three volumes: the dropped folder's CBFdata, the same-named
                // folder's CBFdata under DC_22_Fix07, then the dropped folder's Pdata.
                Volume v2 = new Volume(dir.Parent.Parent.FullName + @"\DC_22_Fix07\" + dir.Name + @"\CBFdata");
                Volume v3 = new Volume(path + @"\Pdata");
                Volume[] vs = { v1, v2, v3 };
                new ViewForm(vs).Show();
            }, "Drug and drop here a patient folder in \"DC_22_Float\" folder");
            dd.Show();
        }

        private void miGasCBFfloatFixedforNormal_Click(object sender, EventArgs e)
        {
            DragDrogForm dd = new DragDrogForm(path =>
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                Volume v1 = new Volume(path + @"\CBFdata");
                // Same layout as the previous handler, with the second volume taken from the fix07
                // folder.
                Volume v2 = new Volume(dir.Parent.Parent.FullName + @"\fix07\" + dir.Name + @"\CBFdata");
                Volume v3 = new Volume(path + @"\Pdata");
                Volume[] vs = { v1, v2, v3 };
                new ViewForm(vs).Show();
            }, "Drug and drop here a volunteer folder in \"float\" folder");
            dd.Show();
        }

        private void miMultimatrixRetired_Click(object sender, EventArgs e)
        {
            List<Volume> vv = new List<Volume>();
            // The callback adds a volume for each path it receives while the dialog is open.
            DragDrogForm dd = new DragDrogForm(path =>
                {
                    vv.Add(new Volume(path));
                }, "Drug and drop here a volume file");
            // ShowDialog blocks, so vv already holds every dropped volume when it returns; a
            // dialog closed with no drops opens nothing.
            dd.ShowDialog();
            if (vv.Count > 0)
            {
                new ViewForm(vv.ToArray()).Show();
            }
        }

        private void btUp_Click(object sender, EventArgs e)
        {
            if (lvMulti.SelectedIndices.Count == 0)
            {
                return;
            }
            // MultiSelect is off, so the first selected index is the only one.
            int i = lvMulti.SelectedIndices[0];
            if (i > 0)
            {
                ListViewItem lvi = lvMulti.Items[i];
                // The same ListViewItem is removed and reinserted one place up, so its Tag path
                // moves with it; index 0 stays put.
                lvMulti.Items.RemoveAt(i);
                lvMulti.Items.Insert(i - 1, lvi);
            }
        }

        private void btDown_Click(object sender, EventArgs e)
        {
            if (lvMulti.SelectedIndices.Count == 0)
            {
                return;
            }
            int i = lvMulti.SelectedIndices[0];
            // The last item stays put; any other item is swapped with the one below it.
            if (i < lvMulti.Items.Count - 1)
            {
                ListViewItem lvi = lvMulti.Items[i];
                lvMulti.Items.RemoveAt(i);
                lvMulti.Items.Insert(i + 1, lvi);
            }
        }

        /// <summary>
        /// The list order, as changed by up and down, is the order of the volumes passed to the
        /// viewer. Each volume is reloaded from its Tag path, and an empty list opens nothing.
        /// </summary>
        private void btOpenMulti_Click(object sender, EventArgs e)
        {
            List<Volume> vl = new List<Volume>();
            for (int i = 0; i < lvMulti.Items.Count; i++)
            {
                vl.Add(new Volume(lvMulti.Items[i].Tag.ToString()));
            }
            if (vl.Count > 0)
            {
                new ViewForm(vl.ToArray()).Show();
            }
        }

        private void btClear_Click(object sender, EventArgs e)
        {
            lvMulti.Items.Clear();
        }

        private void btSaveList_Click(object sender, EventArgs e)
        {
            saveFileDialog1.Filter = "List File|*.txt";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                using (StreamWriter sw = new StreamWriter(saveFileDialog1.FileName, false))
                {
                    foreach (ListViewItem lvi in lvMulti.Items)
                    {
                        // One full path per line, in list order, so a saved list reloads through
                        // openList's full-path case.
                        sw.WriteLine(lvi.Tag as string);
                    }
                }
            }
        }

        private void btLoadList_Click(object sender, EventArgs e)
        {
            // The filter set here persists on the shared dialog until miOpen resets it.
            openFileDialog1.Filter = "List File|*.txt";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                openList(openFileDialog1.FileName);
            }
        }

        private void miDicomSorter_Click(object sender, EventArgs e)
        {
            new DicomSorter().Show();
        }

        private void miSubtraction_Click(object sender, EventArgs e)
        {
            new SubtractionForm().Show();
        }

        private void miDicomToPRAformat_Click(object sender, EventArgs e)
        {
            // This item opens the same parameterless DicomConverterForm as the Dicom Converter
            // item.
            new DicomConverterForm().Show();
        }
    }
}
