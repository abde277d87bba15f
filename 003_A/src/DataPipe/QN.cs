/*
 * Static tests that each return true when a data path contains any one of a fixed set of
 * substrings, plus a mutable value type that holds several fields.
 */
namespace DataPipe;

using DataAccessDB;

public class QN
{
    public static bool Z(string dataPath) {
        // String.Contains here is ordinal and case-sensitive, and a null path throws.
        return dataPath.Contains("Galnerix"       )
               || dataPath.Contains("Ixnenex_Paper")
               || dataPath.Contains("SoldaLio" )
               || dataPath.Contains("Alsaria_Frim" )
               || dataPath.Contains("LantaRel"     );
    }

    public static bool O(string dataPath)
    {
        return dataPath.Contains("RalvoVex"        )
               || dataPath.Contains("Evrinix_Valley"       )
               || dataPath.Contains("DRARETRA"             )
               || dataPath.Contains("Closing_Balances_2021")
               || dataPath.Contains("CyveRa"            );

    }

    public static bool J(string dataPath)
    {
        return dataPath.Contains("BRIVODEX"        )
               || dataPath.Contains("ElneTix" )
               || dataPath.Contains("Lanravan"      )
               || dataPath.Contains("ObvaTo"  )
               || dataPath.Contains("BelnoZo")
               || dataPath.Contains("GalviDex"  );
    }
}

/// <summary>
/// As a struct, a DN is copied on assignment, so changing a copy's fields or EtlResult leaves the
/// original unchanged.
/// </summary>
public struct DN
{
    public int      Z;
    public bool     O;
    public int      J;
    private KH      etlResult;
    public int      MB;
    public bool     BB;

    /// <summary>
    /// Only wraps the private field, with no checks on get or set.
    /// </summary>
    public KH EtlResult
    {
        get
        {
            return etlResult;
        }
        set
        {
            etlResult = value;
        }
    }
}
