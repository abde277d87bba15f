/*
 * Abstract TPdfPattern subclass that adds no members; its constructor passes the id and prefix
 * token unchanged to the base.
 */
using FlexCel.Core;

namespace FlexCel.Pdf
{
    internal abstract class TPdfTexture : TPdfPattern
    {
        protected TPdfTexture(int aPatternId, TPdfToken aPatternPrefix):base(aPatternId, aPatternPrefix)
        {
        }
    }
}
