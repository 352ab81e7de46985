// Stand-in for the MiniJSON plug-in, which the client only imports.
namespace MiniJSON
{
    internal static class Json
    {
    }
}
