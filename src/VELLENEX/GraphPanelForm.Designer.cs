namespace VELLENEX
{
	partial class GraphPanelForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphPanelForm));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.btTopMost = new System.Windows.Forms.ToolStripButton();
			this.graphPanel1 = new VELLENEX.GraphPanel();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.graphPanel1)).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 25);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.graphPanel1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.textBox1);
			this.splitContainer1.Size = new System.Drawing.Size(737, 392);
			this.splitContainer1.SplitterDistance = 525;
			this.splitContainer1.TabIndex = 1;
			// 
			// textBox1
			// 
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox1.Location = new System.Drawing.Point(0, 0);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(208, 392);
			this.textBox1.TabIndex = 0;
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btTopMost});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(737, 25);
			this.toolStrip1.TabIndex = 2;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// btTopMost
			// 
			this.btTopMost.Checked = true;
			this.btTopMost.CheckState = System.Windows.Forms.CheckState.Checked;
			this.btTopMost.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btTopMost.Image = ((System.Drawing.Image)(resources.GetObject("btTopMost.Image")));
			this.btTopMost.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btTopMost.Name = "btTopMost";
			this.btTopMost.Size = new System.Drawing.Size(57, 22);
			this.btTopMost.Text = "Top most";
			this.btTopMost.Click += new System.EventHandler(this.btTopMost_Click);
			// 
			// graphPanel1
			// 
			this.graphPanel1.BackColor = System.Drawing.Color.White;
			this.graphPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.graphPanel1.Location = new System.Drawing.Point(0, 0);
			this.graphPanel1.Name = "graphPanel1";
			this.graphPanel1.Size = new System.Drawing.Size(525, 392);
			this.graphPanel1.TabIndex = 0;
			this.graphPanel1.TabStop = false;
			this.graphPanel1.X1 = null;
			this.graphPanel1.X2 = null;
			this.graphPanel1.Xmax = 0;
			this.graphPanel1.Xmin = 0;
			this.graphPanel1.Y1 = null;
			this.graphPanel1.Y2 = null;
			this.graphPanel1.Ymax = 0;
			this.graphPanel1.Ymin = 0;
			this.graphPanel1.Click += new System.EventHandler(this.graphPanel1_Click);
			this.graphPanel1.SizeChanged += new System.EventHandler(this.graphPanel1_SizeChanged);
			// 
			// GraphPanelForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(737, 417);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.toolStrip1);
			this.Name = "GraphPanelForm";
			this.Text = "Graph";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.GraphPanelForm_Load);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			this.splitContainer1.ResumeLayout(false);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.graphPanel1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		public GraphPanel graphPanel1;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton btTopMost;
	}
}
