/*
 * Explicit values from 0 to 2, with Unknown at 0, so an unset field reads as Unknown.
 */
namespace FlexCel.XlsAdapter {
    enum TObjectOptContextSeries {
        Unknown = 0,
        Series = 1,
        Markers = 2,
    }
}
