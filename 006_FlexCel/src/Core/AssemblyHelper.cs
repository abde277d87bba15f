/*
 * Gives reflection access to the assembly running this code and to the assembly that declares a
 * given type.
 */
using System;
using System.Reflection;

namespace FlexCel.Core
{
    [Keep]
    internal static class AssemblyHelper
    {
        public static Assembly GetFlexCelAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        public static Assembly GetAssembly(this Type t)
        {
            return t.Assembly;
        }
    }
}
