/*
 * User identity whose Id can be set only through the constructor; the parameterless constructor
 * leaves Id null.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class User
    {
        public User()
        {
            
        }

        public User(string id)
        {
            Id = id;
        }

        public string Id { get; }

        /// <summary>
        /// One shared AnonymousUser instance whose Id is the literal "anon".
        /// </summary>
        public static User Anonymous = new AnonymousUser();
    }

    [Serializable]
    public class AnonymousUser : User
    {
        public AnonymousUser() : base("anon")
        {
        }
    }
}
