using System;

namespace JaltaBex.Shared.Bl.Versions
{
    /// <summary>
    /// The client's version, which the server checks at sign-in and with every batch of commands.
    /// </summary>
    public static class VersionManager
    {
        public static Version ClientVersion { get; } = new Version(1, 0, 0);
    }
}
