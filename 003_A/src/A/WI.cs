namespace A
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Implicit values 0 to 3 in declaration order; reordering members changes them.
    /// </summary>
    public enum WI
    {
        Z,
        O,
        J,
        T
    }
}
