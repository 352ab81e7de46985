// Namespaces that the client imports and takes no type from.
namespace JaltaBex.Shared.Bl.Maps
{
    internal static class Namespace
    {
    }
}

namespace JaltaBex.Shared.Bl.Tilemaps
{
    internal static class Namespace
    {
    }
}

namespace JaltaBex.Shared.Common
{
    internal static class Namespace
    {
    }
}

namespace JaltaBex.Shared.Comport
{
    internal static class Namespace
    {
    }
}
