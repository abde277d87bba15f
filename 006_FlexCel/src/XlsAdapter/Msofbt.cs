/*
 * Names explicit values that all lie between 0xF000 and 0xF122. The members are not in numeric
 * order; that is harmless because each value is written out.
 */
namespace FlexCel.XlsAdapter
{
    internal enum Msofbt
    {
        /// <summary>
        /// In C#, casting a raw number with no matching member still succeeds and gives an unnamed
        /// value, so code mapping numbers to members must handle that case.
        /// </summary>
        DggContainer = 0xF000,
        Dgg = 0xF006,
        CLSID = 0xF016,
        OPT = 0xF00B,
        ColorMRU = 0xF11A,
        SplitMenuColors = 0xF11E,
        BstoreContainer = 0xF001,
        BSE = 0xF007,
        DgContainer = 0xF002,
        Dg = 0xF008,
        RegroupItem = 0xF118,
        ColorScheme = 0xF120,
        SpgrContainer = 0xF003,
        SpContainer = 0xF004,
        Spgr = 0xF009,
        Sp = 0xF00A,
        Textbox = 0xF00C,
        ClientTextbox = 0xF00D,
        Anchor = 0xF00E,
        ChildAnchor = 0xF00F,
        ClientAnchor = 0xF010,
        ClientData = 0xF011,
        OleObject = 0xF11F,
        DeletedPspl = 0xF11D,
        SolverContainer = 0xF005,
        ConnectorRule = 0xF012,
        AlignRule = 0xF013,
        ArcRule = 0xF014,
        ClientRule = 0xF015,
        CalloutRule = 0xF017,
        Selection = 0xF119,
        XlsxShape = 0xF122 //This does not exists in Xls, but we invented it to use in XF_EXT_SHAPE records.
    }
}
