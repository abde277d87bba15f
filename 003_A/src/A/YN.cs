namespace A
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Covariant: a YN of subclasses can stand in for a YN of base types.
    /// </summary>
    public interface YN<out TLeft, out TRight> where TLeft : class where TRight : DataRow
    {
        IEnumerable<TLeft> LeftSource { get; }
        IEnumerable<TRight> RightSource { get; }
    }
}
