namespace FlexCel.XlsAdapter {
    /// <summary>
    /// All is 0, so the full parse is the default value of this type.
    /// </summary>
    enum TSpPrType {
        /// <summary>
        /// Parse a full Sp (a ClientAnchor rec is not permitted)
        /// </summary>
        All = 0,
        /// <summary>
        /// Parse a shape inside a chart, without anchors.
        /// </summary>
        Chart = 1,
        /// <summary>
        /// Parse a shape inside a c15:floatingShape element.
        /// </summary>
        C15Chart = 2,
    }
}
