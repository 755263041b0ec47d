/*
 * Fits a two-parameter tracer kinetic model to each voxel of a dynamic volume and builds a flow
 * map from the fits. Calculate rescales the blood curve once. For each voxel, in x-fastest order,
 * it then interpolates the frame activities, delays them, and runs Powell minimisation of
 * func_Cbf. func_Cbf integrates a model tissue curve into ct and sums its squared residuals
 * against r, using cb and the blood-volume fraction in q[4]. The fields cb, r, q and ct are
 * scratch state shared by Calculate, func_Cbf and Curves, so calls on one instance must not
 * overlap, and Curves reflects only the last voxel fitted.
 */
using System;
using System.Linq;

namespace VELLENEX
{
	internal class CalcCbf
	{
		/// <summary>
		/// Dynamic input volume; Calculate overwrites its Nf with 17.
		/// </summary>
		public Volume	CO2Matrix;
		/// <summary>
		/// Read at frame 0 for each voxel and divided by 100 into the blood-volume fraction q[4].
		/// </summary>
		public Volume	CbvMatrix;

		public double[]	Times;
		/// <summary>
		/// Divided by 9.139 into a local copy before interpolation against Times.
		/// </summary>
		public double[]	BloodData;

		private double[]	cb;
		/// <summary>
		/// Model settings read by func_Cbf: q[1] scales the integration step, q[3] limits the curve
		/// length and q[4] is the blood-volume fraction; only indices 1, 3 and 4 are set.
		/// </summary>
		private double[]	q = new double[5];
		private double[]	r;
		/// <summary>
		/// Model tissue curve written by func_Cbf; ct[0] is never assigned and stays 0, and q[3]
		/// must not exceed its 1000 entries.
		/// </summary>
		private double[]	ct = new double[1000];

		public CalcCbf()
		{
		}

		//全て計算
		public double[][] Calculate()
		{
			return Calculate(0, CO2Matrix.Nx, 0, CO2Matrix.Ny, 0, CO2Matrix.Nz);
		}

