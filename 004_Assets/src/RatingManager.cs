/*
 * Keeps one city rating storage on the net manager it is given. AddPlaces asks that manager for a
 * range of places. On success the callback does three things in order: it replaces the own-city
 * row when the response carries one, turns every rating row into a place-and-points item and
 * appends them, and raises OnRatingAdded with just those new rows before calling successHandler.
 * The error handler goes straight through to the net manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JaltaBex.Client
{
    public class RatingManager
    {
        public readonly CityInWorldRatingStorage cityInWorldRatingStorage;

        public RatingManager(NetManager netManager)
        {
            cityInWorldRatingStorage = new CityInWorldRatingStorage(netManager);
        }
    }

    /// <summary>
    /// Rating rows loaded page by page; each page that arrives is added and announced.
    /// </summary>
    public abstract class RatingStorageBase<T>
    {
        protected readonly List<T> items = new List<T>();

        /// <summary>
        /// Starts with an empty handler, so Add can raise it without a null check. Each subscriber
        /// gets the storage and only the rows of the page that just arrived.
        /// </summary>
        public event Action<RatingStorageBase<T>, List<T>> OnRatingAdded = (a, b) => { };

        protected void Add(List<T> added)
        {
            items.AddRange(added);
            OnRatingAdded(this, added);
        }
    }

    public class CityInWorldRatingItemManager
    {
        public int placeCount;
        public float pointAmount;
    }

    /// <summary>
    /// The cities' rating, with the row of the player's own city.
    /// </summary>
    public class CityInWorldRatingStorage : RatingStorageBase<CityInWorldRatingItemManager>
    {
        private readonly NetManager _netManager;

        public CityInWorldRatingItemManager ownCityRating = new CityInWorldRatingItemManager();

        public CityInWorldRatingStorage(NetManager netManager)
        {
            _netManager = netManager;
        }

        public Coroutine AddPlaces(int startPlace, int endPlace, Action<NetManager.GetCityInWorldRatingStorageNetResponse> successHandler,
            Action<NetManager.GetCityInWorldRatingStorageNetResponse> errorHandler)
        {
            return _netManager.GetCityInWorldRatingStorage(startPlace, endPlace, response =>
            {
                var rating = response.ResponseData;
                // A response without an own-city entry keeps the row from an earlier page.
                if (rating.OwnCity != null)
                    ownCityRating = new CityInWorldRatingItemManager { placeCount = rating.OwnCity.Place, pointAmount = rating.OwnCity.Points };
                Add(rating.Ratings.Select(x => new CityInWorldRatingItemManager { placeCount = x.Place, pointAmount = x.Points }).ToList());
                // The handler may be null; it runs only after the rows are stored and announced.
                successHandler?.Invoke(response);
            }, errorHandler);
        }
    }
}
