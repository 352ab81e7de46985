/*
 * Base data for every game item. id and level identify it, and the staticObject property fetches
 * the matching StaticObject from StaticSingleton on first access and caches it. Icons,
 * transparency and group matching all read that cached object. The cache is never reset, so
 * changing id after the first access keeps the old object. The copy constructor copies only id and
 * level, so each copy looks up its own static object when first used.
 */
using Assets.Match3.Scripts.StaticData;
using UnityEngine;
using Assets.Match3.Scripts.Utilities;

namespace Math3Bridge.DataManagers {
    public class GameItemData {
        private StaticObject _staticObject;
        public int id = -1;
        public int level = 1;

        public GameItemData() {

        }

        public GameItemData(GameItemData data) {
            id = data.id;
            level = data.level;
        }

        public StaticObject staticObject {
            get {
                if (_staticObject == null) {
                    _staticObject = StaticSingleton.instance.getObject(id);
                }
                return _staticObject;
            }
        }

        public Sprite getIcon(DisplayObject parent) {
            return staticObject.getIcon(level, parent);
        }

        public GameObject getTargetIcon(GameObject parent = null) {
            return staticObject.getTargetIcon(parent);
        }

        public bool transparent {
            get { return staticObject.isSubtype(ItemSubtype.ITEM_TRANSPARENT); }
        }

        /// <summary>
        /// Returns false if either side has no groups. A nonzero group g on item excludes a match
        /// when this object has -g. When strong is false, group 0 on either side matches anything.
        /// Otherwise any shared group matches, with 0 skipped when strong. For example, this {0}
        /// and item {3} match when strong is false but not when it is true, and item {2} against
        /// this {-2, 5} never matches.
        /// </summary>
        public bool matchItemGroup(GameItemData item, bool strong = false) {
            if (item.staticObject.groups == null || staticObject.groups == null) {
                return false;
            }

            foreach (var group in item.staticObject.groups) {
                if (group != 0 && staticObject.groups.Contains(-group)) {
                    return false;
                }
            }

            if ((!strong && staticObject.groups.Contains(0)) || (!strong && item.staticObject.groups.Contains(0))) {
                return true;
            }

            foreach (var group in item.staticObject.groups) {
                if (strong && group == 0) {
                    continue;
                }

                if (staticObject.groups.Contains(group)) {
                    return true;
                }
            }

            return false;
        }
    }
}