		//部分的に計算
		public double[][] Calculate(int x1, int nx, int y1, int ny, int z1, int nz)
		{
			//保存用のボリューム
			double[]	cbfMatrix = new double[nx*ny*nz];
			// Only voxels that reach the fit get an error value; background voxels keep the
			// default 0.
			double[]	errMatrix = new double[cbfMatrix.Length];

			int i;
			double[]	blood = new double[BloodData.Length];
			for (i=0; i<BloodData.Length; i++)
			{
				// Rescaled into a copy, so the caller's array and later calls see the original values.
				blood[i] = BloodData[i]/9.139;
			}

			this.cb = ValvivioLib.Interpolate(this.Times, blood);

			// Sets the frame count on the shared volume itself, so the arrays below hold 18
			// entries: a leading zero sample plus 17 frames.
			this.CO2Matrix.Nf = 17;

			//画像ActivityのフレームごとのCT
			double[]	activity = new double[this.CO2Matrix.Nf + 1];
			//中間時間
			double[]	times = new double[this.CO2Matrix.Nf + 1];

			// Output index, advancing with x fastest, then y, then z, across the requested
			// sub-box.
			int outint = 0;

			//ボクセルの計算
			for (int z=z1; z < nz+z1; z++)
			{
				for (int y=y1; y < ny+y1; y++)
				{
					for (int x=x1; x < nx+x1; x++)
					{
						activity[0] = 0;
						times[0] = 0;
						for (i=0; i<CO2Matrix.Nf; i++)
						{
							activity[i+1] = CO2Matrix.GetFloatValue(x, y, z, i);
							// Mid-frame time: the start plus half the duration, divided by 1000.
							times[i+1] = (CO2Matrix.FrameStartTime[i]+CO2Matrix.FrameDuration[i]/2)/1000;

						}
						//時間が全部ゼロだったら、古い形式のデータだったら
						if (times.All(t => t == 0))
							times = new double[] {0.000, 15.000, 37.500, 52.500, 67.500, 82.500, 97.500, 112.500, 127.500, 142.500, 157.500, 172.500, 195.00, 225.000, 255.000, 285.000, 315.000, 345.000};

						//バックグラウンド判定
						if (ValvivioLib.Max(activity) < 15000)
						{
							// Skips the fit, but outint still advances so later voxels keep their
							// positions; r is left from the previous fitted voxel.
							cbfMatrix[outint++] = 0;
							continue;
						}

						//normarise
						for (int j=0; j<activity.Length; j++)
							activity[j] *= 0.033783783783783786;

						r = ValvivioLib.Interpolate(times, activity);

						//アクチビティを遅らせる
						int delayStep = 10;
						double[]	delayedR = new double[r.Length];
						// Shifts the curve right by delayStep samples, so delayedR[i] = r[i-10]
						// and the first 10 entries are 0; e.g. delayedR[12] = r[2].
						for (int r1=0; r1<r.Length; r1++)
						{
							if (r1-delayStep < 0)
							{
								delayedR[r1] = 0;
								continue;
							}
							if (r1-delayStep >= r.Length)
							{
								delayedR[r1] = r[r.Length - 1];
								continue;
							}
							delayedR[r1] = r[r1 - delayStep];
						}
						r = delayedR;
						
						//2-compartment model
						q[1] = 1;
						// Leaves two samples of margin on the shorter curve: func_Cbf integrates
						// over i < q[3] and compares over i < q[3]-2.
						q[3] = Math.Min(cb.Length, r.Length) - 2;
						
						q[4] = this.CbvMatrix.GetFloatValue(x, y, z, 0)/100f;
						// Truncates to three decimals: a stored 4.567 gives 0.04567, then 0.045.
						q[4] = Math.Floor(q[4]*1000)/1000;

						//最適化
						//start  : 最適化開始座標
						//p      : 最適化後の解
						double[]	start = new double[3];
						double[]	p;
						// Initial guess, using indices 1 and 2 as func_Cbf does; index 0 stays 0.
						start[1] = 0.5; start[2] = 0.8;
						p = start;

						//Powell法
						PowellFunc	p_func = new PowellFunc(func_Cbf);
						Powell	pw = new Powell(p_func);
						// p is the same array as start, and the fitted values are read back from
						// it.
						pw.PowellStart(2, p, 0.00001);

						// Scaled by 1.05; e.g. p[1] = 0.4 gives 0.42, which is written to the
						// volume below as 42.
						cbfMatrix[outint] = p[1]*1.05;
						errMatrix[outint] = p[2];

						if (cbfMatrix[outint] < 0 || cbfMatrix[outint] > 3)
							cbfMatrix[outint] = 0;

						if (errMatrix[outint] < 0 || errMatrix[outint] > 3)
							errMatrix[outint] = 0;

						outint += 1;
					}
				}
			}

			//ボリュームを作る
			Volume	CbfVol = this.CO2Matrix.CloneWithoutVd();
			CbfVol.Nf = 1;
			CbfVol.StudyDescription = "CBF";
			CbfVol.Unit = "ml/100mg/min";
			CbfVol.CreateBlankVd();
			// Values outside 0 to 3 are zeroed before being scaled by 100 into the float volume.
			for (int outv=0; outv < cbfMatrix.Length; outv++)
			{
				if (cbfMatrix[outv] > 3)
					cbfMatrix[outv] = 0;
				if (cbfMatrix[outv] < 0)
					cbfMatrix[outv] = 0; 

				CbfVol.SetFloatValue(outv, (float)(cbfMatrix[outv]*100));
			}


			// Both arrays follow the same x-fastest voxel order as the written volume.
			return new double[][] {cbfMatrix, errMatrix};
		}

