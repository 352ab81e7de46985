/*
 * Wraps a saved album record together with its static definition and keeps card counts and reward
 * flags matched to that definition. The constructor loads the static album by the record's Id,
 * then rebuilds the collection list so it follows the static layout exactly. AddCard raises
 * collection and album events for listeners. TakeAlbumReward hands the reward pack to a steward
 * and records a command through the registrator. Enumeration yields the rebuilt collections in
 * static order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData;
using BaseObject = JaltaBex.Shared.StaticData.BaseObject;
using CardCollection = JaltaBex.Shared.Dto.Entity.CardCollection;
using AmountObject = JaltaBex.Shared.Dto.Entity.AmountObject;

namespace JaltaBex.Shared.Bl
{
    public class CollectionCollectedEventArgs : AlbumCollectedEventArgs
    {
        #region Properties

        public string CollectionId { get; set; }

        #endregion
    }

    public class AlbumCollectedEventArgs : EventArgs
    {
        #region Properties

        public string AlbumId { get; set; }

        #endregion
    }

    public class Album : IEnumerable<CardCollection>
    {
        #region Fields

        private readonly Dto.Entity.Album _data;
        private readonly JaltaBex.Shared.StaticData.Album _staticData;
        private readonly IStaticStorage _staticStorage;
        private readonly ICommandRegistrator _commandRegistrator;
        /// <summary>
        /// These are public delegate fields, and AddCard invokes them only when they are set.
        /// </summary>
        public EventHandler<CollectionCollectedEventArgs> OnCollectionCollected;
        public EventHandler<AlbumCollectedEventArgs> OnAlbumCollected;

        #endregion

        #region Constructors
        /// <summary>
        /// Used when no record is given. The Id becomes the first static album's Id, or null when
        /// there are no static albums.
        /// </summary>
        private Dto.Entity.Album DefaultData() => new Dto.Entity.Album()
        {
            Id = _staticStorage.StaticData.Albums.FirstOrDefault()?.Id
        };

        public Album(IStaticStorage staticStorage, Dto.Entity.Album data, ICommandRegistrator commandRegistrator)
        {
            if (staticStorage == null)
            {
                throw new ArgumentNullException(nameof(staticStorage));
            }
            _staticStorage = staticStorage;
            _commandRegistrator = commandRegistrator;
            _data = data ?? DefaultData();
            _staticData = staticStorage.Get<JaltaBex.Shared.StaticData.Album>(_data.Id);
            // Init must run after _staticData is loaded, because it walks the static collections.
            Init();
        }
        #endregion

        #region Properties
        public string Id => _data.Id;

        #endregion

        #region Methods

        /// <summary>
        /// Saved collections are reused by Id, or created fresh with the reward not taken. Each
        /// card list is rebuilt in static order, keeping saved amounts and setting missing cards to
        /// 0. Saved collections or cards absent from the static data are dropped. E.g. static cards
        /// [a,b] with saved a=3, c=1 become a=3, b=0.
        /// </summary>
        private void Init()
        {
            var collections = new List<CardCollection>();
            foreach (var staticDataCollection in _staticData.Collections)
            {
                var collection = _data.CardsCollection.FirstOrDefault(x => x.Id == staticDataCollection.Id) ??
                                 new CardCollection
                                 {
                                     Id = staticDataCollection.Id,
                                     IsRewardTaked = false
                                 };
                // ToList runs before the assignment, so the amount lookups still read the
                // collection's previously saved card list.
                collection.Cards = staticDataCollection.Cards.Select(x => new AmountObject
                {
                    ObjectId = x,
                    Amount = collection.Cards.FirstOrDefault(y => y.ObjectId == x)?.Amount ?? 0
                }).ToList();
                collections.Add(collection);
            }
            _data.CardsCollection = collections;
        }

        public CardCollection this[string collectionId]
        {
            get
            {
                var collection = _data.CardsCollection.FirstOrDefault(x => x.Id == collectionId);
                if (collection == null)
                {
                    // A missing id throws here rather than returning null.
                    throw new KeyNotFoundException($"Album {_data.Id} does'nt have collection {collectionId}");
                }
                return collection;
            }
        }

        public bool Contains(string cardId)
        {
            if (cardId == null)
            {
                throw new ArgumentNullException(nameof(cardId));
            }
            // Searches every collection, so a card listed in any of them counts as contained.
            return _data.CardsCollection.SelectMany(x => x.Cards).Any(x => x.ObjectId == cardId);
        }

        public void AddCard(string cardId, int amount = 1)
        {
            if (amount < 1)
            {
                throw new ArgumentException($"Amount should be greater than zero. {amount} passed", nameof(amount));
            }
            if (!Contains(cardId))
            {
                throw new InvalidOperationException($"Album {_data.Id} does'nt contains Card with Id{cardId}");
            }
            // A card listed in several collections gets the amount added in each of them, e.g.
            // amount 2 raises it by 2 in both.
            foreach (var collection in _data.CardsCollection)
            {
                var amountObj = collection.Cards.FirstOrDefault(x => x.ObjectId == cardId);
                if (amountObj != null)
                {
                    amountObj.Amount += amount;
                    // Fires on every addition to a collected collection whose reward is still
                    // untaken, not only when it first becomes collected.
                    if (collection.IsCollected && !collection.IsRewardTaked)
                    {
                        OnCollectionCollected?.Invoke(this, new CollectionCollectedEventArgs
                        {
                            AlbumId = _data.Id,
                            CollectionId = collection.Id
                        });
                    }
                }
            }
            // Checked once, after all collections are updated. It likewise fires on every addition
            // while the album reward is untaken.
            if (_data.CardsCollection.All(x => x.IsCollected) && !_data.IsRewardTaked)
            {
                OnAlbumCollected?.Invoke(this, new AlbumCollectedEventArgs
                {
                    AlbumId = _data.Id
                });
            }
        }

        public bool IsCollected => _data.CardsCollection.All(x => x.IsCollected);

        public void TakeAlbumReward(Steward steward)
        {
            if (steward == null)
            {
                throw new ArgumentNullException(nameof(steward));
            }
            if (!IsCollected)
            {
                throw new InvalidOperationException($"Can't take reward for album {_staticData.Id} couz not all collections are collected");
            }
            if (_data.IsRewardTaked)
            {
                throw new InvalidOperationException($"Can't take reward for album {_staticData.Id} couz already taked");
            }
            // Every check runs before anything is handed over. If TakeObjectPack throws, the flag
            // stays unset and no command is registered.
            var objectsPack = _staticData.Reward.ToDto();
            if (!steward.HasFreePlaceFor(objectsPack))
            {
                throw new InvalidOperationException($"Can't take reward no free place");
            }
            steward.TakeObjectPack(objectsPack);
            // Setting the flag makes any later call fail the already-taken check.
            _data.IsRewardTaked = true;
            _commandRegistrator.RegisterCommand(CommandNames.AlbumTakeReward, new AlbumTakeRewardArgs()
            {
                AlbumId = _data.Id
            });
        }
        #endregion

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<CardCollection> GetEnumerator()
        {
            return _data.CardsCollection.GetEnumerator();
        }
    }
}
