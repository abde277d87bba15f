// Stand-in for the reader of hidden numbers (RandomSource.T): the resource it reads is not in the
// repository, so it returns the neutral value 0 and decodes nothing.
namespace AppState
{
    internal static class RandomSource
    {
        internal static int T(int id)
        {
            return 0;
        }
    }
}
