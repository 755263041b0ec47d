/*
 * Shows a tabbed options dialog that edits an Option object passed to the constructor. On load,
 * optionToForm copies the Option's values into the controls, and font and colour entries into the
 * working array FntAndClrTemp. While the dialog is open, every edit changes only the controls or
 * that array. Only the OK button runs formToOption, which writes everything back into the same
 * Option by array position and sets the public OK flag. The defaults button fills the controls
 * from a freshly initialised Option but leaves the caller's Option in place.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Vallerix;

namespace TallaVo
{
	/// <summary>
	/// FormTriviewerOption の概要の説明です。
	/// </summary>
	[Serializable()]
	public class FormTriviewerOption : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set to false on load and to true only by the OK button, so the caller can test it after
		/// the dialog closes to see whether the Option was written.
		/// </summary>
		public bool OK;
		/// <summary>
		/// The caller's Option, held by reference: formToOption writes into this object rather than
		/// returning a new one.
		/// </summary>
		private Option opt;
		/// <summary>
		/// Working copy of opt.FntAndClr that the font and colour handlers edit; it is copied back
		/// into opt.FntAndClr only by formToOption.
		/// </summary>
		private FontAndColor[] FntAndClrTemp;
		private int[] clrARGBtemp;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.FontDialog fontDialog1;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.Button buttonDefault;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.Button buttonOpinionOnInterpolaion;
		private System.Windows.Forms.ComboBox comboBoxInterpolation;
		private System.Windows.Forms.CheckBox checkBoxKana;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonChangeColor;
		private System.Windows.Forms.Button buttonChangeFont;
		private System.Windows.Forms.TextBox textBoxFontPreview;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox listBoxFont;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.Button buttonSelectFolder;
		private System.Windows.Forms.TextBox textBoxSearchPath;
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
		private System.Windows.Forms.GroupBox groupBoxParentPath;
		private System.Windows.Forms.GroupBox groupBoxInterpolation;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FormTriviewerOption(Option o)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			// opt must be set before the Load event, because FormTriviewerOption_Load reads it.
			this.opt = o;
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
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
			this.checkBoxToolBarTextExist = new System.Windows.Forms.CheckBox();
			this.buttonSelectFolder = new System.Windows.Forms.Button();
			this.textBoxSearchPath = new System.Windows.Forms.TextBox();
			this.buttonOpinionOnInterpolaion = new System.Windows.Forms.Button();
			this.comboBoxInterpolation = new System.Windows.Forms.ComboBox();
			this.checkBoxKana = new System.Windows.Forms.CheckBox();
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
			this.groupBoxParentPath = new System.Windows.Forms.GroupBox();
			this.groupBoxInterpolation = new System.Windows.Forms.GroupBox();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.groupBoxBgColor.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage4.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.groupBoxParentPath.SuspendLayout();
			this.groupBoxInterpolation.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(440, 336);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(100, 28);
			this.buttonCancel.TabIndex = 21;
			this.buttonCancel.Text = "キャンセル";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOK.Location = new System.Drawing.Point(336, 336);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 28);
			this.buttonOK.TabIndex = 20;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonDefault
			// 
			this.buttonDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonDefault.Location = new System.Drawing.Point(16, 336);
			this.buttonDefault.Name = "buttonDefault";
			this.buttonDefault.Size = new System.Drawing.Size(204, 28);
			this.buttonDefault.TabIndex = 22;
			this.buttonDefault.Text = "作者の設定したデフォルトに戻す";
			this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.groupBoxInterpolation);
			this.tabPage1.Controls.Add(this.groupBoxParentPath);
			this.tabPage1.Controls.Add(this.checkBoxToolBarTextExist);
			this.tabPage1.Controls.Add(this.checkBoxKana);
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(524, 291);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "一般";
			// 
			// checkBoxToolBarTextExist
			// 
			this.checkBoxToolBarTextExist.Location = new System.Drawing.Point(8, 20);
			this.checkBoxToolBarTextExist.Name = "checkBoxToolBarTextExist";
			this.checkBoxToolBarTextExist.Size = new System.Drawing.Size(376, 16);
			this.checkBoxToolBarTextExist.TabIndex = 1;
			this.checkBoxToolBarTextExist.Text = "ツールバーに文字を表示する（変更はアプリケーション再起動後に有効）";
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
			// textBoxSearchPath
			// 
			this.textBoxSearchPath.Location = new System.Drawing.Point(8, 20);
			this.textBoxSearchPath.Name = "textBoxSearchPath";
			this.textBoxSearchPath.Size = new System.Drawing.Size(432, 19);
			this.textBoxSearchPath.TabIndex = 3;
			this.textBoxSearchPath.Text = "";
			// 
			// buttonOpinionOnInterpolaion
			// 
			this.buttonOpinionOnInterpolaion.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOpinionOnInterpolaion.Location = new System.Drawing.Point(148, 20);
			this.buttonOpinionOnInterpolaion.Name = "buttonOpinionOnInterpolaion";
			this.buttonOpinionOnInterpolaion.Size = new System.Drawing.Size(120, 20);
			this.buttonOpinionOnInterpolaion.TabIndex = 6;
			this.buttonOpinionOnInterpolaion.Text = "補間法に関して";
			this.buttonOpinionOnInterpolaion.Click += new System.EventHandler(this.buttonOpinionOnInterpolaion_Click);
			// 
			// comboBoxInterpolation
			// 
			this.comboBoxInterpolation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxInterpolation.ItemHeight = 12;
			this.comboBoxInterpolation.Items.AddRange(new object[] {
																	   "Nearest Neighbor",
																	   "Bilinear",
																	   "Bicubic"});
			this.comboBoxInterpolation.Location = new System.Drawing.Point(8, 20);
			this.comboBoxInterpolation.Name = "comboBoxInterpolation";
			this.comboBoxInterpolation.Size = new System.Drawing.Size(136, 20);
			this.comboBoxInterpolation.TabIndex = 5;
			// 
			// checkBoxKana
			// 
			this.checkBoxKana.Location = new System.Drawing.Point(8, 44);
			this.checkBoxKana.Name = "checkBoxKana";
			this.checkBoxKana.Size = new System.Drawing.Size(136, 20);
			this.checkBoxKana.TabIndex = 2;
			this.checkBoxKana.Text = "氏名をカナ表示する";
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
			this.tabPage2.Size = new System.Drawing.Size(524, 291);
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
			this.textBoxFontPreview.Text = "";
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
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage4);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.ItemSize = new System.Drawing.Size(42, 17);
			this.tabControl1.Location = new System.Drawing.Point(12, 12);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(532, 316);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage4
			// 
			this.tabPage4.Controls.Add(this.buttonChangeWindow);
			this.tabPage4.Controls.Add(this.listViewWindow);
			this.tabPage4.Location = new System.Drawing.Point(4, 21);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Size = new System.Drawing.Size(524, 291);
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
			this.columnHeaderWC.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeaderWC.Width = 50;
			// 
			// columnHeaderWW
			// 
			this.columnHeaderWW.Text = "幅";
			this.columnHeaderWW.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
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
			this.tabPage3.Size = new System.Drawing.Size(524, 291);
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
			this.listViewToolBarButtons.Size = new System.Drawing.Size(404, 268);
			this.listViewToolBarButtons.TabIndex = 0;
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
			// groupBoxParentPath
			// 
			this.groupBoxParentPath.Controls.Add(this.buttonSelectFolder);
			this.groupBoxParentPath.Controls.Add(this.textBoxSearchPath);
			this.groupBoxParentPath.Location = new System.Drawing.Point(8, 76);
			this.groupBoxParentPath.Name = "groupBoxParentPath";
			this.groupBoxParentPath.Size = new System.Drawing.Size(508, 52);
			this.groupBoxParentPath.TabIndex = 9;
			this.groupBoxParentPath.TabStop = false;
			this.groupBoxParentPath.Text = "検索時の親フォルダ";
			// 
			// groupBoxInterpolation
			// 
			this.groupBoxInterpolation.Controls.Add(this.comboBoxInterpolation);
			this.groupBoxInterpolation.Controls.Add(this.buttonOpinionOnInterpolaion);
			this.groupBoxInterpolation.Location = new System.Drawing.Point(8, 136);
			this.groupBoxInterpolation.Name = "groupBoxInterpolation";
			this.groupBoxInterpolation.Size = new System.Drawing.Size(280, 52);
			this.groupBoxInterpolation.TabIndex = 10;
			this.groupBoxInterpolation.TabStop = false;
			this.groupBoxInterpolation.Text = "精密モードにおける補間法";
			// 
			// FormTriviewerOption
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(552, 370);
			this.Controls.Add(this.buttonDefault);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormTriviewerOption";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "オプション";
			this.Load += new System.EventHandler(this.FormTriviewerOption_Load);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.groupBoxBgColor.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabPage4.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.groupBoxParentPath.ResumeLayout(false);
			this.groupBoxInterpolation.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void FormTriviewerOption_Load(object sender, System.EventArgs e)
		{
			// 初期化処理
			this.FntAndClrTemp = new FontAndColor[this.opt.FntAndClr.Length];
			// Sizes the working array to match the Option's array, because optionToForm's CopyTo
			// into it needs a destination at least that long.
			this.opt.FntAndClr.CopyTo(this.FntAndClrTemp,0);
			this.optionToForm();

			// リストボックス初期化
			this.listBoxFont.Items.Clear();
			for(int i=0; i<this.FntAndClrTemp.Length; i++)
			{
				// List positions match array indices, so listBoxFont.SelectedIndex indexes
				// FntAndClrTemp directly in preview and the change handlers.
				this.listBoxFont.Items.Add(this.FntAndClrTemp[i].Title);
			}
			// Selecting the first entry raises SelectedIndexChanged, which draws the first
			// preview.
			this.listBoxFont.SelectedIndex = 0;

			// とりあえずキャンセルしたことに。
			this.OK = false;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			this.formToOption();
			this.OK = true;
			// The OK button has no DialogResult set in the designer, so it is set here; the Cancel
			// button's DialogResult comes from the designer.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void formToOption()
		{
			// Rows are read back by position, so listViewWindow row i must still match Wcww[i];
			// that list is never reordered, only edited in place by changeWindow.
			opt.Kana 			= this.checkBoxKana.Checked;
			opt.SearchPath		= this.textBoxSearchPath.Text;
			this.FntAndClrTemp.CopyTo(this.opt.FntAndClr, 0);
			for(int i=0; i<this.opt.Wcww.Length; i++)
			{
				this.opt.Wcww[i].Name   = this.listViewWindow.Items[i].SubItems[0].Text;
				// The text is parsed back as int; changeWindow only writes int.ToString() results,
				// so the round trip holds.
				this.opt.Wcww[i].Center = int.Parse(this.listViewWindow.Items[i].SubItems[1].Text);
				this.opt.Wcww[i].Width  = int.Parse(this.listViewWindow.Items[i].SubItems[2].Text);
			}

			// ToolBarButtonStructs代入
			for(int i=0; i<opt.ToolBarButtonStructs.Length; i++)
			{
				// The toolbar list may have been reordered, so each slot i takes Visible, Name and
				// ToolTipText from whichever row now sits at position i; the new order is
				// expressed by rewriting those three fields at each position.
				if( this.listViewToolBarButtons.Items[i].SubItems[0].Text == "表示" )
					this.opt.ToolBarButtonStructs[i].Visible = true;
				else
					this.opt.ToolBarButtonStructs[i].Visible = false;
				this.opt.ToolBarButtonStructs[i].Name = this.listViewToolBarButtons.Items[i].SubItems[1].Text;
				this.opt.ToolBarButtonStructs[i].ToolTipText = this.listViewToolBarButtons.Items[i].SubItems[2].Text;
			}

			// The index follows the combo item order: 0 Nearest Neighbor, 1 Bilinear, 2 Bicubic.
			this.opt.intInterpolationMode	= this.comboBoxInterpolation.SelectedIndex;
			this.opt.ToolBarTextExist = this.checkBoxToolBarTextExist.Checked;
		}

		private void optionToForm()
		{
			this.checkBoxKana.Checked = this.opt.Kana;
			this.textBoxSearchPath.Text = opt.SearchPath;
			// Refills the working font array as well, so when buttonDefault swaps opt, the default
			// fonts and colours also reach the array.
			this.opt.FntAndClr.CopyTo(this.FntAndClrTemp, 0);

			// list view
			this.listViewWindow.Items.Clear();
			for(int i=0; i<this.opt.Wcww.Length; i++)
			{
				string[] str = new string[3];
				str[0] = this.opt.Wcww[i].Name;
				str[1] = this.opt.Wcww[i].Center.ToString();
				str[2] = this.opt.Wcww[i].Width.ToString();
				ListViewItem item = new ListViewItem( str );
				this.listViewWindow.Items.Add(item);
			}

			this.listViewToolBarButtons.Items.Clear();
			for(int i=0; i<this.opt.ToolBarButtonStructs.Length; i++)
			{
				string[] str = new string[3];
				// Column 0 is filled just below from Visible; formToOption and
				// buttonChangeVisibility read this text back as the visibility flag.
				str[0] = "";
				str[1] = this.opt.ToolBarButtonStructs[i].Name;
				str[2] = this.opt.ToolBarButtonStructs[i].ToolTipText;
				ListViewItem item = new ListViewItem( str );
				if( this.opt.ToolBarButtonStructs[i].Visible == true )
				{
					item.ForeColor = System.Drawing.Color.Black;
					item.SubItems[0].Text = "表示";
				}
				else
				{
					item.ForeColor = System.Drawing.Color.Gray;
					item.SubItems[0].Text = "非表示";
				}
				this.listViewToolBarButtons.Items.Add(item);
			}

			this.comboBoxInterpolation.SelectedIndex = opt.intInterpolationMode;
			this.checkBoxToolBarTextExist.Checked = this.opt.ToolBarTextExist;
		}

		private void preview()
		{
			this.textBoxFontPreview.Text = "12345\r\nABCDE\r\nabcde";
			// Builds a new Font from the selected entry's name, size and FS. Its colour is an ARGB
			// int, which Color.FromArgb turns back into a Color.
			FontAndColor fnt = this.FntAndClrTemp[this.listBoxFont.SelectedIndex];
			this.textBoxFontPreview.Font = new System.Drawing.Font(fnt.FontName, 
				fnt.Size, fnt.FS );
			this.textBoxFontPreview.ForeColor = Color.FromArgb(fnt.ColorArgb);
		}

		private void listBoxFont_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.preview();
		}

		private void buttonChangeFont_Click(object sender, System.EventArgs e)
		{
			// Seeds the dialog with the current font. The ShowDialog result is not checked, so
			// after a cancel the seeded font is copied back and the entry keeps its values.
			this.fontDialog1.Font = this.textBoxFontPreview.Font;
			this.fontDialog1.ShowDialog();
			this.FntAndClrTemp[this.listBoxFont.SelectedIndex].FontName = this.fontDialog1.Font.Name;
			this.FntAndClrTemp[this.listBoxFont.SelectedIndex].Bold		= this.fontDialog1.Font.Bold;
			this.FntAndClrTemp[this.listBoxFont.SelectedIndex].Size 	= this.fontDialog1.Font.Size;
			this.FntAndClrTemp[this.listBoxFont.SelectedIndex].Italic	= this.fontDialog1.Font.Italic;
			this.preview();
		}

		private void buttonChangeColor_Click(object sender, System.EventArgs e)
		{
			// Same seeding as the font dialog: after a cancel, the current preview colour is
			// written back to the entry.
			this.colorDialog1.Color = this.textBoxFontPreview.ForeColor;
			this.colorDialog1.ShowDialog();
			this.FntAndClrTemp[this.listBoxFont.SelectedIndex].ColorArgb = colorDialog1.Color.ToArgb();
			this.preview();
		}

		private void buttonSelectFolder_Click(object sender, System.EventArgs e)
		{
			// Seeds the browser with the current path, so a cancel leaves the text box unchanged.
			this.folderBrowserDialog1.SelectedPath = this.textBoxSearchPath.Text;
			this.folderBrowserDialog1.ShowDialog();
			this.textBoxSearchPath.Text = folderBrowserDialog1.SelectedPath;
		}
	
		private void buttonOpinionOnInterpolaion_Click(object sender, System.EventArgs e)
		{
			string s1 = "Nearest Neighbor法は、最も高速ですが拡大するとモザイク状になります。\r\n" +  
						"Bilenear法は、そこそこ高速で拡大してもスムーズな絵ができます。\r\n" +
						"Bicubic法は、処理時間がかかりますがもっともきれいな絵ができます。";
			MessageBox.Show(s1, "補間法について", MessageBoxButtons.OK, 
						MessageBoxIcon.Information);
		}

		private void buttonDefault_Click(object sender, System.EventArgs e)
		{
			// opt.Init()で作者の設定したデフォルトに戻る
			Option o = new Option();
			o.Init();
			// Swaps the default Option in only while optionToForm runs, then restores the caller's
			// object. The defaults reach the caller only if OK is pressed afterwards.
			Option tmp = this.opt;
			this.opt = o;
			this.optionToForm();
			// The list selection does not change, so SelectedIndexChanged will not fire; preview
			// is called to show the reset font of the selected entry.
			this.preview();
			this.opt = tmp;
		}

		private void listViewWindow_DoubleClick(object sender, System.EventArgs e)
		{
			this.changeWindow();
		}

		private void buttonChangeWindow_Click(object sender, System.EventArgs e)
		{
			this.changeWindow();
		}

		private void changeWindow()
		{
			// Both the button and the double-click come here, and nothing is edited when no row is
			// selected.
			if(this.listViewWindow.SelectedItems.Count == 0)
			{
				return;
			}
			int c  = int.Parse(this.listViewWindow.SelectedItems[0].SubItems[1].Text);
			int ww = int.Parse(this.listViewWindow.SelectedItems[0].SubItems[2].Text);
			InputNumberForm f = new InputNumberForm("ウィンドウ中心（ウィンドウレベル）",
											"数値を入力してください。", c, (double)-10000, (double)10000);
			f.ShowDialog();
			c = (int)f.GetNumber();
			// int.MinValue means the dialog was cancelled. Cancelling either prompt returns before
			// anything is written, so the row changes only when both numbers are accepted.
			if(c == int.MinValue)
			{
				// キャンセル
				f.Dispose();
				return;
			}
			f.Dispose();

			f = new InputNumberForm("ウィンドウ幅",
									"数値を入力してください。", ww, (double)1, (double)10000);
			f.ShowDialog();
			ww = (int)f.GetNumber();
			if(ww == int.MinValue)
			{
				// キャンセル
				f.Dispose();
				return;
			}
			f.Dispose();

			// For example, accepting 40 and 400 writes "40" and "400" into the centre and width
			// columns of the selected row.
			this.listViewWindow.SelectedItems[0].SubItems[1].Text = c.ToString();
			this.listViewWindow.SelectedItems[0].SubItems[2].Text = ww.ToString();
		}

		private void buttonWhite_Click(object sender, System.EventArgs e)
		{
			// The background buttons only colour the preview box; nothing is stored in
			// FntAndClrTemp or the Option.
			this.textBoxFontPreview.BackColor = System.Drawing.Color.White;
		}

		private void buttonBlack_Click(object sender, System.EventArgs e)
		{
			this.textBoxFontPreview.BackColor = System.Drawing.Color.Black;
		}

		private void buttonUp_Click(object sender, System.EventArgs e)
		{
			if( this.listViewToolBarButtons.SelectedIndices.Count == 0 )
			{
				return;
			}
			int selectedIndex = this.listViewToolBarButtons.SelectedIndices[0];
			// The first row cannot move up. For example, index 3 is removed and reinserted at 2,
			// swapping it with the row above.
			if( selectedIndex > 0)
			{
				this.listViewToolBarButtons.BeginUpdate();
				ListViewItem lin = this.listViewToolBarButtons.Items[selectedIndex];
				this.listViewToolBarButtons.Items.RemoveAt(selectedIndex);
				this.listViewToolBarButtons.Items.Insert( selectedIndex-1, lin );
				this.listViewToolBarButtons.Items[selectedIndex-1].Focused = true;
				this.listViewToolBarButtons.EndUpdate();
			}
		}

		private void buttonDown_Click(object sender, System.EventArgs e)
		{
			if( this.listViewToolBarButtons.SelectedIndices.Count == 0 )
			{
				return;
			}
			int selectedIndex = this.listViewToolBarButtons.SelectedIndices[0];
			// The last row (index Count-1) cannot move down; otherwise the row is reinserted one
			// position lower.
			if( selectedIndex < this.listViewToolBarButtons.Items.Count-1)
			{
				ListViewItem lin = this.listViewToolBarButtons.Items[selectedIndex];
				this.listViewToolBarButtons.Items.RemoveAt(selectedIndex);
				this.listViewToolBarButtons.Items.Insert( selectedIndex+1, lin );
				this.listViewToolBarButtons.Items[selectedIndex+1].Focused = true;
			}
		}

		private void buttonChangeVisibility_Click(object sender, System.EventArgs e)
		{
			if( this.listViewToolBarButtons.SelectedIndices.Count == 0 )
			{
				return;
			}
			// Any text other than "非表示" is treated as visible and switched to "非表示", so the two
			// states alternate. The grey or black colour matches what optionToForm uses.
			if( this.listViewToolBarButtons.SelectedItems[0].SubItems[0].Text == "非表示")
			{
				this.listViewToolBarButtons.SelectedItems[0].SubItems[0].Text = "表示";
				this.listViewToolBarButtons.SelectedItems[0].ForeColor = System.Drawing.Color.Black;
			}
			else
			{
				this.listViewToolBarButtons.SelectedItems[0].SubItems[0].Text = "非表示";
				this.listViewToolBarButtons.SelectedItems[0].ForeColor = System.Drawing.Color.Gray;
			}
		}
	}
}
