/*
 * Compares two strings by ordinal, case-sensitive value; two nulls count as equal.
 */
namespace A
{
    using System;

    internal sealed class StringComparer
    {
        internal static bool AreEqual(string left, string right)
        {
            return left == right;
        }
    }
}
