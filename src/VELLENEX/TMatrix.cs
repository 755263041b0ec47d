using System;

namespace VELLENEX
{
	// TMatrix:  4x4 homogeneous matrix for 3D affine transforms.
	//   Uses:  Volume.Transform. Points are column vectors, so in a*b the transform b acts first.
	public class TMatrix
	{
		private double[,] t = new double[4,4];

		public TMatrix() { init(); }

		public void init()
		{
			for (int i=0; i<4; i++)
				for (int j=0; j<4; j++)
					t[i,j] = (i == j) ? 1 : 0;
		}

		// 平行移動
		static public TMatrix Move(float dx, float dy, float dz)
		{
			TMatrix m = new TMatrix();
			m.t[0,3] = dx; m.t[1,3] = dy; m.t[2,3] = dz;
			return m;
		}

		// X軸回りの回転 (radian)
		static public TMatrix RotateX(double rad)
		{
			TMatrix m = new TMatrix();
			double c = Math.Cos(rad), s = Math.Sin(rad);
			m.t[1,1] = c; m.t[1,2] = -s;
			m.t[2,1] = s; m.t[2,2] = c;
			return m;
		}

		// Y軸回りの回転 (radian)
		static public TMatrix RotateY(double rad)
		{
			TMatrix m = new TMatrix();
			double c = Math.Cos(rad), s = Math.Sin(rad);
			m.t[0,0] = c; m.t[0,2] = s;
			m.t[2,0] = -s; m.t[2,2] = c;
			return m;
		}

		// Z軸回りの回転 (radian)
		static public TMatrix RotateZ(double rad)
		{
			TMatrix m = new TMatrix();
			double c = Math.Cos(rad), s = Math.Sin(rad);
			m.t[0,0] = c; m.t[0,1] = -s;
			m.t[1,0] = s; m.t[1,1] = c;
			return m;
		}

		static public TMatrix operator * (TMatrix a, TMatrix b)
		{
			TMatrix m = new TMatrix();
			for (int i=0; i<4; i++)
				for (int j=0; j<4; j++)
				{
					// new TMatrix() starts as identity, so each element is reset first.
					m.t[i,j] = 0;
					for (int k=0; k<4; k++)
						m.t[i,j] += a.t[i,k] * b.t[k,j];
				}
			return m;
		}

		// (x,y,z) を変換した座標を返す
		public void MovePoint(float x, float y, float z, out float nx, out float ny, out float nz)
		{
			nx = (float)(t[0,0] * x + t[0,1] * y + t[0,2] * z + t[0,3]);
			ny = (float)(t[1,0] * x + t[1,1] * y + t[1,2] * z + t[1,3]);
			nz = (float)(t[2,0] * x + t[2,1] * y + t[2,2] * z + t[2,3]);
		}
	}
}
