// Stand-in for the Appodeal ad network's Unity namespace, which the client only imports.
namespace AppodealAds.Unity.Unity
{
    internal static class AppodealUnity
    {
    }
}
