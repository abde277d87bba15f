namespace A
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Implicit values 0 to 7 in declaration order; reordering members changes them.
    /// </summary>
    public enum ProcessResult
    {
        Z,
        O,
        Unmatched,
        Unchanged,
        Ignore,
        MightNeedUpdating,
        MightNeedInserting,
        NewlyAdded
    }
}
