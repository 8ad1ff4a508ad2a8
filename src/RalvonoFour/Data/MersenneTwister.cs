/*
 * A pseudorandom generator of the MT19937 kind. The constructor fills a 624-word state from the
 * seed. NextUInt regenerates the whole state once every 624 draws and tempers each word it hands
 * out. Next scales that word down to a range.
 */
namespace RalvonoFour.Data
{
    /// <summary>
    /// Generador pseudoaleatorio MT19937 (Mersenne Twister).
    /// </summary>
    public class MersenneTwister
    {
        private const int N = 624;
        private const int M = 397;
        private const uint MatrixA = 0x9908b0df;
        private const uint UpperMask = 0x80000000;
        private const uint LowerMask = 0x7fffffff;

        private readonly uint[] mt = new uint[N];
        private int mti;

        public MersenneTwister(int seed)
        {
            // The cast keeps the bits of a negative seed, so -1 becomes 4294967295; the loop ends
            // with mti at 624, which forces a full regeneration on the first draw.
            mt[0] = (uint)seed;
            for (mti = 1; mti < N; mti++)
                mt[mti] = 1812433253 * (mt[mti - 1] ^ (mt[mti - 1] >> 30)) + (uint)mti;
        }

        /// <summary>
        /// Entero en [0, maxValue).
        /// </summary>
        public int Next(int maxValue)
        {
            // Multiplying by 2^-32 gives a fraction in [0, 1), which is then scaled and truncated;
            // for example, a word of 2147483648 with maxValue 10 gives 0.5 * 10 = 5.
            return (int)(NextUInt() * (1.0 / 4294967296.0) * maxValue);
        }

        private uint NextUInt()
        {
            uint y;
            if (mti >= N)
            {
                int kk;
                for (kk = 0; kk < N - M; kk++)
                {
                    y = (mt[kk] & UpperMask) | (mt[kk + 1] & LowerMask);
                    mt[kk] = mt[kk + M] ^ (y >> 1) ^ ((y & 1) * MatrixA);
                }
                for (; kk < N - 1; kk++)
                {
                    y = (mt[kk] & UpperMask) | (mt[kk + 1] & LowerMask);
                    mt[kk] = mt[kk + (M - N)] ^ (y >> 1) ^ ((y & 1) * MatrixA);
                }
                y = (mt[N - 1] & UpperMask) | (mt[0] & LowerMask);
                mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ ((y & 1) * MatrixA);
                mti = 0;
            }

            y = mt[mti++];
            y ^= y >> 11;
            y ^= (y << 7) & 0x9d2c5680;
            y ^= (y << 15) & 0xefc60000;
            y ^= y >> 18;
            return y;
        }
    }
}
