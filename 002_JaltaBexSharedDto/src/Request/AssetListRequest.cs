using System;

namespace JaltaBex.Shared.Dto.Request
{
    /// <summary>
    /// The asset bundles of a platform.
    /// </summary>
    [Serializable]
    public class AssetListRequest
    {
        public Platform Platform;
        public string Version;
    }
}
