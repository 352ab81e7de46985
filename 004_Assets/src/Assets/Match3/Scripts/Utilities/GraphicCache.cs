/*
 * Finds the board's graphics and sounds at a path built from the asset name that a static object
 * gives for a level. It instantiates prefabs under an optional parent and adds a DisplayObject to
 * renderers and effects that lack one. initLevel preloads the renderers for every object that a
 * level uses. Caches passed to addToQueue are refilled together by one coroutine a frame later.
 * clear empties the per-bundle helpers and the queue and destroys the pooled objects in the
 * container.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Match3.Scripts.StaticData;
using Assets.Match3.Scripts.Utilities.Cache;
using Math3Bridge.DataManagers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Match3.Scripts.Utilities
{
    /// <summary>
    /// The board's graphics: each object's renderer, icon, effects and sounds come from the bundle
    /// that its static data names for the level; pooled resources wait in an inactive container.
    /// </summary>
    public static class GraphicCache
    {
        private const string RendererName = "renderer";
        private const string TargetIconName = "target";
        private const string IconName = "icon";

        /// <summary>
        /// One helper per bundle name; a later initHelperResource call for the same bundle keeps
        /// the first helper and its amount.
        /// </summary>
        private static readonly Dictionary<string, ItemLevelCache> Helpers = new Dictionary<string, ItemLevelCache>();
        /// <summary>
        /// Caches waiting to be refilled; while this queue is not empty, a FillQueue coroutine is
        /// already pending.
        /// </summary>
        private static readonly Queue<ItemResourceCache> Queue = new Queue<ItemResourceCache>();
        private static Transform _container;

        public static Transform cacheContainer
        {
            get
            {
                if (_container == null)
                {
                    var container = new GameObject("GraphicCache");
                    // The container is inactive, so pooled objects parented here stay hidden, and
                    // it is kept across scene loads, so its children outlive the scene.
                    container.SetActive(false);
                    Object.DontDestroyOnLoad(container);
                    _container = container.transform;
                }
                return _container;
            }
        }

        private static string Bundle(StaticObject staticObject, int level)
        {
            return staticObject.getAsset(level).name;
        }

        private static GameObject Instance(GameObject prefab, GameObject parent)
        {
            return Object.Instantiate(prefab, parent != null ? parent.transform : null, false);
        }

        public static void initHelperResource(string bundle, int amount)
        {
            if (!Helpers.ContainsKey(bundle))
                Helpers[bundle] = new ItemLevelCache(bundle, amount);
        }

        /// <summary>
        /// Loads the renderers of every object that the level places or drops.
        /// </summary>
        public static void initLevel(LevelData data)
        {
            // Gathers each cell with its child and actor, plus the drop, target and collectable
            // items; null entries and negative ids are skipped, and Distinct keeps each id once.
            var ids = data.cells.SelectMany(x => new GameItemData[] { x, x.child, x.actor })
                .Concat(data.drop).Concat(data.targets).Concat(data.collectables)
                .Where(x => x != null && x.id >= 0)
                .Select(x => x.id)
                .Distinct();
            foreach (var id in ids)
            {
                var staticObject = StaticSingleton.instance.getObject(id);
                // Levels run from 1 to the object's level inclusive, so an object of level 3 loads
                // the renderers of three bundles; the returned prefabs are not kept here.
                for (var level = 1; level <= staticObject.level; level++)
                    ResourceUtill.getResource<GameObject>(Bundle(staticObject, level), RendererName);
            }
        }

        /// <summary>
        /// The resource cache fills itself again on the next frame.
        /// </summary>
        public static void addToQueue(ItemResourceCache cache)
        {
            Queue.Enqueue(cache);
            // Only an enqueue into an empty queue starts the coroutine. For example, three caches
            // added in one frame start one FillQueue, which refills all three.
            if (Queue.Count == 1)
                Coroutiner.StartCoroutine(FillQueue());
        }

        private static IEnumerator FillQueue()
        {
            // Waits one frame, so a burst of addToQueue calls in the same frame is refilled in one
            // pass.
            yield return null;
            while (Queue.Count > 0)
                Queue.Dequeue().addResource();
        }

        /// <summary>
        /// A renderer always carries a DisplayObject for the board to move.
        /// </summary>
        public static GameObject getRenderer(StaticObject staticObject, int level, GameObject parent)
        {
            var renderer = Instance(ResourceUtill.getResource<GameObject>(Bundle(staticObject, level), RendererName), parent);
            if (renderer.GetComponent<DisplayObject>() == null)
                renderer.AddComponent<DisplayObject>();
            return renderer;
        }

        public static GameObject getTargetIcon(StaticObject staticObject, GameObject parent)
        {
            var icon = Instance(ResourceUtill.getResource<GameObject>(Bundle(staticObject, 1), TargetIconName), parent);
            // The Image is added only when the prefab has none, and then gets the level 1 icon as
            // its sprite.
            if (icon.GetComponent<Image>() == null)
                icon.AddComponent<Image>().sprite = getIcon(staticObject, 1, parent);
            return icon;
        }

        public static Sprite getIcon(StaticObject staticObject, int level, GameObject parent)
        {
            return ResourceUtill.getResource<Sprite>(Bundle(staticObject, level), IconName);
        }

        public static DisplayObject getEffect(StaticObject staticObject, int level, string name, GameObject parent = null)
        {
            var effect = Instance(ResourceUtill.getResource<GameObject>(Bundle(staticObject, level), name), parent);
            return effect.GetComponent<DisplayObject>() ?? effect.AddComponent<DisplayObject>();
        }

        public static AudioClip getSound(StaticObject staticObject, int level, string name)
        {
            return ResourceUtill.getResource<AudioClip>(Bundle(staticObject, level), name);
        }

        /// <summary>
        /// Drops every pooled resource.
        /// </summary>
        public static void clear()
        {
            foreach (var helper in Helpers.Values)
                helper.clear();
            Helpers.Clear();
            Queue.Clear();
            // Destroy is deferred to the end of the frame, so destroying children here does not
            // disturb the loop over the container.
            foreach (Transform pooled in cacheContainer)
                Object.Destroy(pooled.gameObject);
        }
    }
}
