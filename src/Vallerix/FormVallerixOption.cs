/*
 * A modal options dialog that edits a shared Option object through working copies and writes them
 * back only when OK is pressed. On load the font and colour entries are copied into
 * FontColorsTemp, and optionToForm fills the check boxes, path boxes, window preset rows and
 * toolbar rows from opt. The handlers change only these controls and FontColorsTemp. formToOption
 * then reads them back by row position into opt and sets the public OK flag. Cancel closes without
 * writing anything. The defaults button shows a fresh Option in the controls and leaves opt
 * untouched until OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Vallerix
{
    [Serializable]
    //==========================
    //ダイアログ（アプリの設定）
    //==========================
    public class FormVallerixOption : System.Windows.Forms.Form
    {

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button buttonDefault;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.ComboBox cbInterpolation;
        private System.Windows.Forms.CheckBox chbKana;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonChangeColor;
        private System.Windows.Forms.Button buttonChangeFont;
        private System.Windows.Forms.TextBox textBoxFontPreview;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBoxFont;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.CheckBox checkBoxToolBarTextExist;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderWC;
        private System.Windows.Forms.ColumnHeader columnHeaderWW;
        private System.Windows.Forms.ListView listViewWindow;
        private System.Windows.Forms.Button buttonChangeWindow;
        private System.Windows.Forms.Button buttonWhite;
        private System.Windows.Forms.GroupBox groupBoxBgColor;
        private System.Windows.Forms.Button buttonBlack;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.ListView listViewToolBarButtons;
        private System.Windows.Forms.ColumnHeader columnHeaderButtonName;
        private System.Windows.Forms.ColumnHeader columnHeaderButtonTipText;
        private System.Windows.Forms.ColumnHeader columnHeaderButtonVisible;
        private System.Windows.Forms.Button buttonChangeVisibility;
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.Button buttonDown;
        private System.Windows.Forms.GroupBox groupBoxInterpolation;

        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btMedconPath;
        private System.Windows.Forms.TextBox tbMedconPath;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btSelectDcmdjpegPath;
        private System.Windows.Forms.TextBox tbDcmdjpegPath;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.GroupBox groupBoxParentPath;
        private System.Windows.Forms.Button buttonSelectFolder;
        private System.Windows.Forms.TextBox tbSearchPath;

        private System.ComponentModel.Container components;
        /// <summary>
        /// Set to false on load and to true only after formToOption has run, so callers can tell
        /// whether opt was updated.
        /// </summary>
        public bool OK;

        /// <summary>
        /// Maps combo box positions to modes, so it must keep the same order as the cbInterpolation
        /// items. For example, index 1 is "Bilinear" and maps to InterpolationMode.Bilinear.
        /// </summary>
        List<InterpolationMode> interpolationModes = new List<InterpolationMode>
            {InterpolationMode.NearestNeighbor, InterpolationMode.Bilinear, InterpolationMode.Bicubic};

        /// <summary>
        /// The caller's settings object. It is written only by formToOption, and
        /// buttonDefault_Click swaps it out only for a moment.
        /// </summary>
        private Option opt;

        /// <summary>
        /// Working copy of the font and colour entries, indexed the same way as listBoxFont. The
        /// font and colour buttons change it, and it is copied into opt.FontColors only on OK.
        /// </summary>
        private FontAndColor[] FontColorsTemp;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btTemppath;
        private System.Windows.Forms.TextBox tbTempPath;

        public FormVallerixOption(Option o)
        {
            InitializeComponent();
            opt = o;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing == true && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Cancel button carries DialogResult.Cancel and is the form's CancelButton, so Esc or
        /// a click closes the dialog without calling formToOption. The OK button has no preset
        /// result and sets it in its own handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.buttonDefault = new System.Windows.Forms.Button();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBoxInterpolation = new System.Windows.Forms.GroupBox();
            this.cbInterpolation = new System.Windows.Forms.ComboBox();
            this.checkBoxToolBarTextExist = new System.Windows.Forms.CheckBox();
            this.chbKana = new System.Windows.Forms.CheckBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBoxBgColor = new System.Windows.Forms.GroupBox();
            this.buttonWhite = new System.Windows.Forms.Button();
            this.buttonBlack = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonChangeColor = new System.Windows.Forms.Button();
            this.buttonChangeFont = new System.Windows.Forms.Button();
            this.textBoxFontPreview = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.listBoxFont = new System.Windows.Forms.ListBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.buttonChangeWindow = new System.Windows.Forms.Button();
            this.listViewWindow = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderWC = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderWW = new System.Windows.Forms.ColumnHeader();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.buttonChangeVisibility = new System.Windows.Forms.Button();
            this.buttonUp = new System.Windows.Forms.Button();
            this.listViewToolBarButtons = new System.Windows.Forms.ListView();
            this.columnHeaderButtonVisible = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderButtonName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderButtonTipText = new System.Windows.Forms.ColumnHeader();
            this.buttonDown = new System.Windows.Forms.Button();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.groupBoxParentPath = new System.Windows.Forms.GroupBox();
            this.buttonSelectFolder = new System.Windows.Forms.Button();
            this.tbSearchPath = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btMedconPath = new System.Windows.Forms.Button();
            this.tbMedconPath = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btTemppath = new System.Windows.Forms.Button();
            this.tbTempPath = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btSelectDcmdjpegPath = new System.Windows.Forms.Button();
            this.tbDcmdjpegPath = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.tabPage1.SuspendLayout();
            this.groupBoxInterpolation.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBoxBgColor.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.groupBoxParentPath.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCancel.Location = new System.Drawing.Point(440, 380);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 28);
            this.buttonCancel.TabIndex = 21;
            this.buttonCancel.Text = "キャンセル";
            // 
            // buttonOK
            // 
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOK.Location = new System.Drawing.Point(336, 380);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(100, 28);
            this.buttonOK.TabIndex = 20;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonDefault
            // 
            this.buttonDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonDefault.Location = new System.Drawing.Point(16, 380);
            this.buttonDefault.Name = "buttonDefault";
            this.buttonDefault.Size = new System.Drawing.Size(204, 28);
            this.buttonDefault.TabIndex = 22;
            this.buttonDefault.Text = "デフォルトに戻す";
            this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBoxInterpolation);
            this.tabPage1.Controls.Add(this.checkBoxToolBarTextExist);
            this.tabPage1.Controls.Add(this.chbKana);
            this.tabPage1.Location = new System.Drawing.Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(524, 335);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "表示";
            // 
            // groupBoxInterpolation
            // 
            this.groupBoxInterpolation.Controls.Add(this.cbInterpolation);
            this.groupBoxInterpolation.Location = new System.Drawing.Point(8, 92);
            this.groupBoxInterpolation.Name = "groupBoxInterpolation";
            this.groupBoxInterpolation.Size = new System.Drawing.Size(177, 52);
            this.groupBoxInterpolation.TabIndex = 10;
            this.groupBoxInterpolation.TabStop = false;
            this.groupBoxInterpolation.Text = "補間法";
            // 
            // cbInterpolation
            // 
            this.cbInterpolation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInterpolation.ItemHeight = 12;
            this.cbInterpolation.Items.AddRange(new object[] {
            "Nearest Neighbor",
            "Bilinear",
            "Bicubic"});
            this.cbInterpolation.Location = new System.Drawing.Point(8, 20);
            this.cbInterpolation.Name = "cbInterpolation";
            this.cbInterpolation.Size = new System.Drawing.Size(136, 20);
            this.cbInterpolation.TabIndex = 5;
            // 
            // checkBoxToolBarTextExist
            // 
            this.checkBoxToolBarTextExist.Location = new System.Drawing.Point(8, 20);
            this.checkBoxToolBarTextExist.Name = "checkBoxToolBarTextExist";
            this.checkBoxToolBarTextExist.Size = new System.Drawing.Size(376, 16);
            this.checkBoxToolBarTextExist.TabIndex = 1;
            this.checkBoxToolBarTextExist.Text = "ツールバーに文字を表示する（変更はアプリケーション再起動後に有効）";
            // 
            // chbKana
            // 
            this.chbKana.Location = new System.Drawing.Point(8, 44);
            this.chbKana.Name = "chbKana";
            this.chbKana.Size = new System.Drawing.Size(136, 20);
            this.chbKana.TabIndex = 2;
            this.chbKana.Text = "氏名をカナ表示する";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBoxBgColor);
            this.tabPage2.Controls.Add(this.label2);
            this.tabPage2.Controls.Add(this.buttonChangeColor);
            this.tabPage2.Controls.Add(this.buttonChangeFont);
            this.tabPage2.Controls.Add(this.textBoxFontPreview);
            this.tabPage2.Controls.Add(this.label1);
            this.tabPage2.Controls.Add(this.listBoxFont);
            this.tabPage2.Location = new System.Drawing.Point(4, 21);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(524, 335);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "フォントと色";
            // 
            // groupBoxBgColor
            // 
            this.groupBoxBgColor.Controls.Add(this.buttonWhite);
            this.groupBoxBgColor.Controls.Add(this.buttonBlack);
            this.groupBoxBgColor.Location = new System.Drawing.Point(224, 212);
            this.groupBoxBgColor.Name = "groupBoxBgColor";
            this.groupBoxBgColor.Size = new System.Drawing.Size(136, 68);
            this.groupBoxBgColor.TabIndex = 11;
            this.groupBoxBgColor.TabStop = false;
            this.groupBoxBgColor.Text = "背景色";
            // 
            // buttonWhite
            // 
            this.buttonWhite.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonWhite.Location = new System.Drawing.Point(12, 24);
            this.buttonWhite.Name = "buttonWhite";
            this.buttonWhite.Size = new System.Drawing.Size(44, 32);
            this.buttonWhite.TabIndex = 11;
            this.buttonWhite.Text = "白";
            this.buttonWhite.Click += new System.EventHandler(this.buttonWhite_Click);
            // 
            // buttonBlack
            // 
            this.buttonBlack.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonBlack.Location = new System.Drawing.Point(72, 24);
            this.buttonBlack.Name = "buttonBlack";
            this.buttonBlack.Size = new System.Drawing.Size(44, 32);
            this.buttonBlack.TabIndex = 12;
            this.buttonBlack.Text = "黒";
            this.buttonBlack.Click += new System.EventHandler(this.buttonBlack_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(20, 156);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 12);
            this.label2.TabIndex = 5;
            this.label2.Text = "プレビュー";
            // 
            // buttonChangeColor
            // 
            this.buttonChangeColor.DialogResult = System.Windows.Forms.DialogResult.None;
            this.buttonChangeColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonChangeColor.Location = new System.Drawing.Point(244, 76);
            this.buttonChangeColor.Name = "buttonChangeColor";
            this.buttonChangeColor.Size = new System.Drawing.Size(160, 40);
            this.buttonChangeColor.TabIndex = 10;
            this.buttonChangeColor.Text = "色の変更";
            this.buttonChangeColor.Click += new System.EventHandler(this.buttonChangeColor_Click);
            // 
            // buttonChangeFont
            // 
            this.buttonChangeFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonChangeFont.Location = new System.Drawing.Point(244, 16);
            this.buttonChangeFont.Name = "buttonChangeFont";
            this.buttonChangeFont.Size = new System.Drawing.Size(160, 40);
            this.buttonChangeFont.TabIndex = 9;
            this.buttonChangeFont.Text = "フォントの変更";
            this.buttonChangeFont.Click += new System.EventHandler(this.buttonChangeFont_Click);
            // 
            // textBoxFontPreview
            // 
            this.textBoxFontPreview.BackColor = System.Drawing.Color.Black;
            this.textBoxFontPreview.Location = new System.Drawing.Point(20, 172);
            this.textBoxFontPreview.Multiline = true;
            this.textBoxFontPreview.Name = "textBoxFontPreview";
            this.textBoxFontPreview.ReadOnly = true;
            this.textBoxFontPreview.Size = new System.Drawing.Size(196, 108);
            this.textBoxFontPreview.TabIndex = 2;
            this.textBoxFontPreview.TabStop = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(20, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "場所の一覧";
            // 
            // listBoxFont
            // 
            this.listBoxFont.ItemHeight = 12;
            this.listBoxFont.Location = new System.Drawing.Point(20, 32);
            this.listBoxFont.Name = "listBoxFont";
            this.listBoxFont.Size = new System.Drawing.Size(196, 100);
            this.listBoxFont.TabIndex = 8;
            this.listBoxFont.SelectedIndexChanged += new System.EventHandler(this.listBoxFont_SelectedIndexChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.ItemSize = new System.Drawing.Size(42, 17);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(532, 360);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.buttonChangeWindow);
            this.tabPage4.Controls.Add(this.listViewWindow);
            this.tabPage4.Location = new System.Drawing.Point(4, 21);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(524, 335);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "階調プリセット";
            // 
            // buttonChangeWindow
            // 
            this.buttonChangeWindow.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonChangeWindow.Location = new System.Drawing.Point(268, 200);
            this.buttonChangeWindow.Name = "buttonChangeWindow";
            this.buttonChangeWindow.Size = new System.Drawing.Size(96, 32);
            this.buttonChangeWindow.TabIndex = 7;
            this.buttonChangeWindow.Text = "変更";
            this.buttonChangeWindow.Click += new System.EventHandler(this.buttonChangeWindow_Click);
            // 
            // listViewWindow
            // 
            this.listViewWindow.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderWC,
            this.columnHeaderWW});
            this.listViewWindow.FullRowSelect = true;
            this.listViewWindow.GridLines = true;
            this.listViewWindow.HideSelection = false;
            this.listViewWindow.Location = new System.Drawing.Point(28, 28);
            this.listViewWindow.MultiSelect = false;
            this.listViewWindow.Name = "listViewWindow";
            this.listViewWindow.Size = new System.Drawing.Size(220, 204);
            this.listViewWindow.TabIndex = 6;
            this.listViewWindow.UseCompatibleStateImageBehavior = false;
            this.listViewWindow.View = System.Windows.Forms.View.Details;
            this.listViewWindow.DoubleClick += new System.EventHandler(this.listViewWindow_DoubleClick);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "名称";
            this.columnHeaderName.Width = 98;
            // 
            // columnHeaderWC
            // 
            this.columnHeaderWC.Text = "中心";
            this.columnHeaderWC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeaderWC.Width = 50;
            // 
            // columnHeaderWW
            // 
            this.columnHeaderWW.Text = "幅";
            this.columnHeaderWW.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeaderWW.Width = 55;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.buttonChangeVisibility);
            this.tabPage3.Controls.Add(this.buttonUp);
            this.tabPage3.Controls.Add(this.listViewToolBarButtons);
            this.tabPage3.Controls.Add(this.buttonDown);
            this.tabPage3.Location = new System.Drawing.Point(4, 21);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(524, 335);
            this.tabPage3.TabIndex = 4;
            this.tabPage3.Text = "ツールバー";
            // 
            // buttonChangeVisibility
            // 
            this.buttonChangeVisibility.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonChangeVisibility.Location = new System.Drawing.Point(428, 184);
            this.buttonChangeVisibility.Name = "buttonChangeVisibility";
            this.buttonChangeVisibility.Size = new System.Drawing.Size(88, 36);
            this.buttonChangeVisibility.TabIndex = 15;
            this.buttonChangeVisibility.Text = "表示有無";
            this.buttonChangeVisibility.Click += new System.EventHandler(this.buttonChangeVisibility_Click);
            // 
            // buttonUp
            // 
            this.buttonUp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonUp.Location = new System.Drawing.Point(448, 56);
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Size = new System.Drawing.Size(48, 48);
            this.buttonUp.TabIndex = 13;
            this.buttonUp.Text = "↑";
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // listViewToolBarButtons
            // 
            this.listViewToolBarButtons.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderButtonVisible,
            this.columnHeaderButtonName,
            this.columnHeaderButtonTipText});
            this.listViewToolBarButtons.FullRowSelect = true;
            this.listViewToolBarButtons.HideSelection = false;
            this.listViewToolBarButtons.Location = new System.Drawing.Point(12, 12);
            this.listViewToolBarButtons.MultiSelect = false;
            this.listViewToolBarButtons.Name = "listViewToolBarButtons";
            this.listViewToolBarButtons.Size = new System.Drawing.Size(404, 316);
            this.listViewToolBarButtons.TabIndex = 0;
            this.listViewToolBarButtons.UseCompatibleStateImageBehavior = false;
            this.listViewToolBarButtons.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderButtonVisible
            // 
            this.columnHeaderButtonVisible.Text = "表示有無";
            this.columnHeaderButtonVisible.Width = 66;
            // 
            // columnHeaderButtonName
            // 
            this.columnHeaderButtonName.Text = "ボタン名";
            this.columnHeaderButtonName.Width = 106;
            // 
            // columnHeaderButtonTipText
            // 
            this.columnHeaderButtonTipText.Text = "ボタンの説明";
            this.columnHeaderButtonTipText.Width = 200;
            // 
            // buttonDown
            // 
            this.buttonDown.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonDown.Location = new System.Drawing.Point(448, 120);
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Size = new System.Drawing.Size(48, 48);
            this.buttonDown.TabIndex = 14;
            this.buttonDown.Text = "↓";
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // tabPage5
            // 
            this.tabPage5.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage5.Controls.Add(this.groupBoxParentPath);
            this.tabPage5.Controls.Add(this.groupBox2);
            this.tabPage5.Controls.Add(this.groupBox3);
            this.tabPage5.Controls.Add(this.groupBox1);
            this.tabPage5.Location = new System.Drawing.Point(4, 21);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(524, 335);
            this.tabPage5.TabIndex = 5;
            this.tabPage5.Text = "パス";
            // 
            // groupBoxParentPath
            // 
            this.groupBoxParentPath.Controls.Add(this.buttonSelectFolder);
            this.groupBoxParentPath.Controls.Add(this.tbSearchPath);
            this.groupBoxParentPath.Location = new System.Drawing.Point(6, 201);
            this.groupBoxParentPath.Name = "groupBoxParentPath";
            this.groupBoxParentPath.Size = new System.Drawing.Size(508, 52);
            this.groupBoxParentPath.TabIndex = 12;
            this.groupBoxParentPath.TabStop = false;
            this.groupBoxParentPath.Text = "検索時の親フォルダ";
            // 
            // buttonSelectFolder
            // 
            this.buttonSelectFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSelectFolder.Location = new System.Drawing.Point(444, 20);
            this.buttonSelectFolder.Name = "buttonSelectFolder";
            this.buttonSelectFolder.Size = new System.Drawing.Size(56, 20);
            this.buttonSelectFolder.TabIndex = 4;
            this.buttonSelectFolder.Text = "選択";
            this.buttonSelectFolder.Click += new System.EventHandler(this.buttonSelectFolder_Click);
            // 
            // tbSearchPath
            // 
            this.tbSearchPath.Location = new System.Drawing.Point(8, 20);
            this.tbSearchPath.Name = "tbSearchPath";
            this.tbSearchPath.Size = new System.Drawing.Size(432, 19);
            this.tbSearchPath.TabIndex = 3;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btMedconPath);
            this.groupBox2.Controls.Add(this.tbMedconPath);
            this.groupBox2.Location = new System.Drawing.Point(6, 133);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(508, 52);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "MedCon.exeのパス";
            // 
            // btMedconPath
            // 
            this.btMedconPath.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btMedconPath.Location = new System.Drawing.Point(444, 20);
            this.btMedconPath.Name = "btMedconPath";
            this.btMedconPath.Size = new System.Drawing.Size(56, 20);
            this.btMedconPath.TabIndex = 4;
            this.btMedconPath.Text = "選択";
            this.btMedconPath.Click += new System.EventHandler(this.btMedconPath_Click);
            // 
            // tbMedconPath
            // 
            this.tbMedconPath.Location = new System.Drawing.Point(8, 20);
            this.tbMedconPath.Name = "tbMedconPath";
            this.tbMedconPath.Size = new System.Drawing.Size(432, 19);
            this.tbMedconPath.TabIndex = 3;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btTemppath);
            this.groupBox3.Controls.Add(this.tbTempPath);
            this.groupBox3.Location = new System.Drawing.Point(6, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(508, 52);
            this.groupBox3.TabIndex = 10;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "一時保存フォルダ";
            // 
            // btTemppath
            // 
            this.btTemppath.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btTemppath.Location = new System.Drawing.Point(444, 20);
            this.btTemppath.Name = "btTemppath";
            this.btTemppath.Size = new System.Drawing.Size(56, 20);
            this.btTemppath.TabIndex = 4;
            this.btTemppath.Text = "選択";
            this.btTemppath.Click += new System.EventHandler(this.btTemppath_Click);
            // 
            // tbTempPath
            // 
            this.tbTempPath.Location = new System.Drawing.Point(8, 20);
            this.tbTempPath.Name = "tbTempPath";
            this.tbTempPath.Size = new System.Drawing.Size(432, 19);
            this.tbTempPath.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btSelectDcmdjpegPath);
            this.groupBox1.Controls.Add(this.tbDcmdjpegPath);
            this.groupBox1.Location = new System.Drawing.Point(6, 75);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(508, 52);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "dcmdjpeg.exeのパス";
            // 
            // btSelectDcmdjpegPath
            // 
            this.btSelectDcmdjpegPath.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btSelectDcmdjpegPath.Location = new System.Drawing.Point(444, 20);
            this.btSelectDcmdjpegPath.Name = "btSelectDcmdjpegPath";
            this.btSelectDcmdjpegPath.Size = new System.Drawing.Size(56, 20);
            this.btSelectDcmdjpegPath.TabIndex = 4;
            this.btSelectDcmdjpegPath.Text = "選択";
            this.btSelectDcmdjpegPath.Click += new System.EventHandler(this.btSelectDcmdjpegPath_Click);
            // 
            // tbDcmdjpegPath
            // 
            this.tbDcmdjpegPath.Location = new System.Drawing.Point(8, 20);
            this.tbDcmdjpegPath.Name = "tbDcmdjpegPath";
            this.tbDcmdjpegPath.Size = new System.Drawing.Size(432, 19);
            this.tbDcmdjpegPath.TabIndex = 3;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // FormVallerixOption
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(554, 416);
            this.Controls.Add(this.buttonDefault);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormVallerixOption";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "オプション";
            this.Load += new System.EventHandler(this.FormTriviewerOption_Load);
            this.tabPage1.ResumeLayout(false);
            this.groupBoxInterpolation.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.groupBoxBgColor.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.groupBoxParentPath.ResumeLayout(false);
            this.groupBoxParentPath.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        private void FormTriviewerOption_Load(object sender, EventArgs e)
        {
            // The working copy is sized from opt, so every later CopyTo between the two arrays
            // depends on the lengths matching.
            FontColorsTemp = new FontAndColor[opt.FontColors.Length];
            opt.FontColors.CopyTo(FontColorsTemp, 0);
            //テキストボックスに表示するもの
            optionToForm();
            listBoxFont.Items.Clear();
            for (int i = 0; i < FontColorsTemp.Length; i++)
			{
                listBoxFont.Items.Add(FontColorsTemp[i].Title);
			}
            // Selecting index 0 raises SelectedIndexChanged, which draws the first preview. At
            // least one font entry is therefore required, or this assignment fails.
            listBoxFont.SelectedIndex = 0;

            OK = false;
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // The controls are written back before OK is set, so the flag is true only once opt
            // holds the edited values.
            formToOption();
            OK = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// フォームの設定値をOptionにセット
        /// </summary>
        private void formToOption()
        {
            opt.Kana = chbKana.Checked;
            opt.SearchPath = tbSearchPath.Text;
            opt.DcmtkPath = tbDcmdjpegPath.Text;
            opt.MedconPath = tbMedconPath.Text;
            opt.TempPath = tbTempPath.Text;
            // Font and colour edits live only in FontColorsTemp until this copy.
            FontColorsTemp.CopyTo(opt.FontColors, 0);
            // Row i of the list view is assumed to match preset i. optionToForm builds one row per
            // preset in the same order, and rows are never added or removed afterwards.
            for (int i = 0; i < opt.Wcww.Length; i++)
            {
                opt.Wcww[i].Name = listViewWindow.Items[i].SubItems[0].Text;
                // The cells always hold integer text, either from int.ToString in optionToForm or
                // from changeWindow, so int.Parse reads them back.
                opt.Wcww[i].Center = int.Parse(listViewWindow.Items[i].SubItems[1].Text);
                opt.Wcww[i].Width = int.Parse(listViewWindow.Items[i].SubItems[2].Text);
            }
            // Rows may have been reordered with the up and down buttons. Slot i takes the
            // visibility, name and tip text of whatever row is now at position i, which is how the
            // new order reaches opt.
            for (int i = 0; i < opt.ToolBarButtonStructs.Length; i++)
            {
                // Only the exact text "表示" counts as visible. Any other text, including "非表示",
                // stores false.
                opt.ToolBarButtonStructs[i].Visible = listViewToolBarButtons.Items[i].SubItems[0].Text == "表示";
                opt.ToolBarButtonStructs[i].Name = listViewToolBarButtons.Items[i].SubItems[1].Text;
                opt.ToolBarButtonStructs[i].ToolTipText = listViewToolBarButtons.Items[i].SubItems[2].Text;
            }
            // The combo index maps through interpolationModes. Both lists must keep the same
            // order: Nearest Neighbor, Bilinear, Bicubic. With no selection the stored mode stays.
            if (cbInterpolation.SelectedIndex >= 0)
                opt.HowInterpolate = interpolationModes[cbInterpolation.SelectedIndex];
            opt.ToolBarTextExist = checkBoxToolBarTextExist.Checked;
        }

        /// <summary>
        /// Optionの設定値をフォームにセット
        /// </summary>
        private void optionToForm()
        {
            chbKana.Checked = opt.Kana;
            tbSearchPath.Text = opt.SearchPath;
            tbDcmdjpegPath.Text = opt.DcmtkPath;
            tbMedconPath.Text = opt.MedconPath;
            tbTempPath.Text = opt.TempPath;
            // When called from buttonDefault_Click, opt is the fresh Option, so the default
            // entries overwrite the working copy here.
            opt.FontColors.CopyTo(FontColorsTemp, 0);
            listViewWindow.Items.Clear();
            for (int i = 0; i < opt.Wcww.Length; i++)
            {
                ListViewItem lvitem = new ListViewItem(
                    new string[] {opt.Wcww[i].Name, opt.Wcww[i].Center.ToString(), opt.Wcww[i].Width.ToString(),});
                listViewWindow.Items.Add(lvitem);
            }
            listViewToolBarButtons.Items.Clear();
            for (int i = 0; i < opt.ToolBarButtonStructs.Length; i++)
            {
                ListViewItem lvitem = new ListViewItem(
                    new string[] { "", opt.ToolBarButtonStructs[i].Name,
                        opt.ToolBarButtonStructs[i].ToolTipText});
                // The first column's text is the only record of visibility that formToOption
                // reads. The grey colour is just a visual cue.
                if (opt.ToolBarButtonStructs[i].Visible)
                {
                    lvitem.ForeColor = Color.Black;
                    lvitem.SubItems[0].Text = "表示";
                }
                else
                {
                    lvitem.ForeColor = Color.Gray;
                    lvitem.SubItems[0].Text = "非表示";
                }
                listViewToolBarButtons.Items.Add(lvitem);
            }
            // IndexOf returns -1 for a mode not in interpolationModes, which leaves the combo with
            // no selection. formToOption then keeps the stored mode.
            cbInterpolation.SelectedIndex = interpolationModes.IndexOf(opt.HowInterpolate);
            checkBoxToolBarTextExist.Checked = opt.ToolBarTextExist;
        }

        /// <summary>
        /// プレビュー
        /// </summary>
        private void preview()
        {
            // The fixed sample text shows digits, upper case and lower case in the chosen font.
            textBoxFontPreview.Text = "12345\r\nABCDE\r\nabcde";
            // This needs a valid listBoxFont selection. It is set to 0 on load and is never
            // cleared afterwards.
            FontAndColor f = FontColorsTemp[listBoxFont.SelectedIndex];
            textBoxFontPreview.Font = new Font(f.FontName, f.Size, f.FS);
            textBoxFontPreview.ForeColor = Color.FromArgb(f.ColorArgb);
        }

        private void listBoxFont_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            preview();
        }

        private void buttonChangeFont_Click(object sender, System.EventArgs e)
        {
            // The dialog is seeded with the font now on the preview, so it opens on the current
            // entry's font.
            fontDialog1.Font = textBoxFontPreview.Font;
            fontDialog1.ShowDialog();
            // The dialog's font is copied into the selected entry. If the dialog is closed without
            // a change, it still holds the seeded font and the entry keeps the same values.
            FontColorsTemp[listBoxFont.SelectedIndex].FontName = fontDialog1.Font.Name;
            FontColorsTemp[listBoxFont.SelectedIndex].Bold = fontDialog1.Font.Bold;
            FontColorsTemp[listBoxFont.SelectedIndex].Size = fontDialog1.Font.Size;
            FontColorsTemp[listBoxFont.SelectedIndex].Italic = fontDialog1.Font.Italic;
            preview();
        }

        private void buttonChangeColor_Click(object sender, System.EventArgs e)
        {
            // The colour is stored as a packed ARGB int, and preview converts it back with
            // Color.FromArgb.
            colorDialog1.Color = textBoxFontPreview.ForeColor;
            colorDialog1.ShowDialog();
            FontColorsTemp[listBoxFont.SelectedIndex].ColorArgb = colorDialog1.Color.ToArgb();
            preview();
        }


        private void buttonSelectFolder_Click(object sender, EventArgs e)
        {
            // Seeding SelectedPath with the current text means that a dialog closed without a
            // choice writes the same path back.
            folderBrowserDialog1.SelectedPath = tbSearchPath.Text;
            folderBrowserDialog1.ShowDialog();
            tbSearchPath.Text = folderBrowserDialog1.SelectedPath;
        }

        private void btSelectDcmdjpegPath_Click(object sender, EventArgs e)
        {
            openFileDialog1.FileName = tbDcmdjpegPath.Text;
            // The filter is set on each call because openFileDialog1 is shared with
            // btMedconPath_Click.
            openFileDialog1.Filter = "exeファイル|*.exe";
            openFileDialog1.ShowDialog();
            tbDcmdjpegPath.Text = openFileDialog1.FileName;
        }

        private void btMedconPath_Click(object sender, EventArgs e)
        {
            openFileDialog1.FileName = tbMedconPath.Text;
            openFileDialog1.Filter = "exeファイル|*.exe";
            openFileDialog1.ShowDialog();
            tbMedconPath.Text = openFileDialog1.FileName;
        }

        private void buttonDefault_Click(object sender, EventArgs e)
        {
            // A new Option supplies the defaults. opt is pointed at it only while optionToForm and
            // preview run, and is then restored, so the caller's object changes only if OK is
            // pressed later.
            Option option = new Option();
            Option opt_ori = opt;
            opt = option;
            optionToForm();
            // optionToForm does not reset the list selection, so the preview is redrawn here to
            // show the default font of the current entry.
            preview();
            opt = opt_ori;
        }

        private void listViewWindow_DoubleClick(object sender, EventArgs e)
        {
            changeWindow();
        }

        private void buttonChangeWindow_Click(object sender, EventArgs e)
        {
            changeWindow();
        }

        private void changeWindow()
        {
            if (listViewWindow.SelectedItems.Count == 0)
                return;
            // The current center and width are read from the selected row and passed to the input
            // forms as their starting values.
            int center = int.Parse(listViewWindow.SelectedItems[0].SubItems[1].Text);
            int width = int.Parse(listViewWindow.SelectedItems[0].SubItems[2].Text);
            // The center is limited to -10000 to 10000 and the width to 1 to 10000.
            InputNumberForm f = new InputNumberForm("ウィンドウ中心（ウィンドウレベル）", "数値を入力してください。", center, -10000, 10000);
            f.ShowDialog();
            center = (int)f.GetNumber();
            // The code treats int.MinValue from GetNumber as no value. In that case it stops
            // before asking for the width, and the row is left unchanged.
            if (center == int.MinValue)
            {
                f.Dispose();
                return;
            }
            f.Dispose();
            f = new InputNumberForm("ウィンドウ幅", "数値を入力してください。", width, 1, 10000);
            f.ShowDialog();
            width = (int)f.GetNumber();
            f.Dispose();
            // The row is written only after both values are accepted. If the width step yields
            // int.MinValue, the new center is dropped as well.
            if (width == int.MinValue)
                return;
            listViewWindow.SelectedItems[0].SubItems[1].Text = center.ToString();
            listViewWindow.SelectedItems[0].SubItems[2].Text = width.ToString();
        }

        private void buttonWhite_Click(object sender, EventArgs e)
        {
            // Only the preview background changes here. Nothing is stored in FontColorsTemp or
            // opt.
            textBoxFontPreview.BackColor = Color.White;
        }

        private void buttonBlack_Click(object sender, EventArgs e)
        {
            textBoxFontPreview.BackColor = Color.Black;
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
            if (listViewToolBarButtons.SelectedIndices.Count == 0)
                return;
            int index = listViewToolBarButtons.SelectedIndices[0];
            // The first row cannot move up. For example, the row at index 3 is removed and
            // inserted at 2, and focus follows it.
            if (index > 0)
            {
                // BeginUpdate and EndUpdate keep the list from redrawing between the removal and
                // the insertion.
                listViewToolBarButtons.BeginUpdate();
                ListViewItem lvItem = listViewToolBarButtons.Items[index];
                listViewToolBarButtons.Items.RemoveAt(index);
                listViewToolBarButtons.Items.Insert(index - 1, lvItem);
                listViewToolBarButtons.Items[index - 1].Focused = true;
                listViewToolBarButtons.EndUpdate();
            }
        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            if (listViewToolBarButtons.SelectedIndices.Count == 0)
                return;
            int index = listViewToolBarButtons.SelectedIndices[0];
            // The last row cannot move down. Otherwise the row at index is removed and reinserted
            // at index + 1.
            if (index < listViewToolBarButtons.Items.Count - 1)
            {
                ListViewItem lvItem = listViewToolBarButtons.Items[index];
                listViewToolBarButtons.Items.RemoveAt(index);
                listViewToolBarButtons.Items.Insert(index + 1, lvItem);
                listViewToolBarButtons.Items[index + 1].Focused = true;
            }
        }

        private void buttonChangeVisibility_Click(object sender, EventArgs e)
        {
            if (listViewToolBarButtons.SelectedIndices.Count == 0)
                return;
            // The toggle works on the first column's text, the value that formToOption reads. Any
            // text other than "非表示" switches the row to hidden.
            if ("非表示" == listViewToolBarButtons.SelectedItems[0].SubItems[0].Text)
            {
                listViewToolBarButtons.SelectedItems[0].SubItems[0].Text = "表示";
                listViewToolBarButtons.SelectedItems[0].ForeColor = Color.Black;
            }
            else
            {
                listViewToolBarButtons.SelectedItems[0].SubItems[0].Text = "非表示";
                listViewToolBarButtons.SelectedItems[0].ForeColor = Color.Gray;
            }
        }

        private void btTemppath_Click(object sender, EventArgs e)
        {
            // As with the search folder, a dialog closed without a choice writes back the text it
            // was seeded with.
            folderBrowserDialog1.SelectedPath = tbTempPath.Text;
            folderBrowserDialog1.ShowDialog();
            tbTempPath.Text = folderBrowserDialog1.SelectedPath;
        }
    }
}
