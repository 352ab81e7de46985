/*
 * Wraps collectable data placed at explicit grid coordinates, with an auto-position flag. The data
 * getter writes the current flag and position back, which lets clone reproduce the item.
 */
using Math3Bridge.Utilities;
using Math3Bridge.DataManagers;

namespace Assets.Match3.Scripts.Managers
{
    public class CollectableItem : GameItem
    {
        /// <summary>
        /// auto and autoPosition both return the same field.
        /// </summary>
        public bool auto
        {
            get
            {
                return _autoPosition;
            }
        }
        public bool autoPosition
        {
            get
            {
                return _autoPosition;
            }
        }

        private bool _autoPosition = true;

        public CollectableItem(Level level, Cell cell, Assets.Match3.Scripts.DataManagers.CollectableData data)
            : base(level, cell, data)
        {
            // Replaces the position the base constructor copied from the cell, so with null data
            // the item stays at (0,0) with auto on.
            clear();
            if (data == null)
            {
                return;
            }
            
            _autoPosition = data.auto;
            posX = data.x;
            posY = data.y;
        }

        public new Assets.Match3.Scripts.DataManagers.CollectableData data
        {
            get
            {
                return new Assets.Match3.Scripts.DataManagers.CollectableData(base.data) { auto = _autoPosition, x = posX, y = posY };
            }
        }

        public CollectableItem clone()
        {
            return new CollectableItem(gameLevel, cell, data);
        }
        private void clear()
        {
            posX = 0;
            posY = 0;
            _autoPosition = true;
        }
        /// <summary>
        /// The base is disposed first; afterwards position returns to (0,0) and the flag returns to
        /// true.
        /// </summary>
        public override void dispose()
        {
            base.dispose();
            clear();
        }
    }
}
