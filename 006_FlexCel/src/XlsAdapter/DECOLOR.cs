namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// No explicit values: RED is 0 and the default, BLACK is 1.
    /// </summary>
    enum DECOLOR
    {
        /// <summary>
        /// Red
        /// </summary>
        RED,

        /// <summary>
        /// Black
        /// </summary>
        BLACK
    }
}
