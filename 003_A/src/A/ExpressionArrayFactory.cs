namespace A
{
    using System.Linq.Expressions;

    /// <summary>
    /// Allocates an Expression array of the given length with every slot null.
    /// </summary>
    internal sealed class ExpressionArrayFactory
    {
        internal static Expression[] Create(int length)
        {
            return new Expression[length];
        }
    }
}
