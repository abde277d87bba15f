namespace A
{
    using DataProviderSage.OdbcStage;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Holds one static IWB enumerator shared by all callers; it stays null until something assigns
    /// it.
    /// </summary>
    internal sealed class IwbEnumeratorHolder
    {
        internal static IEnumerator<IWB> Enumerator;

        private static void Initialize()
        {
        }
    }
}
