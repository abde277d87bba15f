namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// Values are explicit and contiguous from 0 to 6, and None is the default.
    /// </summary>
    internal enum TBiff12RuleKind
    {

        /// <summary>
        /// None is zero, the value of an unset field, and has no metadata record.
        /// </summary>
        None = 0,

        /// <summary>
        /// Rule format comes from BIFF12_RECORD_CELLRULE_DIFFERENTIAL_FORMATTING_METADATA records.
        /// </summary>
        CellIs = 0x01,

        /// <summary>
        /// Value is result of formula
        /// </summary>
        Formula = 0x2,
        
        /// <summary>
        /// Rule format comes from BIFF12_RECORD_COLOR_SCALE_METADATA records.
        /// </summary>
        ColorScale = 0x03,

        
        /// <summary>
        /// Rule format comes from BIFF12_RECORD_DATABAR_METADATA records.
        /// </summary>
        DataBar = 0x04,

        /// <summary>
        /// Rule format comes from BIFF12_RECORD_FILTER_METADATA records.
        /// </summary>
        Filter = 0x05,

        /// <summary>
        /// Rule format comes from BIFF12_RECORD_ICONSET_METADATA records.
        /// </summary>
        IconSet = 0x06,
    }

}
