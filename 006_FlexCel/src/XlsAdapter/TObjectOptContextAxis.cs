/*
 * Explicit values from 0 to 4, with Unknown at 0, so an unset field reads as Unknown.
 */
namespace FlexCel.XlsAdapter {
    enum TObjectOptContextAxis {
        Unknown = 0,
        Axis = 1,
        MajorGridLines = 2,
        MinorGridLines = 3,
        WallsOrFloors = 4
    }
}
