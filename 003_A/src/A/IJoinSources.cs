namespace A
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Covariant: an IJoinSources of subclasses can stand in for an IJoinSources of base types.
    /// </summary>
    public interface IJoinSources<out TLeft, out TRight> where TLeft : class where TRight : DataRow
    {
        IEnumerable<TLeft> LeftSource { get; }
        IEnumerable<TRight> RightSource { get; }
    }
}
