// Stand-in for the namespaces Rhino.Etl.Core.Enumerables, .DataReaders and .Files of Rhino ETL:
// callers name them in using directives but call nothing from them, so each holds an empty marker.
namespace Rhino.Etl.Core.Enumerables
{
    internal static class NamespaceMarker
    {
    }
}

namespace Rhino.Etl.Core.DataReaders
{
    internal static class NamespaceMarker
    {
    }
}

namespace Rhino.Etl.Core.Files
{
    internal static class NamespaceMarker
    {
    }
}
