/*
 * Returns the shared empty array for a type through Array.Empty.
 */
using System;

namespace FlexCel.Core
{
    internal static class ArrayHelper
    {
        public static T[] Empty<T>()
        {
            return Array.Empty<T>();
        }
    }
}
