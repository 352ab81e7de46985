/*
 * A friend record whose equality and hash use only FacebookId. Entries with the same FacebookId
 * compare equal even when PlayerId, Name or Icon differ, and List lookups such as Contains and
 * Remove match them that way.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class FacebookFriend
    {
        public string PlayerId;
        public string FacebookId;
        public string Name;
        public string Icon;
        
        protected bool Equals(FacebookFriend other)
        {
            return string.Equals(FacebookId, other.FacebookId);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact type match, so an instance of a derived class never equals a plain
            // FacebookFriend.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((FacebookFriend) obj);
        }

        public override int GetHashCode()
        {
            // A null FacebookId hashes to 0; string.Equals treats two null ids as equal, so hash
            // and equality stay consistent.
            return FacebookId?.GetHashCode() ?? 0;
        }
    }
}
