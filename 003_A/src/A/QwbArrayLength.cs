using DataProviderSage.OdbcStage;
using System;

namespace A
{
    /// <summary>
    /// Converts a QWB array's length to UIntPtr; for example, three items give 3.
    /// </summary>
    internal sealed class QwbArrayLength
    {
        internal static UIntPtr Get(QWB[] items)
        {
            return new UIntPtr((uint) items.Length);
        }
    }
}
