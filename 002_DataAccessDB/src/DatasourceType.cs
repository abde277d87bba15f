namespace DataAccessDB
{
    /// <summary>
    /// The values are explicit, so stored numbers stay the same if members are reordered or added.
    /// </summary>
    public enum DatasourceType
    {
        Sage50=0,
        Csv=1,
    }
}
