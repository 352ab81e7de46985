using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Match3.Scripts.Utilities
{
    /// <summary>
    /// Raised when an asset bundle of the board has loaded, with its name.
    /// </summary>
    public class AssetLoadEvent
    {
        private readonly List<Action<string, AssetBundle>> _listeners = new List<Action<string, AssetBundle>>();

        public void AddListener(Action<string, AssetBundle> listener)
        {
            _listeners.Add(listener);
        }

        public void Invoke(string name, AssetBundle bundle)
        {
            foreach (var listener in _listeners.ToArray())
                listener(name, bundle);
        }
    }

    /// <summary>
    /// The board's resources: a bundle's resource is the one under Resources at bundle/name.
    /// </summary>
    public static class ResourceUtill
    {
        /// <summary>
        /// The bundles that the board needs before anything else.
        /// </summary>
        public static readonly string[] STATIC_ASSETS = { "match3/levels" };

        public static string loadText(string path)
        {
            var text = Resources.Load<TextAsset>(path);
            return text == null ? null : text.text;
        }

        /// <summary>
        /// Prefabs load as game objects.
        /// </summary>
        public static T getResource<T>(string bundle, string name) where T : UnityEngine.Object
        {
            var path = bundle + "/" + name;
            return typeof(T) == typeof(UnityEngine.Object) ? Resources.Load<GameObject>(path) as T : Resources.Load<T>(path);
        }

        /// <summary>
        /// A bundle's list of resources; the Resources folder keeps none, so there is nothing to
        /// list ahead.
        /// </summary>
        public static List<string> getResourceNames(string bundle)
        {
            return new List<string>();
        }

        /// <summary>
        /// Waits a frame, as a bundle load does, then reports the bundle loaded.
        /// </summary>
        public static IEnumerator loadAsset(string name, AssetLoadEvent loadEvent)
        {
            yield return null;
            loadEvent.Invoke(name, null);
        }
    }
}
