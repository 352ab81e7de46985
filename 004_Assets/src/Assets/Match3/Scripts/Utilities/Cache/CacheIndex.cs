/*
 * Tags each pooled instance with its item data and source prefab name.
 */
using UnityEngine;
using Math3Bridge.DataManagers;

namespace Assets.Match3.Scripts.Utilities.Cache
{
    public class CacheIndex : MonoBehaviour
    {
        public GameItemData item = null;
        public string prefabName = "default";
    }
}
