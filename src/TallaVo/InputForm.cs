/*
 * A small tool window for typing a folder name; its button, also bound to Enter through
 * AcceptButton, passes the text to the MDI parent's OpenByInputForm.
 */
namespace TallaVo
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// フォルダ名を入力して開く MDI 子ウィンドウ。名前は Opt.SearchPath の下のフォルダとして開きます。
	/// 開いた後も残り、続けて次の名前を入力できます。
	/// </summary>
	public class InputForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxFolderName;
		private System.Windows.Forms.Button buttonOpen;

		public InputForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxFolderName = new System.Windows.Forms.TextBox();
			this.buttonOpen = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(260, 16);
			this.label1.Text = "フォルダ名を入力してください。";
			// 
			// textBoxFolderName
			// 
			this.textBoxFolderName.Location = new System.Drawing.Point(8, 28);
			this.textBoxFolderName.Name = "textBoxFolderName";
			this.textBoxFolderName.Size = new System.Drawing.Size(180, 19);
			this.textBoxFolderName.TabIndex = 0;
			// 
			// buttonOpen
			// 
			this.buttonOpen.Location = new System.Drawing.Point(196, 26);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.Size = new System.Drawing.Size(72, 23);
			this.buttonOpen.TabIndex = 1;
			this.buttonOpen.Text = "開く";
			this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
			// 
			// InputForm
			// 
			this.AcceptButton = this.buttonOpen;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(276, 58);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxFolderName);
			this.Controls.Add(this.buttonOpen);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "InputForm";
			this.Text = "フォルダ名の入力";
			this.ResumeLayout(false);
		}

		private void buttonOpen_Click(object sender, System.EventArgs e)
		{
			((MainForm)this.MdiParent).OpenByInputForm(this.textBoxFolderName.Text);
			// Selecting the whole text after opening lets the next name be typed straight over the
			// last one.
			this.textBoxFolderName.SelectAll();
		}
	}
}
