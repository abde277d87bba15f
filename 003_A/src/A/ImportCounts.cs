namespace A
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Holds five public int counters, each zero in a default instance; assigning the struct copies
    /// every count.
    /// </summary>
    public struct ImportCounts
    {
        public int Z;
        public int SalesClientsAdded;
        public int J;
        public int ChartCodesMapped;
        public int MB;
    }
}
