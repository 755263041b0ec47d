using System;

namespace VELLENEX
{
	// Point3D:  integer voxel coordinate (x, y, z).
	//   Uses:  ROI points, seeds, gravity centres. Public fields, so a local can be filled field by field.
	public struct Point3D
	{
		public int X, Y, Z;

		public Point3D(int x, int y, int z) { X = x; Y = y; Z = z; }

		// 2点間の距離(voxel)
		static public double Distance(Point3D a, Point3D b)
		{
			double dx = a.X - b.X, dy = a.Y - b.Y, dz = a.Z - b.Z;
			return Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}

		static public Point3D operator + (Point3D a, Point3D b)
		{
			return new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		}

		static public bool operator == (Point3D a, Point3D b)
		{
			return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
		}

		static public bool operator != (Point3D a, Point3D b) { return !(a == b); }

		public override bool Equals(object obj)
		{
			return obj is Point3D && this == (Point3D)obj;
		}

		public override int GetHashCode()
		{
			return (X * 73856093) ^ (Y * 19349663) ^ (Z * 83492791);
		}

		// "x,y,z": read back by Roi.Parse. Holds no ';' or '&', the ROI separators.
		override public string ToString()
		{
			return string.Format("{0},{1},{2}", X, Y, Z);
		}
	}
}
