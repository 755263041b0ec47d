namespace VELLENEX
{
    partial class GasSlowBolus
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown numSlicesPerTask;
        private System.Windows.Forms.NumericUpDown numLastSlice;
        private System.Windows.Forms.NumericUpDown numFirstSlice;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btNext;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbInfoFile;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox chbCbv;
        private System.Windows.Forms.CheckBox chbCbf;
        private System.Windows.Forms.CheckBox chbOef;
        private System.Windows.Forms.Button btSingleThread;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GasSlowBolus));
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.numSlicesPerTask = new System.Windows.Forms.NumericUpDown();
            this.numLastSlice = new System.Windows.Forms.NumericUpDown();
            this.numFirstSlice = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btNext = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.cbInfoFile = new System.Windows.Forms.ComboBox();
            this.btCancel = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.chbCbv = new System.Windows.Forms.CheckBox();
            this.chbCbf = new System.Windows.Forms.CheckBox();
            this.chbOef = new System.Windows.Forms.CheckBox();
            this.btSingleThread = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numSlicesPerTask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLastSlice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFirstSlice)).BeginInit();
            this.SuspendLayout();
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // numSlicesPerTask
            // 
            resources.ApplyResources(this.numSlicesPerTask, "numSlicesPerTask");
            this.numSlicesPerTask.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numSlicesPerTask.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numSlicesPerTask.Name = "numSlicesPerTask";
            this.numSlicesPerTask.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // numLastSlice
            // 
            resources.ApplyResources(this.numLastSlice, "numLastSlice");
            this.numLastSlice.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numLastSlice.Name = "numLastSlice";
            this.numLastSlice.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            // 
            // numFirstSlice
            // 
            resources.ApplyResources(this.numFirstSlice, "numFirstSlice");
            this.numFirstSlice.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numFirstSlice.Name = "numFirstSlice";
            this.numFirstSlice.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btNext
            // 
            resources.ApplyResources(this.btNext, "btNext");
            this.btNext.Name = "btNext";
            this.btNext.UseVisualStyleBackColor = true;
            this.btNext.Click += new System.EventHandler(this.btNext_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cbInfoFile
            // 
            this.cbInfoFile.FormattingEnabled = true;
            this.cbInfoFile.Items.AddRange(new object[] {
            resources.GetString("cbInfoFile.Items"),
            resources.GetString("cbInfoFile.Items1")});
            resources.ApplyResources(this.cbInfoFile, "cbInfoFile");
            this.cbInfoFile.Name = "cbInfoFile";
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.Name = "btCancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // chbCbv
            // 
            resources.ApplyResources(this.chbCbv, "chbCbv");
            this.chbCbv.Checked = true;
            this.chbCbv.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbCbv.Name = "chbCbv";
            this.chbCbv.UseVisualStyleBackColor = true;
            // 
            // chbCbf
            // 
            resources.ApplyResources(this.chbCbf, "chbCbf");
            this.chbCbf.Checked = true;
            this.chbCbf.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbCbf.Name = "chbCbf";
            this.chbCbf.UseVisualStyleBackColor = true;
            // 
            // chbOef
            // 
            resources.ApplyResources(this.chbOef, "chbOef");
            this.chbOef.Name = "chbOef";
            this.chbOef.UseVisualStyleBackColor = true;
            // 
            // btSingleThread
            // 
            resources.ApplyResources(this.btSingleThread, "btSingleThread");
            this.btSingleThread.Name = "btSingleThread";
            this.btSingleThread.UseVisualStyleBackColor = true;
            this.btSingleThread.Click += new System.EventHandler(this.btSingleThread_Click);
            // 
            // GasSlowBolus
            // 
            this.AcceptButton = this.btNext;
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.Controls.Add(this.btSingleThread);
            this.Controls.Add(this.chbOef);
            this.Controls.Add(this.chbCbf);
            this.Controls.Add(this.chbCbv);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btNext);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.numSlicesPerTask);
            this.Controls.Add(this.numLastSlice);
            this.Controls.Add(this.numFirstSlice);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbInfoFile);
            this.Name = "GasForm";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.CbfTaskPrepareForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.CbfTaskPrepareForm_DragEnter);
            ((System.ComponentModel.ISupportInitialize)(this.numSlicesPerTask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLastSlice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFirstSlice)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
