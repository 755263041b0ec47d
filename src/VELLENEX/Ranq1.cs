/*
 * Generates a 64-bit pseudo-random sequence by three xorshift steps and a multiply, seeded by
 * XORing the argument into a fixed start. Double scales each value to a double, and Int32 keeps
 * its low 32 bits.
 */
using System;

namespace VELLENEX
{
    class Ranq1
    {
        UInt64 v = 4101842887655102017UL;

        public Ranq1(UInt64 j)
        {
            v = v ^ j;
            v = this.Int64();
        }

        public UInt64 Int64()
        {
            v ^= v >> 21;
            v ^= v << 35;
            v ^= v >> 4;

            return v * 2685821657736338717U;
        }

        public double Double()
        {
            return 5.421010862427522e-20 * this.Int64();
        }

        public uint Int32()
        {
            return (uint)this.Int64();
        }
    }
}