		/// <summary>
		/// Two-stage grid search minimising func_Cbf. A 0.1 grid (f1 from 0 to 1, f2 from 0.1 to 1)
		/// comes first, then a 0.01 grid within ±0.1 of the best point, skipping non-positive
		/// pairs; the best pair is left in k.
		/// </summary>
		private void lattice(int n, double []k, double tol)
		{
			double	err = Double.MaxValue;
			double	l_f1 = 0, l_f2 = 0;

			for (double f1=0; f1<=1.0; f1+=0.1)
				for (double f2=0.1; f2<=1.0; f2+=0.1)
				{
					k[1] = f1;
					k[2] = f2;
					double	e = func_Cbf(k);
					if (e < err)
					{
						err = e;
						l_f1 = f1;
						l_f2 = f2;
					}
				}
			double	min_f1 = l_f1-0.1, max_f1 = l_f1+0.1,
					min_f2 = l_f2-0.1, max_f2 = l_f2+0.1;
			for (double f1=min_f1; f1<=max_f1; f1+=0.01)
				for (double f2=min_f2; f2<=max_f2; f2+=0.01)
				{
					k[1] = f1;
					k[2] = f2;
					double	e;
					if (f1 > 0 && f2 > 0)
						e = func_Cbf(k);
					else
						e = Double.MaxValue;
						
					if (e < err)
					{
						err = e;
						l_f1 = f1;
						l_f2 = f2;
					}
				}

			k[1] = l_f1;
			k[2] = l_f2;
		}

		/// <summary>
		/// Shrinking 3x3 pattern search. Each round halves d, starting from 0.45, tries nine points
		/// around the pivot and moves the pivot to the best point found so far; after 10 rounds d
		/// is about 0.00088.
		/// </summary>
		private void threeByThree(int n, double []k, double tol)
		{
			//3*3inspection method
			double	err = Double.MaxValue,
			    l_f1 = Double.MaxValue, l_f2 = Double.MaxValue;
			double	pivotf1 = 0.51, pivotf2 = 0.51;
			double	d = 0.9;
			int		doubleSectionTimes = 10;
			
			for (int times = 0; times < doubleSectionTimes; times++)
			{
				d = d / 2;
				for (int i = -1; i <= 1; i++)
					for (int j = -1; j <= 1; j++)
					{
						double	x1 = d*i + pivotf1;
						double	f2 = d*j + pivotf2;
						k[1] = x1;
						k[2] = f2;
						double	e;
						if (x1 > 0 && f2 > 0)
							e = func_Cbf(k);
						else
							e = Double.MaxValue;
							
						if (e < err)
						{
							err = e;
							l_f1 = x1;
							l_f2 = f2;
						}
					}
				pivotf1 = l_f1;
				pivotf2 = l_f2;
			}

			k[1] = l_f1;
			k[2] = l_f2;

		}


		/// <summary>
		/// Descent from the current k: compares func_Cbf at k with forward steps of size precision
		/// in each parameter, then moves by step along the normalised decrease. It ends at the best
		/// point seen, not the last one.
		/// </summary>
		private void golf(int n, double []k, double precision)
		{
			double	step = 0.1;
			double	tmpErr = Double.MaxValue;
			double	lowerX1 = 0, lowerX2 = 0;
			int		loopLimit = 100;
			double	lastD1 = 0, lastD2 = 0;

			for (int i = 0; i < loopLimit; i++)
			{
				double	F1 = func_Cbf(k);
				if (F1 < tmpErr)
				{
					tmpErr = F1;
					lowerX1 = k[1];
					lowerX2 = k[2];
				}

				k[1] += precision;
				double	F2 = func_Cbf(k);
				k[1] -= precision;
				if (F2 < tmpErr)
				{
					tmpErr = F2;
					lowerX1 = (k[1]+precision);
					lowerX2 = k[2];
				}

				k[2] += precision;
				double	F3 = func_Cbf(k);
				k[2] -= precision;
				if (F3 < tmpErr)
				{
					tmpErr = F3;
					lowerX1 = k[1];
					lowerX2 = (k[2]+precision);
				}

				double	denki1 = F1-F2;
				double	denki2 = F1-F3;
				// Flat in both directions, so there is no direction to move.
				if (denki1 == 0 && denki2 == 0)
					break;

				// A negative dot product with the previous move means the direction reversed, so
				// step is halved; the loop stops once it falls below precision.
				if((denki1 * lastD1 + denki2 * lastD2) < 0)
				{
					step /= 2;
					if (step < precision)
					 	break;
				}

				double	tmpvec = Math.Sqrt(denki1*denki1 + denki2*denki2);
				denki1 = denki1 * step / tmpvec;
				denki2 = denki2 * step / tmpvec;
				lastD1 = denki1;
				lastD2 = denki2;
				k[1] += denki1;
				k[2] += denki2;
			}
			k[1] = lowerX1;
			k[2] = lowerX2;

		}

