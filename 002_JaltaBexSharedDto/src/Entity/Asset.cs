using System;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// One asset bundle file on the server, with its manifest file.
    /// </summary>
    [Serializable]
    public class Asset
    {
        public string Name;
        public string Url;
        public long Size;
        public string Md5;
        public DateTime UploadTime;
        public string ManifestUrl;
        public long ManifestSize;
        public string ManifestMd5;
    }
}
