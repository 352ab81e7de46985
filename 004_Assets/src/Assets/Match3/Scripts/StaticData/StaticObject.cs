/*
 * Holds the static definition of one game object kind: its id, type and subtypes, level, radius,
 * direction, groups, rewards and border flags. Some values are worked out on first read and then
 * cached: the drop group, whether any group is nonzero, the parsed asset list and the direction
 * offset. Each resource getter first forces the asset list to be built from the raw asset strings.
 * It then passes this object and a level to GraphicCache, which makes renderers, icons, effects
 * and sounds. Levels here are 1-based, so level 1 maps to the first asset entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Math3Bridge.Utilities;
using Assets.Match3.Scripts.Utilities;

namespace Assets.Match3.Scripts.StaticData
{
    public class StaticObject
    {
        public int id;
        public int type;
        public List<int> subtypes;
        public int level;
        public int iconLevel;
        public int radius;
        public int direction;
        /// <summary>
        /// The -1 default of groupId is read by dropGroup as "no group", and it then falls back to
        /// id.
        /// </summary>
        public int targetId = -1;
        public double lightning;
        public List<int> groups;
        public int groupId = -1;
        public int amount;
        public int coins;
        public bool borderLeft;
        public bool borderRight;
        public bool borderTop;
        public bool borderBottom;
        public StaticItem target;

        private int _dropGroup = -1;
        /// <summary>
        /// Computed on the first read and kept, so a later change to groupId or id has no effect.
        /// For example, groupId -1 with id 12 gives 12, and groupId 3 gives 3 whatever the id.
        /// </summary>
        public int dropGroup
        {
            get
            {
                if (_dropGroup < 0)
                {
                    if (groupId < 0)
                    {
                        _dropGroup = id;
                    }
                    else
                    {
                        _dropGroup = groupId;
                    }
                }
                return _dropGroup;
            }
        }

        public Point size;
        public int cache;


        bool _hasValuebleGroup;
        bool _valuebleGroupChecked;
        /// <summary>
        /// Computed once: true if any entry in groups is nonzero. For example, [0, 0, 5] gives
        /// true, while [0, 0] or an empty list gives false. Later edits to groups are not seen.
        /// </summary>
        public bool hasValuebleGroup
        {
            get
            {
                if (!_valuebleGroupChecked)
                {
                    _valuebleGroupChecked = true;
                    foreach (int i in groups)
                    {
                        if (i != 0)
                        {
                            _hasValuebleGroup = true;
                            break;
                        }
                    }
                }
                return _hasValuebleGroup;
            }
        }



        List<Asset> _assetItems;
        /// <summary>
        /// On the first read after asset is set, each asset string becomes an Asset, in order.
        /// Setting asset to null afterwards makes later reads return the cached list without
        /// parsing again. Any new list assigned to asset is parsed on the next read and replaces
        /// the cached one.
        /// </summary>
        List<Asset> assetItems
        {
            get {
                if(asset != null)
                {
                    _assetItems = new List<Asset>();
                    Asset item;
                    foreach (string value in asset)
                    {
                        item = new Asset(value);
                        _assetItems.Add(item);
                    }
                    asset = null;
                }
                return _assetItems; 
            }
        }
        public List<string> asset;
        public List<string> preview;



        // ---- Методы для получения ресурсов объекта ----

        public List<string> getResourceNames(int level)
        {
            if(assetItems == null)
            {
                Debug.Log("Error");
            }
            // The level is 1-based here: level 1 reads the first entry.
            return assetItems[level - 1].resourceNames;
        }

        /// <summary>
        /// The work is done entirely by GraphicCache, with this object as the source. The optional
        /// parent is passed through to it.
        /// </summary>
        public GameObject getTargetIcon(GameObject parent = null)
        {
            return GraphicCache.getTargetIcon(this, parent);
        }

        // Создать и получить GameObject объекта
        public GameObject getRenderer(int level, GameObject parent)
        {
            try
            {
                if (assetItems == null)
                {
                    Debug.Log("Error");
                }
                return GraphicCache.getRenderer(this, level, parent);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }
        // Вернуть данные по текущему level
        public Asset getAsset(int level)
        {
            try
            {
                if (assetItems == null)
                {
                    Debug.Log("Error");
                }
                // Rejects level 0 and levels past the end before indexing. With three assets,
                // level 3 returns index 2, and level 4 throws.
                if (level == 0 || level > assetItems.Count)
                {
                    throw new System.Exception("Item level is out of range.");
                }
                return assetItems[level - 1];
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }
        // Создать и получить иконку объекта
        public Sprite getIcon(int level, DisplayObject parent)
        {
            try
            {
                if (assetItems == null)
                {
                    Debug.Log("Error");
                }
                return GraphicCache.getIcon(this, level, parent.gameObject);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }
        // Создать и получить эффект объекта
        public DisplayObject getEffect(string name, int level)
        {
            try
            {
                if (assetItems == null)
                {
                    Debug.Log("Error");
                }
                return GraphicCache.getEffect(this, level, name, null);
            }
            catch (System.Exception e)
            {
                throw e;
            }

        }
        // Получить звук объекта указанного уровня
        public AudioClip getSound(string name, int level)
        {
            try
            {
                if (assetItems == null)
                {
                    Debug.Log("Error");
                }
                return GraphicCache.getSound(this, level, name);
            }
            catch (System.Exception e)
            {
                throw e;
            }

        }



        /// <summary>
        /// Tests membership in the subtypes list, so subtypes must be non-null before this is
        /// called.
        /// </summary>
        public bool isSubtype(int subtype)
        {
            return subtypes.Contains(subtype);
        }
        Point _directionPoint;
        /// <summary>
        /// Maps the direction code to a one-step grid offset, where positive y points toward BOTTOM
        /// and positive x toward RIGHT. For example, BOTTOM_LEFT gives (-1, 1) and TOP gives (0,
        /// -1). The result is cached once it is set. A code that matches no case leaves it null, so
        /// each read tries again and returns null.
        /// </summary>
        public Point directionPoint
        {
            get
            {
                if (_directionPoint == null)
                {
                    switch (direction)
                    {
                        case DirectionType.NONE:
                            _directionPoint = new Point(0, 0);
                            break;
                        case DirectionType.BOTTOM:
                            _directionPoint = new Point(0, 1);
                            break;
                        case DirectionType.BOTTOM_LEFT:
                            _directionPoint = new Point(-1, 1);
                            break;
                        case DirectionType.BOTTOM_RIGHT:
                            _directionPoint = new Point(1, 1);
                            break;
                        case DirectionType.TOP:
                            _directionPoint = new Point(0, -1);
                            break;
                        case DirectionType.TOP_LEFT:
                            _directionPoint = new Point(-1, -1);
                            break;
                        case DirectionType.TOP_RIGHT:
                            _directionPoint = new Point(1, -1);
                            break;
                        case DirectionType.LEFT:
                            _directionPoint = new Point(-1, 0);
                            break;
                        case DirectionType.RIGHT:
                            _directionPoint = new Point(1, 0);
                            break;
                    }
                }

                return _directionPoint;
            }
        }
    }
}
