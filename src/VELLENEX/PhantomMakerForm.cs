/*
 * Lets the user type a text protocol describing a synthetic volume, one object per line, then pick
 * a filter and build the volume. Sample buttons overwrite the protocol box with preset protocols.
 * On load the grammar help is filled in and the Sample3 protocol is selected. Construct passes the
 * text to PhantomGenerator.Generate, names the result in the temp folder and opens it in a new
 * ViewForm. Initialize Random reseeds through ValvivioLib.BoxMullerInit from the clock.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace VELLENEX
{
    public class PhantomMakerForm : System.Windows.Forms.Form
    {
        // Dispose
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true, that is, from an explicit
            // Dispose call rather than the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    	#region Windows フォーム デザイナで生成されたコード

    	/// <summary>
    	/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
    	/// コード エディタで変更しないでください。
    	/// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.btSaveAndSee = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.tbProtocol = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tbFormatOfObjectExpression = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.tbFilterParam = new System.Windows.Forms.TextBox();
            this.cbFilter = new System.Windows.Forms.ComboBox();
            this.btSample1 = new System.Windows.Forms.Button();
            this.btInitRand = new System.Windows.Forms.Button();
            this.btSample2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.btSample5 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 9);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 18);
            this.label1.TabIndex = 1;
            this.label1.Text = "Protocol";
            // 
            // btSaveAndSee
            // 
            this.btSaveAndSee.Location = new System.Drawing.Point(34, 428);
            this.btSaveAndSee.Margin = new System.Windows.Forms.Padding(4);
            this.btSaveAndSee.Name = "btSaveAndSee";
            this.btSaveAndSee.Size = new System.Drawing.Size(258, 38);
            this.btSaveAndSee.TabIndex = 9;
            this.btSaveAndSee.Text = "Construct";
            this.btSaveAndSee.UseVisualStyleBackColor = true;
            this.btSaveAndSee.Click += new System.EventHandler(this.btConstruct_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(31, 46);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(61, 18);
            this.label6.TabIndex = 13;
            this.label6.Text = "Objects";
            // 
            // tbProtocol
            // 
            this.tbProtocol.Location = new System.Drawing.Point(34, 68);
            this.tbProtocol.Margin = new System.Windows.Forms.Padding(4);
            this.tbProtocol.Multiline = true;
            this.tbProtocol.Name = "tbProtocol";
            this.tbProtocol.Size = new System.Drawing.Size(258, 216);
            this.tbProtocol.TabIndex = 14;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(297, 46);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(74, 18);
            this.label7.TabIndex = 15;
            this.label7.Text = "Grammer";
            // 
            // tbFormatOfObjectExpression
            // 
            this.tbFormatOfObjectExpression.Location = new System.Drawing.Point(300, 68);
            this.tbFormatOfObjectExpression.Margin = new System.Windows.Forms.Padding(4);
            this.tbFormatOfObjectExpression.Multiline = true;
            this.tbFormatOfObjectExpression.Name = "tbFormatOfObjectExpression";
            this.tbFormatOfObjectExpression.ReadOnly = true;
            this.tbFormatOfObjectExpression.Size = new System.Drawing.Size(277, 126);
            this.tbFormatOfObjectExpression.TabIndex = 16;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(31, 397);
            this.label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(43, 18);
            this.label8.TabIndex = 17;
            this.label8.Text = "Filter";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(244, 397);
            this.label9.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(94, 18);
            this.label9.TabIndex = 18;
            this.label9.Text = "Filter Param";
            // 
            // tbFilterParam
            // 
            this.tbFilterParam.Location = new System.Drawing.Point(346, 394);
            this.tbFilterParam.Margin = new System.Windows.Forms.Padding(4);
            this.tbFilterParam.Name = "tbFilterParam";
            this.tbFilterParam.Size = new System.Drawing.Size(139, 26);
            this.tbFilterParam.TabIndex = 19;
            // 
            // cbFilter
            // 
            this.cbFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilter.FormattingEnabled = true;
            this.cbFilter.Items.AddRange(new object[] {
            "None",
            "Gaussian",
            "Hann",
            "Mesian"});
            this.cbFilter.Location = new System.Drawing.Point(82, 394);
            this.cbFilter.Margin = new System.Windows.Forms.Padding(4);
            this.cbFilter.Name = "cbFilter";
            this.cbFilter.Size = new System.Drawing.Size(154, 26);
            this.cbFilter.TabIndex = 20;
            // 
            // btSample1
            // 
            this.btSample1.Location = new System.Drawing.Point(34, 292);
            this.btSample1.Margin = new System.Windows.Forms.Padding(4);
            this.btSample1.Name = "btSample1";
            this.btSample1.Size = new System.Drawing.Size(86, 40);
            this.btSample1.TabIndex = 21;
            this.btSample1.Text = "Sample1";
            this.btSample1.UseVisualStyleBackColor = true;
            this.btSample1.Click += new System.EventHandler(this.btSample1_Click);
            // 
            // btInitRand
            // 
            this.btInitRand.Location = new System.Drawing.Point(34, 340);
            this.btInitRand.Margin = new System.Windows.Forms.Padding(4);
            this.btInitRand.Name = "btInitRand";
            this.btInitRand.Size = new System.Drawing.Size(172, 40);
            this.btInitRand.TabIndex = 23;
            this.btInitRand.Text = "Initialize Random";
            this.btInitRand.UseVisualStyleBackColor = true;
            this.btInitRand.Click += new System.EventHandler(this.btInitRand_Click);
            // 
            // btSample2
            // 
            this.btSample2.Location = new System.Drawing.Point(120, 292);
            this.btSample2.Margin = new System.Windows.Forms.Padding(4);
            this.btSample2.Name = "btSample2";
            this.btSample2.Size = new System.Drawing.Size(86, 40);
            this.btSample2.TabIndex = 21;
            this.btSample2.Text = "Sample2";
            this.btSample2.UseVisualStyleBackColor = true;
            this.btSample2.Click += new System.EventHandler(this.btSample2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(206, 292);
            this.button1.Margin = new System.Windows.Forms.Padding(4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(86, 40);
            this.button1.TabIndex = 21;
            this.button1.Text = "Sample3";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(300, 292);
            this.button2.Margin = new System.Windows.Forms.Padding(4);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(86, 40);
            this.button2.TabIndex = 21;
            this.button2.Text = "Sample4";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // btSample5
            // 
            this.btSample5.Location = new System.Drawing.Point(394, 292);
            this.btSample5.Margin = new System.Windows.Forms.Padding(4);
            this.btSample5.Name = "btSample5";
            this.btSample5.Size = new System.Drawing.Size(86, 40);
            this.btSample5.TabIndex = 21;
            this.btSample5.Text = "Sample5";
            this.btSample5.UseVisualStyleBackColor = true;
            this.btSample5.Click += new System.EventHandler(this.btSample5_Click);
            // 
            // PhantomMaker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(591, 508);
            this.Controls.Add(this.btInitRand);
            this.Controls.Add(this.btSample5);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btSample2);
            this.Controls.Add(this.btSample1);
            this.Controls.Add(this.cbFilter);
            this.Controls.Add(this.tbFilterParam);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.tbFormatOfObjectExpression);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.tbProtocol);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btSaveAndSee);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "PhantomMaker";
            this.Text = "Phantom Maker";
            this.Load += new System.EventHandler(this.PhantomMaker_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private Label label1;
        private Button btSaveAndSee;
        private Label label6;
        private TextBox tbProtocol;
        private Label label7;
        private TextBox tbFormatOfObjectExpression;
        private Label label8;
        private Label label9;
        private TextBox tbFilterParam;
        private ComboBox cbFilter;
        private Button btSample1;
        private Button btInitRand;
        private Button btSample2;
        private Button button1;
        private Button button2;
        private Button btSample5;
		
        //　フォームへようごそ
        public PhantomMakerForm()
        {
            InitializeComponent();
        }
		
        // フォームロード
        private void PhantomMaker_Load(object sender, EventArgs e)
        {
            // This help text sits in a read-only box and is not parsed. The samples also use
            // Background, MonteSphere and Torus lines that it does not list.
            tbFormatOfObjectExpression.Text = "Matrix Nx,Ny,Nz\r\n" +
                "Sphere x,y,z,r,signal\r\n" +
                "Box x1,y1,z1,x2,y2,z2,signal\r\n" +
                "Noise\r\n" +
                "Filter Gaussian,3";
            // PerformClick runs button1_Click, so the form opens with the Sample3 protocol (an
            // 8x8x8 matrix) already filled in.
            this.button1.PerformClick();
        }
		
        //　サンプル
        private void btSample1_Click(object sender, EventArgs e)
        {
            // Sample1 is a 512x512x100 matrix on background 100. It holds rows of spheres at z 50
            // with signal 500, whose fourth value, the radius in the grammar, steps from 0 up to
            // 17.
            this.tbProtocol.Text = "Matrix 512,512,100\r\n"+
                "Background 100\r\n" +
                "Sphere 64,64,50,0,500\r\n" +
                "Sphere 96,64,50,0,500\r\n" +
                "Sphere 128,64,50,1,500\r\n" +
                "Sphere 160,64,50,0,500\r\n" +
                "Sphere 192,64,50,2,500\r\n" +
                "Sphere 256,64,50,3,500\r\n" +
                "Sphere 320,64,50,4,500\r\n" +
                "Sphere 384,64,50,5,500\r\n" +
                "Sphere 64,128,50,6,500\r\n" +
                "Sphere 128,128,50,7,500\r\n" +
                "Sphere 192,128,50,8,500\r\n" +
                "Sphere 256,128,50,9,500\r\n" +
                "Sphere 320,128,50,10,500\r\n" +
                "Sphere 384,128,50,11,500\r\n" +
                "Sphere 64,180,50,14,500\r\n" +
                "Sphere 192,180,50,15,500\r\n" +
                "Sphere 320,180,50,16,500\r\n" +
                "Sphere 60,180,50,14,500\r\n" +
                "Sphere 180,180,50,15,500\r\n" +
                "Sphere 300,180,50,16,500\r\n" +
                "Sphere 420,180,50,17,500\r\n";
        }
		
        // 建設
        private void btConstruct_Click(object sender, EventArgs e)
        {
            // The protocol text is passed as typed, with the filter and parameter picked below it
            // added as a last "Filter name,param" line; parsing rules and error handling live in
            // PhantomGenerator.
            Volume v = PhantomGenerator.Generate(this.tbProtocol.Text + "\r\nFilter " + cbFilter.Text + "," + tbFilterParam.Text);
            // Every build gets the same file name in the temp folder, since GetTempPath ends with
            // a separator. The name is only assigned here, not written.
            v.Fullpath = Path.GetTempPath() + "phantom.v";
            // Each click opens a new modeless ViewForm, so several phantoms can be open at once.
            ViewForm f = new ViewForm(new Volume[] { v });
            f.Show();
        }

        //　乱数種初期化
        private void btInitRand_Click(object sender, EventArgs e)
        {
            // Millisecond is 0 to 999, so the seed takes one of only 1000 values.
            ValvivioLib.BoxMullerInit(Convert.ToUInt64(System.DateTime.Now.Millisecond));
        }

        private void btSample2_Click(object sender, EventArgs e)
        {
            // This sample has its own Filter line, so Construct sends two Filter lines, with the
            // picked one last.
            this.tbProtocol.Text = "Matrix 50,50,50\r\n" +
                "Background 100\r\n" +
                "Sphere 20,20,20,10,500\r\n" +
                "Noise   \r\n" +
                "Filter Gaussian,3\r\n";
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.tbProtocol.Text = "Matrix 8,8,8\r\n" +
                "Background 0\r\n" +
                "MonteSphere 4.5,4.5,4.5,1,10000\r\n";
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.tbProtocol.Text = "Matrix 64,64,200\r\n" +
                "Background 5000\r\n" +
                "MonteSphere 31.5,31.5,10,1,20000\r\n" +
                "MonteSphere 31.5,31.5,20,2,20000\r\n" +
                "MonteSphere 31.5,31.5,30,3,20000\r\n" +
                "MonteSphere 31.5,31.5,40,4,20000\r\n" +
                "MonteSphere 31.5,31.5,60,5,20000\r\n" +
                "MonteSphere 31.5,31.5,80,6,20000\r\n" +
                "MonteSphere 31.5,31.5,100,7,20000\r\n" +
                "MonteSphere 31.5,31.5,120,8,20000\r\n" +
                "MonteSphere 31.5,31.5,140,9,20000\r\n" +
                "MonteSphere 31.5,31.5,170,10,20000\r\n";
        }

        private void btSample5_Click(object sender, EventArgs e)
        {
            this.tbProtocol.Text = "Matrix 64,64,200\r\n" +
                "Background 0\r\n" +
                "Torus 32,32,32,20,10,1\r\n";
        }
    }
}
