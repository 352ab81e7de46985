/*
 * Social account link: account id, social type, display name and owning user id.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class SocialAccount 
    {
        public string Id;
        public SocialType Type;

        public string Name;
        public string UserId;
    }
}
