/*
 * Stores the press point in both initialMousePosition and lastMousePosition, so the two start
 * equal at the moment the button goes down.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TallaVo
{
	public partial class ImageForm
	{
		//----------------------------------------
		//	押した位置を、移動・計測・WC/WW 変更の起点にする
		//----------------------------------------
		private void ImageForm_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			initialMousePosition = new Point( e.X, e.Y );
			lastMousePosition = initialMousePosition;
		}
	}
}
