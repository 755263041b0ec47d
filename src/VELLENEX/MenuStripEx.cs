/*
 * Lets a menu strip, when ClickThrough is set, act on the same click that activates its inactive
 * window, so that click is not dropped.
 */
using System.Windows.Forms;

namespace VELLENEX
{
	public class MenuStripEx : MenuStrip
	{
		bool clickThrough = false;

		/// <summary>
		/// クリックスルーを取得または設定します
		/// </summary>
		public bool ClickThrough
		{
			get {
				return clickThrough;
			}
			set {
				clickThrough = value;
			}
		}

		/// <summary>
		/// ウィンドウメッセージを処理します
		/// </summary>
		/// <param name="m">ウィンドウメッセージ</param>
		protected override void WndProc(ref Message m)
		{
			// Base handling runs first so the default WM_MOUSEACTIVATE answer is in m.Result
			// before it is changed; with ClickThrough off, the result is left as is.
			base.WndProc(ref m);

			//WM_MOUSEACTIVATEの結果がアクティブ化してクリックを捨てる(MA_ACTIVATEANDEAT)であるか
			if (this.clickThrough && m.Msg == NativeConstants.WM_MOUSEACTIVATE && m.Result.ToInt32() == NativeConstants.MA_ACTIVATEANDEAT) {
				//アクティブ化してクリックを通す(MA_ACTIVATE)
				m.Result = new System.IntPtr(NativeConstants.MA_ACTIVATE);
			}
		}
	}
}
