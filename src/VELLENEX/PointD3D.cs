using System;

namespace VELLENEX
{
	// PointD3D:  double precision 3D point or vector.
	//   Uses:  DICOM image position / direction cosines / pixel spacing, line profiles, phantoms.
	public struct PointD3D
	{
		public double X, Y, Z;

		public PointD3D(double x, double y, double z) { X = x; Y = y; Z = z; }
		public PointD3D(Point3D p) { X = p.X; Y = p.Y; Z = p.Z; }

		public float Xf { get { return (float)X; } }
		public float Yf { get { return (float)Y; } }
		public float Zf { get { return (float)Z; } }

		public double LengthSquare() { return X * X + Y * Y + Z * Z; }

		// Index of the component with the largest absolute value: 0 = X (sagittal), 1 = Y (coronal), 2 = Z (axial).
		public int Largest()
		{
			double ax = Math.Abs(X), ay = Math.Abs(Y), az = Math.Abs(Z);
			if (ax >= ay && ax >= az) return 0;
			if (ay >= az) return 1;
			return 2;
		}

		// |cos| of the angle between two vectors, so antiparallel vectors count as parallel.
		static public double Cos(PointD3D a, PointD3D b)
		{
			return Math.Abs((a.X * b.X + a.Y * b.Y + a.Z * b.Z) / Math.Sqrt(a.LengthSquare() * b.LengthSquare()));
		}

		static public double DistanceSquare(PointD3D a, PointD3D b) { return (a - b).LengthSquare(); }

		static public PointD3D operator + (PointD3D a, PointD3D b) { return new PointD3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
		static public PointD3D operator - (PointD3D a, PointD3D b) { return new PointD3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		static public PointD3D operator * (PointD3D a, double k) { return new PointD3D(a.X * k, a.Y * k, a.Z * k); }
		static public PointD3D operator / (PointD3D a, double k) { return new PointD3D(a.X / k, a.Y / k, a.Z / k); }

		override public string ToString()
		{
			return string.Format("({0}, {1}, {2})", X, Y, Z);
		}
	}
}
