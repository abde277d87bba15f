/*
 * Internal list types over List<uint> and List<int>, each with an empty constructor and one that
 * presets the capacity.
 */
using System.Collections.Generic;

namespace FlexCel.Core
{
    internal class UInt32List: List<uint>
    {
        internal UInt32List()
        {

        }
        internal UInt32List(int capacity): base(capacity)
        {

        }
    }

    internal class Int32List: List<int>
    {
        internal Int32List()
        {

        }
        internal Int32List(int capacity): base(capacity)
        {

        }
    }

}
