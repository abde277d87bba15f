/*
 * An attribute whose single string argument is not stored anywhere.
 */
using System;

namespace AppState
{
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
