/*
 * Window for comparing two volume files voxel by voxel, with paths typed or dropped into the V1
 * and V2 boxes. Each compare button reloads both files from the current paths: the short compare
 * rounds values before subtracting, the float compare subtracts raw values, and both refuse
 * volumes whose Nx, Ny, Nz or Nf differ before writing counts, extremes and the largest relative
 * difference to the summary box. The output button writes 10000 sampled voxel pairs to a
 * tab-separated text file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;


namespace VELLENEX
{
	/// <summary>
	/// 2つのボリュームのボクセル比較結果を表示するフォーム。
	/// </summary>
	public class VoxelComparerForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Button buttonCompare;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.TextBox tbSummary;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox checkBoxResult;
		private System.Windows.Forms.Button btCompareFloat;
		private System.Windows.Forms.Button btOutput;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;


		public VoxelComparerForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 指定された2つのvolデータのボクセルデータを比較して,差が0以外の要素のうち
		/// 0からのずれが最も大きい要素を探す。差が0以外の要素の個数、全体の何％にあ
		/// たるのかも調べる
		/// </summary>
		/// <param name="sender">このオブジェクトの参照</param>
		/// <param name="e">このオブジェクトに渡す追加情報を含む e</param>
		private void buttonCompare_Click(object sender, System.EventArgs e)
		{
			// ファイル１，２の読み込み
			Volume v1 = new Volume(textBox1.Text);
			Volume v2 = new Volume(textBox2.Text);

			// Both volumes are read with the same indices, as in the float compare.
			if( v1.Nx != v2.Nx || v1.Ny != v2.Ny || v1.Nz != v2.Nz || v1.Nf != v2.Nf )
			{
				tbSummary.Text = "Different matrix sizes prevented further comparison.";
				return;
			}
			// 最大値算出

			int dmax = 0;
			// dmax and dmin start at 0, so dmax stays 0 when every difference is negative and dmin
			// stays 0 when every difference is positive.
			int dmin = 0;

			// 頻度算出（差が0でない要素の個数、全体に占める割合

			double rmax = 0;
			int dn = 0;

			for(int i=0;i<v1.Nf;i++)
			{
				for(int z=0;z<v1.Nz;z++)
				{
					for(int y=0;y<v1.Ny;y++)
					{
						for(int x=0;x<v1.Nx;x++)
						{
							// Each value is rounded to a short before the difference, so 60.4
							// and 60 are equal here.
							int v = (short)Math.Round(v1.GetFloatValue(x,y,z,i))
								- (short)Math.Round(v2.GetFloatValue(x,y,z,i));

							if( v != 0 )
							{
								// When Result is ticked each differing voxel is listed as
								// frame:(x,y,z) difference, added to whatever the list already
								// holds.
								if( checkBoxResult.Checked )
								{
									string s = i.ToString() + ":" + "(" + x.ToString() + "," + y.ToString() + "," + z.ToString() + ") " + v.ToString();
									listBox1.Items.Add(s);
								}

								if( v > dmax)
								{
									dmax = v;
								}

								if( v < dmin )
								{
									dmin = v;
								}

								// The relative difference against V1, as in the float compare.
								double r = Math.Abs(v)/v1.GetFloatValue(x,y,z,i);

								if( r > rmax )
								{
									rmax = r;
								}

								dn++;
							}
						}
					}
				}
			}

			// freq is dn divided by v1.Length; the format shows rmax (argument 4) before freq
			// (argument 3).
			tbSummary.Text = String.Format("N={0}, dmax={1}, dmin={2}, rmax={4:0.000000} freq={3:0.000000}",
				dn,dmax,dmin,((double)dn )/((double)v1.Length),rmax);
		}

		private void btCompareFloat_Click(object sender, System.EventArgs e)
		{
			// ファイル１，２の読み込み
			Volume v1 = new Volume(textBox1.Text);
			Volume v2 = new Volume(textBox2.Text);

			if( v1.Nx != v2.Nx || v1.Ny != v2.Ny || v1.Nz != v2.Nz || v1.Nf != v2.Nf )
			{
				tbSummary.Text = "Different matrix sizes prevented further comparison.";
				return;
			}
			// 最大値算出

			double maxd = 0;
			double mind = 0;
			double maxr = 0;

			// 頻度算出（差が0でない要素の個数、全体に占める割合

			// 頻度および相対改変率の算出
			int dn = 0;

			for(int f=0;f<v1.Nf;f++)
			{
				for(int z=0;z<v1.Nz;z++)
				{
					for(int y=0;y<v1.Ny;y++)
					{
						for(int x=0;x<v1.Nx;x++)
						{
							// Any nonzero float difference counts, however small; no rounding
							// takes place here.
							double dv = v1.GetFloatValue(x,y,z,f) - v2.GetFloatValue(x,y,z,f);

							if( dv != 0 )
							{
								if( checkBoxResult.Checked )
								{
									string s = f.ToString() + ":" + "(" + x.ToString() + "," + y.ToString() + "," + z.ToString() + ") " + dv.ToString();
									listBox1.Items.Add(s);
								}

								if( dv > maxd)
								{
									maxd = dv;
								}

								if( dv < mind )
								{
									mind = dv;
								}

								double r = Math.Abs(dv)/v1.GetFloatValue(x,y,z,f);

								if( r > maxr )
								{
									maxr = r;
								}

								dn++;
							}
						}
					}
				}
			}

			// Reports the same quantities as the short compare, plus the total voxel count.
			tbSummary.Text = String.Format("Number of voxels = {0}\r\nNumber of voxels with different values = {1}, frequency = {2:0.0000}\r\nAbsolute Difference V1-V2: Max = {3:0.0000}, Min = {4:0.0000}\r\nRelative difference (V1-V2)/V1 max = {5:0.000000}",
				v1.Length,dn,((double)dn )/((double)v1.Length),maxd,mind,maxr);

		}

		private void textBox1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			this.Activate();
			// Only the first of several dropped files is used.
			string[] path = (string[])e.Data.GetData(DataFormats.FileDrop);
			textBox1.Text = path[0];
		}

		private void textBox1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Only file drops are accepted; anything else shows the no-drop cursor.
			e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? System.Windows.Forms.DragDropEffects.All : System.Windows.Forms.DragDropEffects.None;
		}

		private void textBox2_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			this.Activate();
			string[] path = (string[])e.Data.GetData(DataFormats.FileDrop);
			textBox2.Text = path[0];
		}

		private void textBox2_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? System.Windows.Forms.DragDropEffects.All : System.Windows.Forms.DragDropEffects.None;
		}

		private void btOutput_Click(object sender, System.EventArgs e)
		{
			// The dialog opens in V1's folder with a fixed suggested name, and the chosen file is
			// overwritten rather than appended to.
			saveFileDialog1.InitialDirectory = Path.GetDirectoryName(textBox1.Text);
			saveFileDialog1.FileName = @"compare_results.txt";
			DialogResult res = saveFileDialog1.ShowDialog();

			if( res == DialogResult.OK )
			{
				// Unlike the compare buttons, no dimension check is made here; each line pairs the
				// two volumes' values at the same flat address.
				Volume v1 = new Volume(textBox1.Text);
				Volume v2 = new Volume(textBox2.Text);

				using(StreamWriter sw = new StreamWriter(saveFileDialog1.FileName, false))
				{
					// The fixed seed picks the same 10000 addresses on each run. Addresses are
					// drawn from the shorter length of V1 and V2, used on both, and may repeat.
					Random r = new Random(100);
					sw.WriteLine("address\tv1\tv2");
					for(int i=0;i<10000;i++)
					{
						int adrs =r.Next(Math.Min(v1.Length, v2.Length));

						string s = string.Format("{0}\t{1}\t{2}", adrs, v1.GetFloatValue(adrs), v2.GetFloatValue(adrs));
						sw.WriteLine(s);
					}
				}
			}
		}

		/// <summary>
		/// 使用されているリソースを解放します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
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
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.buttonCompare = new System.Windows.Forms.Button();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.tbSummary = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.checkBoxResult = new System.Windows.Forms.CheckBox();
			this.btCompareFloat = new System.Windows.Forms.Button();
			this.btOutput = new System.Windows.Forms.Button();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.AllowDrop = true;
			this.textBox1.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.textBox1.Location = new System.Drawing.Point(48, 14);
			this.textBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(382, 76);
			this.textBox1.TabIndex = 0;
			this.textBox1.DragDrop += textBox1_DragDrop;
			this.textBox1.DragEnter += textBox1_DragEnter;
			// 
			// textBox2
			// 
			this.textBox2.AllowDrop = true;
			this.textBox2.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.textBox2.Location = new System.Drawing.Point(48, 96);
			this.textBox2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.textBox2.Multiline = true;
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size(382, 84);
			this.textBox2.TabIndex = 1;
			this.textBox2.DragDrop += textBox2_DragDrop;
			this.textBox2.DragEnter += textBox2_DragEnter;
			// 
			// buttonCompare
			// 
			this.buttonCompare.Location = new System.Drawing.Point(438, 130);
			this.buttonCompare.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.buttonCompare.Name = "buttonCompare";
			this.buttonCompare.Size = new System.Drawing.Size(110, 46);
			this.buttonCompare.TabIndex = 2;
			this.buttonCompare.Text = "compare short";
			this.buttonCompare.UseVisualStyleBackColor = true;
			this.buttonCompare.Click += new System.EventHandler(this.buttonCompare_Click);
			// 
			// listBox1
			// 
			this.listBox1.FormattingEnabled = true;
			this.listBox1.ItemHeight = 14;
			this.listBox1.Location = new System.Drawing.Point(16, 339);
			this.listBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(531, 158);
			this.listBox1.TabIndex = 3;
			// 
			// tbSummary
			// 
			this.tbSummary.Location = new System.Drawing.Point(16, 224);
			this.tbSummary.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.tbSummary.Multiline = true;
			this.tbSummary.Name = "tbSummary";
			this.tbSummary.Size = new System.Drawing.Size(532, 85);
			this.tbSummary.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(13, 207);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(65, 14);
			this.label1.TabIndex = 5;
			this.label1.Text = "Summary";
			// 
			// checkBoxResult
			// 
			this.checkBoxResult.AutoSize = true;
			this.checkBoxResult.Location = new System.Drawing.Point(16, 315);
			this.checkBoxResult.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.checkBoxResult.Name = "checkBoxResult";
			this.checkBoxResult.Size = new System.Drawing.Size(65, 18);
			this.checkBoxResult.TabIndex = 6;
			this.checkBoxResult.Text = "Result";
			this.checkBoxResult.UseVisualStyleBackColor = true;
			// 
			// btCompareFloat
			// 
			this.btCompareFloat.Location = new System.Drawing.Point(438, 16);
			this.btCompareFloat.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.btCompareFloat.Name = "btCompareFloat";
			this.btCompareFloat.Size = new System.Drawing.Size(110, 108);
			this.btCompareFloat.TabIndex = 2;
			this.btCompareFloat.Text = "Compare float";
			this.btCompareFloat.UseVisualStyleBackColor = true;
			this.btCompareFloat.Click += new System.EventHandler(this.btCompareFloat_Click);
			// 
			// btOutput
			// 
			this.btOutput.Location = new System.Drawing.Point(303, 182);
			this.btOutput.Name = "btOutput";
			this.btOutput.Size = new System.Drawing.Size(244, 36);
			this.btOutput.TabIndex = 7;
			this.btOutput.Text = "Output Random 10000 voxs";
			this.btOutput.UseVisualStyleBackColor = true;
			this.btOutput.Click += new System.EventHandler(this.btOutput_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 21);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(23, 14);
			this.label2.TabIndex = 8;
			this.label2.Text = "V1";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(13, 103);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(23, 14);
			this.label3.TabIndex = 8;
			this.label3.Text = "V2";
			// 
			// VoxelComparerForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(558, 509);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.btOutput);
			this.Controls.Add(this.checkBoxResult);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tbSummary);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.btCompareFloat);
			this.Controls.Add(this.buttonCompare);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.textBox1);
			this.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.Name = "VoxelComparerForm";
			this.Text = "VoxelComparerForm";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
