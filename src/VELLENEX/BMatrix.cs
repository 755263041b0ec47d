/*
 * A 2x2 matrix of doubles, stored row by row and starting as the identity when built without
 * arguments. The operators *, +, binary - and unary - each return a new matrix and leave their
 * operands unchanged. Inverse divides the swapped and negated entries by the determinant. It
 * throws when the determinant's magnitude is below 0.000001.
 */
using System;

namespace VELLENEX
{
	// BMatrix:  2x2 matrix with some functionality and arithmetic.
	//   Uses:  Transformation and Anlyssis 2x2 matrices
	public class BMatrix
	{
		private double[,] t = new double[2,2];

		public BMatrix() { init(); }
		public BMatrix(double m00, double m01, double m10, double m11)
		{
			t[0,0]=m00; t[0,1]=m01; t[1,0]=m10; t[1,1]=m11;
		}

		/// <summary>
		/// Indices outside 0..1 throw IndexOutOfRangeException from the underlying array.
		/// </summary>
		public double this[int i, int j] 
		{
			set { t[i,j]=value; }
			get { return t[i,j]; }
		}

		public void init() { t[0,0]=1; t[0,1]=0; t[1,0]=0; t[1,1]=1; }
		
		override public string ToString()
		{
			string s="";
			for (int i=0; i<2; i++)
			{
				s+="| ";
				for (int j=0; j<2; j++)
					s+= string.Format("{0,6:0.000} ",t[i,j]);
				s+="|\r\n";
			}
			// Drops the trailing "\r\n" so the last row ends without a line break.
			return s.Substring(0,s.Length-2);
		}

		static public BMatrix operator * (BMatrix a, BMatrix b)
		{
			BMatrix m = new BMatrix();
			for (int i=0; i<2; i++)
				for (int j=0; j<2; j++)
				{
					// New BMatrix() starts as the identity, so each entry is cleared before
					// summing.
					m.t[i,j] = 0;
					for (int k=0; k<2; k++)
						m.t[i,j] += a.t[i,k] * b.t[k,j];
				}

			return m;
		}

		static public BMatrix operator + (BMatrix a, BMatrix b)
		{
			BMatrix m = new BMatrix();
			m.t[0,0] = a.t[0,0] + b.t[0,0];
			m.t[0,1] = a.t[0,1] + b.t[0,1];
			m.t[1,0] = a.t[1,0] + b.t[1,0];
			m.t[1,1] = a.t[1,1] + b.t[1,1];

			return m;
		}

		static public BMatrix operator - (BMatrix a, BMatrix b)
		{
			BMatrix m = new BMatrix();
			m.t[0,0] = a.t[0,0] - b.t[0,0];
			m.t[0,1] = a.t[0,1] - b.t[0,1];
			m.t[1,0] = a.t[1,0] - b.t[1,0];
			m.t[1,1] = a.t[1,1] - b.t[1,1];

			return m;
		}

		static public BMatrix operator - (BMatrix a)
		{
			BMatrix m = new BMatrix();
			m.t[0,0] = -a.t[0,0];
			m.t[0,1] = -a.t[0,1];
			m.t[1,0] = -a.t[1,0];
			m.t[1,1] = -a.t[1,1];

			return m;
		}

		// Inverse() does not check that elements are scale numbers
		public BMatrix Inverse()
		{
			BMatrix m = new BMatrix();
            double deter = t[0,0]*t[1,1]-t[0,1]*t[1,0];

            // For example, rows (1,2) and (2,4) give 1*4-2*2=0, so this throws.
            if (Math.Abs(deter) < 0.000001)
                throw new DivideByZeroException("BMatrix.Inverse() cannot calculate the inverse of the 2x2 matrix");

			// For example, [[2,0],[0,4]] has deter 8, giving [[0.5,0],[0,0.25]].
			m.t[0,0] = t[1,1] / deter;
			m.t[0,1] = -t[0,1] / deter;
			m.t[1,0] = -t[1,0] / deter;
			m.t[1,1] = t[0,0] / deter;
			return m;
		}
	}
}
