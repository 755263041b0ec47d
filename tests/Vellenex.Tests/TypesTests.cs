using System;
using System.Linq;
using VELLENEX;
using Xunit;

namespace Vellenex.Tests
{
	public class TypesTests
	{
		// Each ROI prints to text that parses back to the same ROI (copy/paste, edit dialog), and holds
		// the voxels its shape names.
		[Theory]
		[InlineData("CircleA;5,5,5;1;Lesion", 5)]
		[InlineData("CircleC;5,5,5;1;", 5)]
		[InlineData("CircleS;5,5,5;1;", 5)]
		[InlineData("Ball;5,5,5;1;", 7)]
		[InlineData("Cylinder3;5,5,5;1;", 15)]
		[InlineData("Box;2,3,4;1,1,1;Normal", 24)]
		[InlineData("Line;0,0,0;3,0,0;", 4)]
		[InlineData("Polygon;0,0,2;4,0,2;0,4,2;", 15)] // the text a finished polygon drawing builds
		public void Roi_TextRoundTripAndVoxels(string text, int count)
		{
			Roi roi = Roi.Parse(text);
			Roi back = Roi.Parse(roi.ToString());
			Assert.Equal(roi.ToString(), back.ToString());
			Assert.Equal(roi.Comment, back.Comment);
			Point3D[] all = back.GetAllPoint();
			Assert.Equal(count, all.Distinct().Count());
			Assert.All(all, p => Assert.True(back.IsInside(p)));
			Assert.False(back.IsInside(new Point3D(9, 9, 9)));
			if (back.Sp == Roi.Shape.CircleA) Assert.All(all, p => Assert.Equal(5, p.Z));
			if (back.Sp == Roi.Shape.CircleC) Assert.All(all, p => Assert.Equal(5, p.Y));
			if (back.Sp == Roi.Shape.CircleS) Assert.All(all, p => Assert.Equal(5, p.X));
		}

		[Fact]
		public void Roi_Parse_BadTextThrows()
		{
			Assert.ThrowsAny<Exception>(() => Roi.Parse("Polygon;1,2,3;4,5,6;"));
			Assert.ThrowsAny<Exception>(() => Roi.Parse("Circle;1,2;3"));
		}

		// Volume.Transform composes Move(c)*Rz*Ry*Rx*Move(-c)*Move(-shift) and pulls each output voxel
		// from the mapped source: the image turns 90 degrees about the centre, then moves 1 mm in x.
		[Fact]
		public void Transform_RotatesAboutCentreThenShifts()
		{
			Volume v = new Volume(9, 9, 9);
			v.SetFloatValue(0, 6, 4, 4, 100f);
			Volume r = v.Transform(1, 0, 0, 0, 0, 90);
			Assert.InRange(r.GetFloatValue(5, 2, 4, 0), 99f, 101f);
			Assert.InRange(r.Vd.Sum(), 99f, 101f);
		}
	}
}
