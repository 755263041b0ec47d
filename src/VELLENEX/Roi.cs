/*
 * Describes a voxel region by shape, either by a centre and radius or by a list of points, and
 * converts it to and from one semicolon-separated text line. Parse splits the line, picks a
 * constructor by shape and joins any trailing fields back into the comment; ToString writes the
 * same layout. GetAllPoint lists the voxels a shape covers, and IsInside tests membership with
 * that list, except for polygons, which are tested directly. Polygons are handled in 2D:
 * polygonAxis picks the plane, toPlane and fromPlane map between voxel and plane coordinates, and
 * insidePolygon applies the crossing test.
 */
using System;
using System.Collections.Generic;

namespace VELLENEX
{
	// Roi:  region of interest in voxel coordinates.
	//   Text form (Parse/ToString), ';' between items, '&' kept free for lists of ROIs:
	//     CircleA;x,y,z;size;comment   (also CircleC, CircleS, Ball, Sphere, Cylinder3)
	//     Box;x,y,z;x,y,z;comment      (also Line)
	//     Polygon;x,y,z;x,y,z;x,y,z;...;comment
	public class Roi
	{
		// CircleA/C/S: 円 in the axial (z fixed) / coronal (y fixed) / sagittal (x fixed) plane, radius Sz.
		// Ball, Sphere: 球, radius Sz.  Cylinder3: axial circle on slices z-1, z, z+1.
		// Polygon: 多角形 in the plane its vertices share.  Box: Points[0]..Points[1].  Line: Points[0] to Points[1].
		public enum Shape { CircleA, CircleC, CircleS, Ball, Sphere, Cylinder3, Polygon, Box, Line }

		public Shape Sp { get; private set; }
		/// <summary>
		/// Radius for the centre-based shapes; stays 0 for Box, Line and Polygon.
		/// </summary>
		public int Sz { get; private set; }
		/// <summary>
		/// For Box and Line this is the midpoint, found by integer division; for Polygon it is the
		/// first vertex.
		/// </summary>
		public Point3D Center { get; private set; }
		/// <summary>
		/// Empty for centre-based shapes.
		/// </summary>
		public List<Point3D> Points { get; private set; }
		public string Comment { get; set; }

		// 中心と半径で決まるROI (円・球・円柱)
		public Roi(Point3D center, int size, Shape sp, string comment)
		{
			Sp = sp; Sz = size; Center = center; Comment = comment;
			Points = new List<Point3D>();
		}

		// 2点で決まるROI (Box, Line)。Box は Points[0] を小さい側の角、Points[1] を大きい側の角にする。
		public Roi(Point3D p1, Point3D p2, Shape sp, string comment)
		{
			Sp = sp; Comment = comment;
			if (sp == Shape.Box)
			{
				// Sorting each axis lets GetAllPoint count upward from Points[0] to Points[1]; for
				// example, (5,2,7) and (1,4,3) become (1,2,3) and (5,4,7).
				Point3D a = new Point3D(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Min(p1.Z, p2.Z));
				Point3D b = new Point3D(Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y), Math.Max(p1.Z, p2.Z));
				p1 = a; p2 = b;
			}
			Points = new List<Point3D> { p1, p2 };
			// For example, corners (0,0,0) and (3,5,1) give the centre (1,2,0).
			Center = new Point3D((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, (p1.Z + p2.Z) / 2);
		}

		private Roi(List<Point3D> vertexes, string comment)
		{
			Sp = Shape.Polygon; Comment = comment;
			Points = vertexes;
			Center = vertexes[0];
		}

		static public Shape ParseShape(string s)
		{
			// Matching ignores case, so "box" parses too; an unknown name makes Enum.Parse throw.
			return (Shape)Enum.Parse(typeof(Shape), s.Trim(), true);
		}

		// ToString の書式を読む。読めない文字列では例外を投げる。
		static public Roi Parse(string s)
		{
			string[] t = s.Trim().Split(';');
			Shape sp = ParseShape(t[0]);
			switch (sp)
			{
				case Shape.Polygon:
					{
						List<Point3D> ps = new List<Point3D>();
						int i = 1;
						Point3D p;
						// Vertices are read up to the first field that is not a point, and the
						// rest becomes the comment; "Polygon;0,0,5;4,0,5;0,4,5;left" gives three
						// vertices and the comment "left".
						while (i < t.Length && tryParsePoint(t[i], out p)) { ps.Add(p); i++; }
						if (ps.Count < 3) throw new FormatException("Polygon needs 3 vertexes: " + s);
						return new Roi(ps, comment(t, i));
					}
				case Shape.Box:
				case Shape.Line:
					if (t.Length < 3) throw new FormatException("Roi: " + s);
					return new Roi(parsePoint(t[1]), parsePoint(t[2]), sp, comment(t, 3));
				default:
					if (t.Length < 3) throw new FormatException("Roi: " + s);
					// Covers every centre-based shape; the third field is the integer radius.
					return new Roi(parsePoint(t[1]), int.Parse(t[2].Trim()), sp, comment(t, 3));
			}
		}

