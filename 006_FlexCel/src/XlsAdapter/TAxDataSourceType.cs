/*
 * Five implicitly numbered kinds from 0 to 4, so StrRef is the default.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    enum TAxDataSourceType
    {
        StrRef,
        MultiStrRef,
        NumRef,
        StrLit,
        NumLit
    }
}
