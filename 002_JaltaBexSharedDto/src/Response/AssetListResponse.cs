using System;
using System.Collections.Generic;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// The asset bundles of the platform.
    /// </summary>
    [Serializable]
    public class AssetListResponse : ResponseData
    {
        public List<Asset> Assets;
    }
}
