/*
 * Pairs a shadow style with a pass number, both set by the constructor.
 */
namespace FlexCel.Render
{
    internal class TShadowInfo
    {
        internal TShadowStyle Style;
        internal int Pass;

        internal TShadowInfo(TShadowStyle aStyle, int aPass)
        {
            Style = aStyle;
            Pass = aPass;
        }
    }
}
