/*
 * Stores a width fixed at construction beside an empty integer-to-integer dictionary; no members
 * here read either.
 */
using System.Collections.Generic;

namespace DataPipe
{
    internal class MimimumArrayWidthDictionary
    {
        readonly int Width;

        Dictionary<int, int> innerContainer =new Dictionary<int, int>();


        public MimimumArrayWidthDictionary(int width)
        {
            Width = width;
        }
    }
}
