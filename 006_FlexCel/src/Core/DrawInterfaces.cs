namespace FlexCel.Core
{
}
