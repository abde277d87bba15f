/*
 * Holds RC4 cipher state: PrepareKey runs the standard key schedule over a 256-byte permutation
 * and resets both indexes, and each later Encrypt call continues the same keystream, XORing it
 * into the buffer.
 */
using System;

namespace FlexCel.XlsAdapter
{
    internal class TFlexCelRC4
    {
        private int x;
        private int y;
        private readonly byte[] Permutation = new byte[256];

        public TFlexCelRC4()
        {
        }

        /// <summary>
        /// KeyDataLength must be positive and no larger than KeyData.Length, because the key is
        /// repeated cyclically; a 5-byte key feeds bytes 0..4, 0..4 and so on into the 256 swaps.
        /// </summary>
        public void PrepareKey(byte[] KeyData, int KeyDataLength)
        {
            for (int i = 0; i < Permutation.Length; i++)
            {
                Permutation[i] = (byte)i;
            }

            x = 0;
            y = 0;
            int index2 = 0;

            for (int i = 0; i < Permutation.Length; i++)
            {
                index2 = (KeyData[i % KeyDataLength] + Permutation[i] + index2) % Permutation.Length;

                byte temp = Permutation[i];
                Permutation[i] = Permutation[index2];
                Permutation[index2] = temp;
            }
        }

        public void Encrypt(byte[] Buffer, int start, int Len)
        {
            for (int n = start; n < start + Len; n++)
            {
                x = (x + 1) % 256;
                y = (Permutation[x] + y) % 256;

                byte temp = Permutation[x];
                Permutation[x] = Permutation[y];
                Permutation[y] = temp;

                int XorIndex = (Permutation[x] + Permutation[y]) % 256;
                // A null buffer still advances x, y and the permutation, so callers can discard
                // keystream bytes without any data.
                if (Buffer != null) Buffer[n] ^= Permutation[XorIndex];
            }
        }
    }
}
