/*
 * Implements a mutable complex-number value type with arithmetic operators, modulus and conjugate,
 * plus converters that turn double or float arrays into complex arrays whose imaginary parts are
 * zero. The == and != operators compare both parts exactly, so values that differ only by rounding
 * count as unequal.
 */
using System;

namespace VELLENEX
{
    public struct Complex
    {
        public double Re, Im;

        public Complex(double re, double im)
        {
            Re = re;
            Im = im;
        }

        public override string ToString()
        {
            // The sign is written separately from the magnitude, so Re=3, Im=-2 gives "3-2i". A
            // negative-zero imaginary part fails the < 0 test and prints as "+0i".
            string s = string.Format("{0}{1}{2}i", Re, Im < 0 ? "-" : "+", Math.Abs(Im));

            return s;
        }

        public double Mod2()
        {
            return Re * Re + Im * Im;
        }

        public double Mod()
        {
            return Math.Sqrt(this.Mod2());
        }

        public static bool operator ==(Complex a, Complex b)
        {
            return a.Re == b.Re && a.Im == b.Im;
        }

        public static bool operator !=(Complex a, Complex b)
        {
            return a.Re != b.Re || a.Im != b.Im;
        }

        public static Complex operator *(Complex a, Complex b)
        {
            double nRe = a.Re * b.Re - a.Im * b.Im;
            double nIm = a.Re * b.Im + a.Im * b.Re;

            return new Complex(nRe, nIm);
        }

        public static Complex operator /(Complex a, Complex b)
        {
            // Division multiplies a by the conjugate of b and divides by b's squared modulus. For
            // example, (1+2i)/(3+4i) gives pow2=25, nRe=11 and nIm=2, so the result is 0.44+0.08i.
            // A zero divisor yields NaN or infinite parts instead of throwing.
            double pow2 = b.Mod2();

            double nRe = a.Re * b.Re + a.Im * b.Im;
            double nIm = -a.Re * b.Im + a.Im * b.Re;

            return new Complex(nRe / pow2, nIm / pow2);
        }

        public static Complex operator *(Complex a, double b)
        {
            double nRe = a.Re * b;
            double nIm = a.Im * b;
            return new Complex(nRe, nIm);
        }

        public static Complex operator +(Complex a, Complex b)
        {
            double nRe = a.Re + b.Re;
            double nIm = a.Im + b.Im;

            return new Complex(nRe, nIm);
        }

        public static Complex operator -(Complex a, Complex b)
        {
            double nRe = a.Re - b.Re;
            double nIm = a.Im - b.Im;

            return new Complex(nRe, nIm);
        }

        public Complex Conj()
        {
            double nRe = this.Re;
            double nIm = -this.Im;

            return new Complex(nRe, nIm);
        }

        public static Complex[] ToComplexArray(double[] a)
        {
            // An empty input gives an empty result, and a null input throws on a.Length before
            // anything is allocated.
            Complex[] c = new Complex[a.Length];

            for(int i = 0; i < c.Length; i++)
            {
                c[i].Re = a[i];
                c[i].Im = 0.0;
            }

            return c;
        }

        public static Complex[] ToComplexArray(float[] a)
        {
            Complex[] c = new Complex[a.Length];

            for (int i = 0; i < c.Length; i++)
            {
                c[i].Re = a[i];
                c[i].Im = 0.0;
            }

            return c;
        }
        
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }        
    }
}