		private static string comment(string[] t, int i)
		{
			// Rejoining with ';' keeps a comment that contains ';' intact through ToString and
			// Parse; with no field left, the comment is empty.
			return i < t.Length ? string.Join(";", t, i, t.Length - i) : "";
		}

		// "x,y,z" (Point3D.ToString). Throws FormatException on other text.
		private static Point3D parsePoint(string s)
		{
			// Surrounding parentheses are accepted, so "(1,2,3)" also parses.
			string[] t = s.Trim().Trim('(', ')').Split(',');
			if (t.Length != 3) throw new FormatException("Point3D: " + s);
			return new Point3D(int.Parse(t[0].Trim()), int.Parse(t[1].Trim()), int.Parse(t[2].Trim()));
		}

		private static bool tryParsePoint(string s, out Point3D p)
		{
			// A field that fails to parse, including a number too large for int, ends the vertex
			// list instead of throwing.
			try { p = parsePoint(s); return true; }
			catch (FormatException) { p = new Point3D(); return false; }
			catch (OverflowException) { p = new Point3D(); return false; }
		}

		override public string ToString()
		{
			string s = Sp.ToString() + ";";
			switch (Sp)
			{
				case Shape.Polygon:
				case Shape.Box:
				case Shape.Line:
					foreach (Point3D p in Points) s += p.ToString() + ";";
					break;
				default:
					s += Center.ToString() + ";" + Sz + ";";
					break;
			}
			// Every field is followed by ';', so an empty comment leaves a trailing separator,
			// which Parse reads back as an empty comment.
			return s + Comment;
		}

		// ROI内の全ボクセル
		public Point3D[] GetAllPoint()
		{
			List<Point3D> ret = new List<Point3D>();
			// Comparing squared offsets with r2 avoids square roots; with radius 1, CircleA covers
			// 5 voxels, since the diagonals give 1+1 = 2 > 1.
			int r = Sz, r2 = Sz * Sz;
			Point3D c = Center;
			switch (Sp)
			{
				case Shape.CircleA:
					for (int y = -r; y <= r; y++)
						for (int x = -r; x <= r; x++)
							if (x * x + y * y <= r2) ret.Add(new Point3D(c.X + x, c.Y + y, c.Z));
					break;
				case Shape.CircleC:
					for (int z = -r; z <= r; z++)
						for (int x = -r; x <= r; x++)
							if (x * x + z * z <= r2) ret.Add(new Point3D(c.X + x, c.Y, c.Z + z));
					break;
				case Shape.CircleS:
					for (int z = -r; z <= r; z++)
						for (int y = -r; y <= r; y++)
							if (y * y + z * z <= r2) ret.Add(new Point3D(c.X, c.Y + y, c.Z + z));
					break;
				case Shape.Ball:
				case Shape.Sphere:
					for (int z = -r; z <= r; z++)
						for (int y = -r; y <= r; y++)
							for (int x = -r; x <= r; x++)
								if (x * x + y * y + z * z <= r2) ret.Add(new Point3D(c.X + x, c.Y + y, c.Z + z));
					break;
				case Shape.Cylinder3:
					// Always exactly three slices, whatever the radius.
					for (int z = -1; z <= 1; z++)
						for (int y = -r; y <= r; y++)
							for (int x = -r; x <= r; x++)
								if (x * x + y * y <= r2) ret.Add(new Point3D(c.X + x, c.Y + y, c.Z + z));
					break;
				case Shape.Box:
					for (int z = Points[0].Z; z <= Points[1].Z; z++)
						for (int y = Points[0].Y; y <= Points[1].Y; y++)
							for (int x = Points[0].X; x <= Points[1].X; x++)
								ret.Add(new Point3D(x, y, z));
					break;
				case Shape.Line:
					{
						Point3D a = Points[0], b = Points[1];
						// Taking the longest axis difference as the step count moves each axis at
						// most one voxel per step. From (0,0,0) to (4,2,0), n = 4 and y runs 0,
						// 0.5, 1, 1.5, 2; Math.Round rounds halves to even, giving 0, 0, 1, 2, 2.
						int n = Math.Max(Math.Abs(b.X - a.X), Math.Max(Math.Abs(b.Y - a.Y), Math.Abs(b.Z - a.Z)));
						for (int i = 0; i <= n; i++)
						{
							// When both ends are the same voxel, n is 0, which gives a single
							// point and no division by zero.
							double k = n == 0 ? 0 : (double)i / n;
							ret.Add(new Point3D((int)Math.Round(a.X + (b.X - a.X) * k), (int)Math.Round(a.Y + (b.Y - a.Y) * k),
								(int)Math.Round(a.Z + (b.Z - a.Z) * k)));
						}
					}
					break;
				case Shape.Polygon:
					{
						int axis = polygonAxis();
						// Finds the polygon's bounding rectangle in plane coordinates; each voxel
						// inside it is then tested.
						int minU = int.MaxValue, maxU = int.MinValue, minV = int.MaxValue, maxV = int.MinValue;
						foreach (Point3D p in Points)
						{
							int u, v; toPlane(p, axis, out u, out v);
							minU = Math.Min(minU, u); maxU = Math.Max(maxU, u);
							minV = Math.Min(minV, v); maxV = Math.Max(maxV, v);
						}
						for (int v = minV; v <= maxV; v++)
							for (int u = minU; u <= maxU; u++)
								if (insidePolygon(u, v, axis)) ret.Add(fromPlane(u, v, axis));
					}
					break;
			}
			return ret.ToArray();
		}

