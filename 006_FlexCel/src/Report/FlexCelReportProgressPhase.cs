namespace FlexCel.Report
{
    /// <summary>
    /// Current state of a <see cref="FlexCelReport"/> object.
    /// </summary>
    public enum FlexCelReportProgressPhase
    {
        /// <summary>
        /// FlexCelReport is not running.
        /// </summary>
        /// <remarks>FlexCelReport is not running when created, and also after Run has returned.</remarks>
        NotRunning = 0,

        /// <summary>
        /// FlexCelReport is Reading the template file.
        /// </summary>
        ReadTemplate = 1,

        /// <summary>
        /// FlexCelReport is getting and organizing the data in memory, and cleaning up unused tags.
        /// </summary>
        OrganizeData = 2,

        /// <summary>
        /// FlexCelReport is copying the bands to generate the report.
        /// </summary>
        CopyStructure = 3,

        /// <summary>
        /// FlexCelReport is filling the bands in the new workbook.
        /// </summary>
        FillData = 4,

        /// <summary>
        /// FlexCelReport is deleting unused ranges and finalizing some formatting.
        /// </summary>
        FinalCleanup = 5,

        /// <summary>
        /// FlexCelReport finished a generate run.
        /// </summary>
        Done = 6,
    }
}
