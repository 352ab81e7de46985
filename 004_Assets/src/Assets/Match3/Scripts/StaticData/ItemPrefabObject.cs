/*
 * Holds a sprite and a shader in public fields, on top of everything a display object already
 * carries.
 */
using UnityEngine;
using Assets.Match3.Scripts.Utilities;

namespace Assets.Match3.Scripts.StaticData
{
    public class ItemPrefabObject : DisplayObject
    {
        public Sprite sprite;
        public Shader shader;
    }
}
