// Stand-in for the MersenneTwister library: the MT19937 generator (Matsumoto and Nishimura's algorithm).
using System;

namespace MersenneTwister
{
    public static class MT19937
    {
        private const int N = 624;
        private const int M = 397;
        private const uint MatrixA = 0x9908b0dfu;
        private const uint UpperMask = 0x80000000u;
        private const uint LowerMask = 0x7fffffffu;
        private static readonly uint[] s_State = new uint[N];
        private static int s_Index = N + 1;

        public static void init_genrand(uint s)
        {
            s_State[0] = s;
            for (int i = 1; i < N; i++)
            {
                uint prev = s_State[i - 1];
                s_State[i] = 1812433253u * (prev ^ (prev >> 30)) + (uint)i;
            }
            s_Index = N;
        }

        /// <summary>Uniform on [0, 0xffffffff]; seeded from the clock unless init_genrand was called.</summary>
        public static uint genrand_int32()
        {
            if (s_Index >= N)
            {
                if (s_Index == N + 1)
                {
                    init_genrand((uint)Environment.TickCount64);
                }
                for (int k = 0; k < N; k++)
                {
                    uint y = (s_State[k] & UpperMask) | (s_State[(k + 1) % N] & LowerMask);
                    s_State[k] = s_State[(k + M) % N] ^ (y >> 1) ^ ((y & 1u) * MatrixA);
                }
                s_Index = 0;
            }
            uint x = s_State[s_Index++];
            x ^= x >> 11;
            x ^= (x << 7) & 0x9d2c5680u;
            x ^= (x << 15) & 0xefc60000u;
            x ^= x >> 18;
            return x;
        }

        /// <summary>Uniform in [0, 1).</summary>
        public static double Real2()
        {
            return genrand_int32() * (1.0 / 4294967296.0);
        }
    }
}
