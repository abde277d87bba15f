/*
 * Explicit values from 0 to 4, with Unknown at 0, so an unset field reads as Unknown.
 */
namespace FlexCel.XlsAdapter {
    enum TObjectOptContextOther {
        Unknown = 0,
        DropLines = 1,
        HiLoLines = 2,
        LeaderLines = 3,
        SeriesLines = 4,
    }
}
