using System;

namespace FlexCel.Core
{
    internal static class StringHelper
    {

        public static bool Contains([Keep] string s, [Keep] char c)
        {
            // This is an ordinal match on the one-character string, and a null s throws.
            return s.Contains(c.ToString()); //NETCore does not have char decl.
        }
    }
}
