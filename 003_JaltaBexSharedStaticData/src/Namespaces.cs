// A namespace that the client imports and takes no type from.
namespace JaltaBex.Shared.StaticData.Constants
{
    internal static class Namespace
    {
    }
}
