/*
 * Groups the resource pools of one item level by object name. One constructor loads every resource
 * name of a bundle with no item. The other loads the names an asset lists and ties each pool to
 * the item. Instances handed back are routed by the prefab name in their CacheIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Math3Bridge.DataManagers;
using Assets.Match3.Scripts.StaticData;

namespace Assets.Match3.Scripts.Utilities.Cache
{
    class ItemLevelCache
    {
        private Asset _asset;
        private int _amount;
        private Dictionary<string, ItemResourceCache> _cache = new Dictionary<string, ItemResourceCache>();       
        public ItemLevelCache(string bundleName, int amount)
        {
            var resourceNames = ResourceUtill.getResourceNames(bundleName);
            _amount = amount;
            
            foreach (string resourceName in resourceNames)
            {
                addResource(bundleName, resourceName);
            }
        }    
        
        public ItemLevelCache(GameItemData item, Asset asset, int amount)
        {
            _asset = asset; 
            _amount = amount;

            foreach (string resourceTag in asset.resourceNames)
            {
                addResource(item, resourceTag);
            }
        }
        
        public void addResource(CacheIndex resource)
        {
            var index = resource.GetComponent<CacheIndex>();
            if (index == null) throw new Exception("Resource does not contain a CacheIndex.");
            ItemResourceCache resourceCache;
            string name = index.prefabName;
            // An unknown name gets an empty pool with no prefab and no preload, so it can only
            // hold instances given back to it.
            if (!_cache.ContainsKey(name))
            {
                resourceCache = new ItemResourceCache(resource.item, null, 0);
                _cache.Add(name, resourceCache);
            }
            else
            {
                resourceCache = _cache[name];
            }
            resourceCache.addResource(resource);
        }
           
        public Type getResource<Type>(string name, Transform parent) where Type : UnityEngine.Object
        {
            // An unknown name gives null, not an exception.
            if (!_cache.ContainsKey(name)) return null;
            else return _cache[name].getResource<Type>(parent);
        }
              
        private void addResource(GameItemData item, string resourceName)
        {       
            // This reads the asset's name, so this path needs the constructor that sets _asset.
            UnityEngine.Object resource = ResourceUtill.getResource<UnityEngine.Object> (_asset.name, resourceName);
            addResource(resource, item);
        }
        
        private void addResource(string bundleName, string resourceName)
        {
            UnityEngine.Object resource = ResourceUtill.getResource<UnityEngine.Object>(bundleName, resourceName);
            addResource(resource, null);
        }
        
        private void addResource(UnityEngine.Object prefab, GameItemData item = null)
        {                 
            // Resources that fail to load are skipped. The pool key is the loaded object's own
            // name, and a second object with the same name throws.
            if (prefab != null)
            {
                string name = prefab.name;
                ItemResourceCache resourceCache = new ItemResourceCache(item, prefab, _amount);
                if (_cache.ContainsKey(name)) throw new Exception("The item had already been cached: " + name);
                _cache.Add(name, resourceCache);
            }
        }              
        /// <summary>
        /// Destroys every pooled instance and drops all pools, so later lookups return null until
        /// instances are given back.
        /// </summary>
        public void clear()
        {
            foreach (var pair in _cache)
            {
                pair.Value.clear();
            }
            _cache = new Dictionary<string, ItemResourceCache>();
        }
    }
}
