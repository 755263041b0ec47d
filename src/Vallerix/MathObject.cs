/*
 * Holds a type code, series and image ids, two points and a text.
 */
using System;
using System.Drawing;

namespace Vallerix
{
	public struct MathObject
	{
		public int SeriesID;
		public int ImageID;
		public int Type;
		public PointF P1;
		public PointF P2;
		public string Text;

		public MathObject(int type, int se, int im, PointF p1, PointF p2, string tx)
		{
			Type = type;
			SeriesID = se;
			ImageID = im;
			P1 = p1;
			P2 = p2;
			Text = tx;
		}
	}
}
