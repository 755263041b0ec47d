/*
 * Minimizes a caller-supplied function of n variables with Powell's direction-set method, which
 * needs no derivatives. PowellStart keeps a set of search directions and calls linmin for each
 * one. linmin stores the start point and direction in the shared pcom, xicom and ncom fields, so
 * that mnbrak and then brent can search along the line through f1dim alone. All vectors are
 * indexed from 1 to n, and p is overwritten in place with the minimum found.
 */
using System;

namespace VELLENEX
{
	//===============================================================================================================
	
	internal class Powell
	//**************************************************************************
	//	Powell's method	
	//**************************************************************************
	{
		private PowellFunc powellFunc;
		private double arg;
		private double arg1;
		private double arg2;
		/// <summary>
		/// These hold the line being searched; linmin sets them before mnbrak and brent call f1dim,
		/// so they are valid only during one linmin call.
		/// </summary>
		private int ncom;
		private double[] pcom;
		private double[] xicom;

		public Powell(PowellFunc pf)
		{
			this.powellFunc = pf;
		}

		double SQR(double a)
		{
			arg = a;
			return ((a) == 0.0 ? 0.0 : ((a) * (a)));
		}

		double FMAX(double a, double b)
		{
			arg1 = a; arg2 = b;
			return (a > b ? a : b);	
		}

		/// <summary>
		/// Returns the magnitude of a with the sign of b, treating a zero b as positive; for
		/// example, SIGN(3, -0.1) is -3.
		/// </summary>
		double SIGN(double a, double b)
		{
			return (b >= 0.0 ? Math.Abs(a) : -Math.Abs(a));
		}


		/// <summary>
		/// GOLD grows a bracket in mnbrak; CGOLD is the fraction of an interval taken by a
		/// golden-section step in brent.
		/// </summary>
		const double GOLD = 1.618034;
		const double CGOLD = 0.381966;
		const double GLIMIT = 100.0;
		const double ITMAX =	100;
		const double TINY= 1.0e-20;
		const double ZEPS = 1.0e-30;
		const double TOL = 0.0002;
		
		// ---------------
		public void PowellStart(int n,double[] p,double ftol)
		//	<input/> n	:	Num of variaables			
		//	<input/> p	:	Variable array
		//	<input/> ftol:  Tolerance
		// ---------------

		{
			int i,ibig,j;
			double del,fp,fptt,t;
		
			double[] pt = new double[100];
			double[] ptt = new double[100];
			double[] xit = new double[100];
			// xi holds direction i, component j at n*j+i, so n*n+n must stay below 200.
			double[] xi = new double[200];

			// Init unit matrix
			for(j=1 ; j<=n ; j++)
			{
				for (i=1 ; i<=n ; i++)
				{
					xi[n*j+i] = 0.0;
				}
			}

			for (i=1 ; i<=n ; i++)
			{
				xi[n*i+i] = 1.0;
			}

			double fret = powellFunc(p);

			for (j=1 ; j<=n ; j++)
			{
				pt[j]=p[j];

			}

			for(int iter=1; ; ++iter) 
			{
				fp=fret;
				// ibig remembers which direction gave the largest single drop (del), because that
				// direction is the one that may be replaced.
				ibig=0;
				del=0.0;
				for (i=1 ; i<=n ; i++)
				{
					for (j=1 ; j<=n ; j++)
					{
						xit[j] = xi[n*j+i];
					}
					fptt=fret;
					linmin(p,xit,n,ref fret);
					
					if (Math.Abs(fptt-fret)>del)
					{
						del=Math.Abs(fptt-fret);
						ibig=i;
					}
				}
				// Converges when a whole pass gains little relative to the function size; for
				// example, fp = 10, fret = 9.9995 and ftol = 1e-4 give 0.001 <= 0.002, so it
				// returns.
				if (2.0*Math.Abs(fp-fret) <= ftol*(Math.Abs(fp)+Math.Abs(fret)))
				{
					return;
				}

				if (iter == ITMAX)
				{
					return;
				}
				for (j=1 ; j<=n ; j++)
				{
					// ptt extrapolates p once more along this pass's net move, and xit becomes
					// that move, the candidate new direction.
					ptt[j]=2.0*p[j]-pt[j];		
					xit[j]=p[j]-pt[j];
					pt[j]=p[j];
				}

				fptt = powellFunc(ptt);

				// The net move is adopted only if the extrapolated point is lower and t < 0; the
				// largest-drop direction is then dropped, and the new direction is stored last.
				if (fptt < fp)
				{
					t = 2.0*(fp-2.0*fret+fptt)*SQR(fp-fret-del)-del*SQR(fp-fptt);
					if (t < 0.0) {
						linmin(p,xit,n,ref fret);		
						
						for(j=1 ; j<=n ; j++)
						{
							xi[n*j+ibig]=xi[n*j+n];
							xi[n*j+n]=xit[j];
						}
					}
				}
			}
		}

		// ---------------
		private void linmin(double[] p, double[] xi,int n,ref double fret)
		// ---------------
		{
			pcom = new double[50];
			xicom= new double[50];

			ncom = n;
			for (int j=1 ; j<=n ; j++)
			{
				pcom[j]=p[j];
				xicom[j]=xi[j];
			}
			// Starts from x = 0 and x = 1, the current point and one full step along xi; mnbrak
			// moves these until ax, xx, bx bracket a minimum.
			double ax=0.0, xx=1.0, bx=0.0; 
			double fa=0.0, fx=0.0, fb=0.0; 
			double xmin=0.0;
			mnbrak(ref ax,ref xx,ref bx,ref fa,ref fx,ref fb);

			fret=brent(ax,xx,bx,TOL,ref xmin);
			for (int j=1 ; j<=n ; j++)
			{
				xi[j] *= xmin;
				p[j] += xi[j];
			}
		}

		/// <summary>
		/// Maps a scalar step x to the point pcom + x·xicom and evaluates the objective there.
		/// </summary>
		private double f1dim(double x)
		//-------------------------------------------------------------------------------------------
		{
			double val;
			double[] xt = new double[100];
			for (int j=1 ; j<=ncom ; j++)
			{
				xt[j]=pcom[j]+x*xicom[j];
			}
			val = powellFunc(xt);
			return val;
		}
		//===============================================================================================

		private double brent(double ax,double bx,double cx,double tol,ref double xmin)
		//-------------------------------------------------------------------------------------------
		{
			// Uses parabolic interpolation through the three best points x, w and v, and falls
			// back to golden-section steps, keeping the minimum inside [a, b].
			int iter;
			double a,b,d=0.0,etemp,fu,fv,fw,fx,p,q,r,tol1,tol2,u,v,w,x,xm;
			double e=0.0;

			a=(ax < cx ? ax : cx);
			b=(ax > cx ? ax : cx);
			x=w=v=bx;
			fw=fv=fx=f1dim(x);

			for (iter=1;iter<=ITMAX;iter++) 
			{
				xm=0.5*(a+b);
				// For example, tol = 0.0002 and x = 5 give tol1 ≈ 0.001, so the search ends once
				// the bracket around the midpoint is about 0.004 wide.
				tol2=2.0*(tol1=tol*Math.Abs(x)+ZEPS);
				if (Math.Abs(x-xm) <= (tol2-0.5*(b-a))) 
				{
					xmin=x;
					return fx;
				}
				if (Math.Abs(e) > tol1) 
				{
					r=(x-w)*(fx-fv);
					q=(x-v)*(fx-fw);
					p=(x-v)*q-(x-w)*r;
					q=2.0*(q-r);
					if (q > 0.0) p = -p;
					q=Math.Abs(q);
					etemp=e;
					e=d;
					// The parabolic step is rejected if it is not under half the step before last
					// or leaves [a, b].
					if (Math.Abs(p) >= Math.Abs(0.5*q*etemp) || 
						p <= q*(a-x) || p >= q*(b-x))
						d=CGOLD*(e=(x >= xm ? a-x : b-x));
					else 
					{
						d=p/q;
						u=x+d;

						if (u-a < tol2 || b-u < tol2)
						{
							d=SIGN(tol1,xm-x);
						}
					}
				} 
				else 
				{
					d=CGOLD*(e=(x >= xm ? a-x : b-x));
				}
				 // Steps shorter than tol1 are lengthened to tol1, so each new evaluation differs
				 // from x.
				 u = (Math.Abs(d) >= tol1 ? x+d : x+SIGN(tol1,d));
				
				fu=f1dim(u);
				if (fu <= fx) 
				{
					if (u >= x) 
					{
						a=x;
					} 
					else 
					{
						b=x;
					}
					v=w;
					w=x;
					x=u;
					fv=fw;
					fw=fx;
					fx=fu;

				} 
				else 
				{
					if (u<x) 
					{
						a=u;
					} 
					else 
					{
						b=u;
					}
					if (fu <= fw || w == x) 
					{
						v=w;
						w=u;
						fv=fw;
						fw=fu;
					} 
					else if (fu <= fv || v == x || v == w) 
					{
						v=u;
						fv=fu;
					}
				}
			}

			xmin=x;
			return fx;
		}

		//===============================================================================================
		private void mnbrak(
			ref double ax,
			ref double bx,
			ref double cx,
			ref double fa,
			ref double fb,
			ref double fc
			)
		//-------------------------------------------------------------------------------------------
		{
			fa = f1dim(ax);
			fb = f1dim(bx);

			// Swapping makes the search run downhill from ax; for example, ax = 0 and bx = 1 give
			// cx = 2.618034.
			if (fb > fa)
			{
				double s;
				s = ax;
				ax = bx;
				bx = s;
				s = fb;
				fb = fa;
				fa = s;
			}
			cx = bx + GOLD*(bx-ax);
			fc = f1dim(cx);

			while(fb > fc)
			{	
				double r=(bx-ax)*(fb-fc);
				double q=(bx-cx)*(fb-fa);
				// u is the parabola's vertex; TINY keeps the denominator from reaching zero.
				double u=bx-((bx-cx)*q-(bx-ax)*r)/
					(2.0*SIGN(FMAX(Math.Abs(q-r),TINY),q-r));
				// ulim caps extrapolation at 100 bracket widths beyond bx.
				double ulim=bx+GLIMIT*(cx-bx);

				double fu;

				if ((bx-u)*(u-cx) > 0.0) 
				{
					fu=f1dim(u);
					if (fu < fc) 
					{
						ax=bx;
						bx=u;
						fa=fb;
						fb=fu;
						return;
					} 
					else if (fu > fb) 
					{
						cx=u;
						fc=fu;
						return;
					}
					u=cx+GOLD*(cx-bx);
					fu=f1dim(u);
				} 
				else if ((cx-u)*(u-ulim) > 0.0) 
				{
					fu=f1dim(u);

					if (fu < fc) 
					{
						bx=cx;
						cx=u;
						u=cx+GOLD*(cx-bx);
						fb=fc;
						fc=fu;
						fu=f1dim(u);;
					}
				} 
				else if ((u-ulim)*(ulim-cx) >= 0.0) 
				{
					u=ulim;
					fu=f1dim(u);
				} 
				else 
				{
					u=cx+GOLD*(cx-bx);
					fu=f1dim(u);
				}
				ax=bx;
				bx=cx;
				cx=u;
				fa=fb;
				fb=fc;
				fc=fu;
			}

		}
		//===============================================================================================
		
	}
}
