/*
 * Pool of instances for one prefab, or a holder for one shared asset that is not a GameObject.
 * getResource hands out a pooled instance or makes a new one. It queues this pool with
 * GraphicCache while pooled plus pending refills fall short of the target. addResource() builds
 * one more instance and settles a pending refill, and addResource(CacheIndex) takes an instance
 * back.
 */
using UnityEngine;
using Math3Bridge.DataManagers;
using System.Collections.Generic;
using System;

namespace Assets.Match3.Scripts.Utilities.Cache
{
    public class ItemResourceCache
    {
        private GameObject _prefab;
        private UnityEngine.Object _instance;
        private List<CacheIndex> _cache = new List<CacheIndex>();
        private GameItemData _item;
        private int _amount;
        private int _preordered;
        public ItemResourceCache(GameItemData item, UnityEngine.Object prefab, int amount)
        {
            _item = item;
            // The target count comes from the item's static cache when an item is given, else from
            // amount. The preload loop below uses the amount parameter instead.
            if (item != null) _amount = Math.Abs(_item.staticObject.cache);
            else _amount = amount;
            if (prefab is GameObject) _prefab = prefab as GameObject;
            else _instance = prefab;
            // For a shared asset getNewResource returns null, so the loop adds nothing, and this
            // limits it to one pass.
            if (_instance != null && amount > 0) amount = 1;
            for (int i = 0; i < amount; i++) addResource();
        } 
              
        public void addResource(CacheIndex resource)
        {
            if (_cache.Contains(resource)) throw new Exception("Cache error: Duplicated RESOURCE");
            // Local position and scale are reset before reparenting with worldPositionStays false,
            // so the instance sits at the container origin at unit scale.
            resetResource(resource);
            resource.transform.SetParent(GraphicCache.cacheContainer, false);
            _cache.Add(resource);
        }
        private void resetResource(CacheIndex resource)
        {
            resource.transform.localPosition = Vector3.zero;
            resource.transform.localScale = Vector3.one;
        }
        
        public Type getResource<Type>(Transform parent) where Type : UnityEngine.Object
        {
            // A shared asset goes to every caller and is never counted or refilled.
            if (_instance != null) return _instance as Type;
            Type result;
            if (_cache.Count > 0)
            {
                GameObject instance = _cache[0].gameObject;
                result = instance as Type;
                if (parent != null)
                {
                    instance.transform.SetParent(parent, false);
                }
                _cache.RemoveAt(0);
            }
            else 
            {
                result = getNewResource(parent).gameObject as Type;
            }
            // Example: target 3 with three pooled. Taking one leaves 2 + 0 < 3, so one refill is
            // queued. Taking another before it arrives gives 1 + 1 < 3, which queues a second.
            if(_cache.Count + _preordered < _amount)
            {
                _preordered++;
                GraphicCache.addToQueue(this);
            }
            return result;
        }
        
        internal void addResource()
        {
            CacheIndex index = getNewResource();
            if(index != null)
            {
                if(_preordered > 0)
                { 
                    _preordered--;
                }
                _cache.Add(index);
            }
        }
        
        private CacheIndex getNewResource(Transform parent = null)
        {            
            if (_instance != null) return null;
            if (_prefab == null) throw new Exception("Prefab doesn't exist.");
            if (parent == null) parent = GraphicCache.cacheContainer;
            // Each new instance gets a CacheIndex with its prefab name and item, which the caches
            // above use to route it back.
            CacheIndex index = UnityEngine.Object.Instantiate(_prefab, parent, false).AddComponent<CacheIndex>();           
            index.prefabName = _prefab.name;
            index.item = _item;
            return index;
        }

        public void clear()
        {
            // Only pooled instances are destroyed; instances already handed out stay alive.
            foreach (var resource in _cache)
            {
                UnityEngine.Object.Destroy(resource.gameObject);
            }
            _cache = new List<CacheIndex>();
        }
    }
}
