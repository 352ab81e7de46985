using System;

namespace JaltaBex.Shared.Dto.Entity
{
    /// <summary>
    /// One booster: Id is the guid of its use, ObjectId the static booster id.
    /// </summary>
    [Serializable]
    public class Booster
    {
        public string Id;
        public string ObjectId;
    }
}
