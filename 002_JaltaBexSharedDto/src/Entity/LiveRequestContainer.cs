/*
 * Holds the last send time and three lists of friends: outbox, inbox and gifts. The constructor
 * creates all three lists empty so they are never null at first, while LastSendTime starts at
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class LiveRequestContainer
    {
        public DateTime LastSendTime;
        public List<FacebookFriend> Outbox;
        public List<FacebookFriend> Inbox;
        public List<FacebookFriend> Gifts;

        public LiveRequestContainer()
        {
            Outbox = new List<FacebookFriend>();
            Inbox = new List<FacebookFriend>();
            Gifts = new List<FacebookFriend>();
        }
    }
}
