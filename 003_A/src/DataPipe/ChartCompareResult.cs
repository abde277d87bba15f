namespace DataPipe
{
    /// <summary>
    /// The outcome of comparing a chart of the accounting package with the stored chart; every value
    /// but DataAreSame names the first difference found.
    /// </summary>
    public enum ChartCompareResult
    {
        DataAreSame,
        DbChartOnlyContainsNominalCode,
        DachboardChartHasDifferentName,
        DbChartDoesNotContainCategory,
        DbChartHasMultipleCategories,
        CategoryNameisDifferentThanInSage,
        CategoryDictionaryDoesNotContainsCodeName,
        DbChartMatchesNominalCodes,
        DbChartHasUnusedCategoryRows,
        CategoryDictionaryHasUnusedValues,
        ChartLedgerIsDifferent,
    }
}
