/*
 * Returns the file location of the assembly that runs this code.
 */
namespace FlexCel.Core
{
    internal static class AssemblyLocator
    {
        public static string GetLocation()
        {
            return AssemblyHelper.GetFlexCelAssembly().Location;
        }
    }
}