		/// <summary>
		/// 直前に計算したボクセルの実測曲線 r と、k1, p でのモデル曲線を 1 秒刻みで返す {時間, 実測, モデル}。
		/// 背景ボクセルで r が無ければ null。
		/// </summary>
		internal double[][] Curves(double k1, double p)
		{
			if (r == null)
				return null;
			// Recomputes ct for these parameters; q and cb still hold the values of the last
			// voxel.
			func_Cbf(k1, p);
			// Same range as the residual loop in func_Cbf, so rows 1 and 2 match the fitted
			// samples.
			int n = (int)q[3] - 2;
			double[][] ret = { new double[n], new double[n], new double[n] };
			for (int i = 0; i < n; i++)
			{
				ret[0][i] = i;
				ret[1][i] = r[i];
				ret[2][i] = (1 - q[4]) * kozosu * ct[i] + q[4] * cb[i];
			}
			return ret;
		}

		private double func_Cbf(double f, double p)
		{
			double[]	tmpk = new double[3];
			tmpk[1] = f;
			tmpk[2] = p;

			return func_Cbf(tmpk);
		}

		/// <summary>
		/// Tissue scale Vp in the model sum that is compared with r.
		/// </summary>
		private const double kozosu = 1.06;
		//error=resisual^2
		private double func_Cbf(double[] k)
		{
			double	retval = 0;

			//initialise
			double	mnl = q[1];
			int		max = (int)q[3];
			double	Vp = kozosu;
			double	sigmact = 0, CbT = 0;

			double x1 = k[1];
			double e2 = k[2];
			double cbv = q[4];
			// Half of the integration step: q[1]/60/2, which is 1/120 with q[1] = 1.
			double	dto2d = mnl/60/2;

			// Trapezoid solution of ct' = k1*cb - (k1/k2)*ct. CbT and sigmact hold the integrals
			// of cb and ct up to i-1, and ct[i] appears on both sides, so it is solved for by
			// dividing by hh.
			for (int i=1; i < max; i++)
			{
				double	hh = (1+x1/e2*dto2d);
				// Keeps the divisor positive; it only applies when x1/e2*dto2d is at or below -1.
				if (hh < 1e-20)
					hh = 1e-20;
				ct[i] = (
				 x1*CbT + x1* dto2d *cb[i-1] + x1* dto2d *cb[i]
				 -x1/e2*sigmact - x1/e2* dto2d *ct[i-1])
				 / (hh);

				sigmact = sigmact + ( ct[i-1]+ ct[i]) * dto2d;
				CbT = CbT + ( cb[i-1]+ cb[i]) * dto2d;
			}

			double	erro2;
			// Sum of squared residuals between (1-cbv)*1.06*ct + cbv*cb and r over the first max-2
			// samples.
			for (int i=0; i < max-2; i++)	{
				erro2 = (1-cbv) * Vp * ct[i]
				     +     cbv  * cb[i]
						- r[i];

				retval = retval + erro2*erro2;
			}

			return retval;
		}
	}
}
