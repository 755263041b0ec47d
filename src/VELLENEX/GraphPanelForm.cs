using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace VELLENEX
{
	/// <summary>
	/// Generic Graph Form. In order to use it, just create it as a normal form, and then set the X and Y data
	///   of its graph panel to be shown before the form is loaded.
	/// Resize it in order to change the size of the graph.
	/// </summary>
	public partial class GraphPanelForm : Form
	{
		public GraphPanelForm()
		{
			InitializeComponent();
		}

		private void GraphPanelForm_Load(object sender, EventArgs e)
		{
			StringBuilder b = new StringBuilder();
			b.Append("X\tY\r\n");
			
			// X1 is null until the caller sets it, so it must be assigned before Load runs; Y1
			// needs at least as many entries as X1.
			for (int i = 0; i < graphPanel1.X1.Length; i++)
			{
				b.Append(string.Format("{0}\t{1}\r\n", graphPanel1.X1[i].ToString(), graphPanel1.Y1[i].ToString()));
			}

			textBox1.Text = b.ToString();
		}

		private void btTopMost_Click(object sender, EventArgs e)
		{
			// The button and TopMost both start true in the designer, so flipping each one
			// separately keeps them matched.
			btTopMost.Checked = !btTopMost.Checked;
			TopMost = !TopMost;
		}

		private void graphPanel1_Click(object sender, EventArgs e)
		{
			Graphics g = graphPanel1.CreateGraphics();
			Font font = new Font("Times New Roman", 12, System.Drawing.FontStyle.Regular);
			g.DrawString("TEST", font, Brushes.Black, 50, 50);
			font.Dispose();
			g.Dispose();
		}

		private void graphPanel1_SizeChanged(object sender, EventArgs e)
		{
			if (graphPanel1.X1 != null) graphPanel1.Draw();
		}
	}
}
