/*
 * Top of a three-layer pool: item level leads to an ItemLevelCache, prefab name leads to an
 * ItemResourceCache, and that holds the instances. Lookups go down by level and then by name.
 * Returned instances go back by the level in their CacheIndex item.
 */
using System;
using System.Collections.Generic;
using Assets.Match3.Scripts.Controllers;
using Assets.Match3.Scripts.StaticData;
using Math3Bridge.DataManagers;
using UnityEngine;

namespace Assets.Match3.Scripts.Utilities.Cache
{
    /// <summary>
    /// Pool for one static object, with one level cache per item level from 1 to level. A negative
    /// cache value in the static data still preloads its absolute count, and marks the pool as not
    /// temporary.
    /// </summary>
    class ItemCache
    {
        private Dictionary<int, ItemLevelCache> _cache = new Dictionary<int, ItemLevelCache>();
        private int _amount;
        private bool _temporary;
        private StaticObject _staticObject;
        public ItemCache(StaticObject staticObject, bool createDefault)
        {
            _temporary = temporary;
            // Preload count per resource. With createDefault, a cache of -3 gives 3 and marks the
            // pool as not temporary. Without createDefault, nothing is preloaded.
            _amount = createDefault ? Math.Abs(staticObject.cache) : 0;
            _staticObject = staticObject;
            _temporary = staticObject.cache >= 0;
            // A level below 1 builds no level caches.
            for (int i = 1, n = _staticObject.level; i <= n; i++) addLevel(i);
        }
        public Type getResource<Type>(int level, string name, GameObject parent) where Type : UnityEngine.Object
        {
            Type result;
            Transform graficsContainer = null;
            if (parent != null)
            {
                graficsContainer = parent.transform;
            }
            if (_cache.ContainsKey(level))
            {
                result = _cache[level].getResource<Type>(name, graficsContainer);
            }
            else
            {
                throw new Exception("Cache error: unknown item level.");
            }
            return result;
        }
        public void addResource(CacheIndex resource)
        {
            // The dictionary indexer throws when the instance's level has no cache.
            _cache[resource.item.level].addResource(resource);
        }
        private void addLevel(int level)
        {
            // Each level uses its own asset, and its item data carries only the id and the level.
            ItemLevelCache levelCache = new ItemLevelCache(new GameItemData { id = _staticObject.id, level = level }, _staticObject.getAsset (level), _amount);
            _cache.Add(level, levelCache);   
        }
        public bool temporary { get { return _temporary; } }
        public void clear()
        {
            foreach (var pair in _cache)
            {
                pair.Value.clear();
            }
            // Only the constructor adds levels, so after clear every getResource throws.
            _cache = new Dictionary<int, ItemLevelCache>();
        }
    }
}