		public bool IsInside(Point3D p)
		{
			if (Sp == Shape.Polygon)
			{
				int axis = polygonAxis();
				int u, v; toPlane(p, axis, out u, out v);
				// A point off the polygon's plane maps back to a different voxel, so the fromPlane
				// comparison rejects it before the 2D test.
				return fromPlane(u, v, axis) == p && insidePolygon(u, v, axis);
			}
			// The full voxel list is rebuilt on every call, so the cost grows with the size of the
			// region.
			return Array.IndexOf(GetAllPoint(), p) >= 0;
		}

		// The polygon lies in the plane where one coordinate is the same for every vertex:
		// 2 = axial (z), 1 = coronal (y), 0 = sagittal (x). Otherwise the axial slice of the first vertex is used.
		private int polygonAxis()
		{
			// Collinear vertices can share several coordinates; the tests run in the order axial,
			// coronal, sagittal.
			if (Points.TrueForAll(p => p.Z == Points[0].Z)) return 2;
			if (Points.TrueForAll(p => p.Y == Points[0].Y)) return 1;
			if (Points.TrueForAll(p => p.X == Points[0].X)) return 0;
			return 2;
		}

		private static void toPlane(Point3D p, int axis, out int u, out int v)
		{
			if (axis == 2) { u = p.X; v = p.Y; }
			else if (axis == 1) { u = p.X; v = p.Z; }
			else { u = p.Y; v = p.Z; }
		}

		private Point3D fromPlane(int u, int v, int axis)
		{
			// The coordinate the plane holds fixed is taken from the first vertex.
			Point3D p0 = Points[0];
			if (axis == 2) return new Point3D(u, v, p0.Z);
			if (axis == 1) return new Point3D(u, p0.Y, v);
			return new Point3D(p0.X, u, v);
		}

		// Even-odd rule at the voxel centre; a voxel on an edge counts as inside.
		private bool insidePolygon(int u, int v, int axis)
		{
			bool inside = false;
			int n = Points.Count;
			for (int i = 0, j = n - 1; i < n; j = i++)
			{
				int ui, vi, uj, vj;
				toPlane(Points[i], axis, out ui, out vi);
				toPlane(Points[j], axis, out uj, out vj);
				// 辺上
				long cross = (long)(uj - ui) * (v - vi) - (long)(vj - vi) * (u - ui);
				if (cross == 0 && Math.Min(ui, uj) <= u && u <= Math.Max(ui, uj) && Math.Min(vi, vj) <= v && v <= Math.Max(vi, vj))
					return true;
				// The half-open comparison counts a vertex lying on the scan row only once, and it
				// skips horizontal edges, so vj - vi is never zero in the division.
				if ((vi > v) != (vj > v) && u < (double)(uj - ui) * (v - vi) / (vj - vi) + ui)
					inside = !inside;
			}
			return inside;
		}
	}
}
