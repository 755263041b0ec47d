/*
 * Runs when the main window closes, copying the window state and bounds into Opt before Opt.Save
 * and saveRecentFiles write them out.
 */
namespace TallaVo
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public partial class MainForm
	{
		/// <summary>
		/// 終了時に、オプション（ウィンドウの位置と状態を含む）と最近開いた画像の一覧を保存する。
		/// 最小化のままなら状態は保存しない。
		/// </summary>
		private void MainForm_Closing(object sender, CancelEventArgs e)
		{
			if (this.WindowState != FormWindowState.Minimized)
			{
				Opt.MainFormWindowState = this.WindowState;
			}
			// Bounds are taken only in Normal state, because a maximized window's Location and
			// Size are not its restored rectangle.
			if (this.WindowState == FormWindowState.Normal)
			{
				Opt.MainFormRect = new Rectangle(this.Location, this.Size);
			}
			Opt.Save();
			saveRecentFiles();
		}
	}
}
