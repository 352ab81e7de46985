// Namespaces that the client imports and takes no type from.
namespace JaltaBex.Shared.Dto.Packs
{
    internal static class Namespace
    {
    }
}

namespace JaltaBex.Shared.Dto.Entity.ConversionRates
{
    internal static class Namespace
    {
    }
}
