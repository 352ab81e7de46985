/*
 * Models a stack of items in one board cell: each CellItem may hold one child, which forms a
 * linked chain from the cell down through transparent layers to the item that counts. The
 * constructor builds the whole chain from nested CellItemData, either recursively or by taking a
 * random item from the level. Assigning childItem links the child back to its parent, moves it
 * into the parent's cell and attaches its icon. Cell changes pass down the chain to every
 * descendant. Queries such as isSubtype, matchGroup and untransparentChild skip transparent
 * layers, and dispose releases the child chain before the item itself.
 */
using Assets.Match3.Scripts.Utilities;
using Assets.Match3.Scripts.StaticData;
using Math3Bridge.Utilities;
using Math3Bridge.DataManagers;

namespace Assets.Match3.Scripts.Managers
{
    public class CellItem : GameItem
    {
        /// <summary>
        /// Next item down the stack; this item owns it, and clear() disposes it together with
        /// everything below it.
        /// </summary>
        private CellItem _childItem;
        /// <summary>
        /// Pending activation list; any non-null value, even an empty list, makes activated true.
        /// </summary>
        private System.Collections.Generic.List<CellItemData> _activator;
        /// <summary>
        /// True only for a child taken from the level as a random item; clear() resets it.
        /// </summary>
        public bool spawned;

        public CellItem(Level level, Cell cell, CellItemData data)
            : base(level, cell, data)
        {
            // Only resets spawned here, because the child field is still empty while the
            // constructor runs.
            clear();

            // With null data the item has no child, and the base constructor made no renderer
            // either.
            if (data == null)
            {
                return;
            }

            // Only CellData carries its own grid coordinates; other data keeps the position copied
            // from the cell in the base constructor.
            if (data is CellData)
            {
                posX = ((CellData)data).x;
                posY = ((CellData)data).y;
            }

            if (data.child != null)
            {
                // Random-item children are not built from data: a random item is taken from the
                // level for this cell instead, and marked spawned.
                if (StaticSingleton.instance.getObject(data.child.id).isSubtype(ItemSubtype.ITEM_RANDOM))
                {
                    childItem = gameLevel.getRandomItem(this.cell);
                    
                    if (childItem == null)
                    {
                        throw new System.Exception("Child item mustn't be equal to null.");
                    }

                    childItem.spawned = true;
                }
                else {
                    // Recursion: nested child data builds the whole subchain, and the childItem
                    // setter links each level to its parent.
                    childItem = new CellItem(gameLevel, this.cell, data.child);
                }
            }
        }

        /// <summary>
        /// Keeps every descendant in the same cell: each child's setter passes the new cell on to
        /// its own child, so moving an item with two children moves all three.
        /// </summary>
        public override Cell cell
        {
            get
            {
                return base.cell;
            }
            set
            {
                if (base.cell == value)
                {
                    return;
                }
                base.cell = value;
                if (_childItem != null)
                {
                    _childItem.cell = cell;
                }
            }
        }

        /// <summary>
        /// Walks down recursively and returns the deepest item, or this item when it has no child.
        /// </summary>
        public CellItem lastChild
        {
            get
            {
                if (childItem != null)
                {
                    return childItem.lastChild;
                }
                return this;
            }
        }

        /// <summary>
        /// Appends at the bottom of the stack instead of replacing the direct child.
        /// </summary>
        public void addChild(CellItem item)
        {
            this.lastChild.childItem = item;
        }


        /// <summary>
        /// A Cell skips itself and starts at its child, while any other item starts at itself.
        /// Returns the first item that is not transparent, or null when the chain is empty or
        /// entirely transparent.
        /// </summary>
        public CellItem untransparentChild
        {
            get
            {
                CellItem child = this is Cell ? childItem : this;

                while (child != null)
                {
                    if (child.staticObject.isSubtype(ItemSubtype.ITEM_TRANSPARENT))
                    {
                        child = child.childItem;
                    }
                    else
                    {
                        return child;
                    }
                }
                return null;
            }
        }

        public virtual CellItem childItem
        {
            // Only logs when the child lacks an icon or an icon item; the field is returned
            // unchanged either way.
            get
            {
                if (_childItem != null)
                {
                    if (_childItem.icon == null)
                    {
                        UnityEngine.Debug.Log("vse4vsvs4f4a4wf4a");
                    }
                    else if (_childItem.icon.item == null)
                    {
                        UnityEngine.Debug.Log("vse4vsvs4f4a4wf4a");
                    }
                }

                return _childItem;
            }
            set
            {
                // The previous parent is recorded only if it still points to this child, so a
                // parent that already holds a different child is left alone.
                CellItem oldParent = null;

                if (_childItem == value)
                {
                    return;
                }

                _childItem = value;
                if (_childItem != null)
                {
                    if (_childItem.parentItem != null && _childItem.parentItem != this && _childItem.parentItem.childItem == _childItem)
                    {
                        oldParent = _childItem.parentItem;
                    }
                    // The parentItem setter moves the child into this item's cell and places its
                    // icon under this item's icon.
                    _childItem.parentItem = this;
                }

                if (_childItem != null && icon != null)
                {
                    icon.refreshChild();
                }

                // Unlinks the old parent so the item never belongs to two parents; setting null
                // there drops the link but does not dispose the moved item.
                if (oldParent != null)
                {
                    oldParent.childItem = null;
                }
            }
        }

        /// <summary>
        /// Walks down through transparent and CELL-type items and stops at the first opaque
        /// non-cell item. For cell, then transparent layer, then gem, it checks all three, and it
        /// never looks below the gem.
        /// </summary>
        public bool isSubtype(int subtype)
        {
            CellItem child = this;
            while (child != null)
            {
                if (child.staticObject.isSubtype(subtype))
                {
                    return true;
                }
                else if (child.staticObject.isSubtype(ItemSubtype.ITEM_TRANSPARENT) || child.staticObject.type == ObjectType.CELL)
                {
                    child = child.childItem;
                }
                else
                {
                    child = null;
                }
            }
            return false;
        }

        /// <summary>
        /// Both sides drop their transparent data levels before data.matchItemGroup compares them,
        /// and strong is passed through unchanged.
        /// </summary>
        public virtual bool matchGroup(GameItemData item, bool strong = false)
        {
            bool result = false;

            CellItemData data;

            // Only CellItemData can be unwrapped; if every level is transparent, item ends up
            // null.
            if (item is CellItemData)
            {
                data = ((CellItemData)item);
                while (data != null && data.transparent)
                {
                    data = data.child;
                    item = data;
                }
            }

            data = null;

            // A Cell compares its child's data, not its own.
            if (this is Cell)
            {
                if (childItem != null)
                {
                    data = childItem.data;
                }
            }
            else
            {
                data = this.data;
            }
            while (data != null && data.transparent)
            {
                data = data.child;
            }
            // Returns false when no opaque data is left.
            if (data != null)
            {
                result = data.matchItemGroup(item, strong);
            }
            return result;
        }

        /// <summary>
        /// An item sitting in another cell reports that cell's column; a cell reports its own
        /// stored value.
        /// </summary>
        public override int posX
        {
            get
            {
                if (cell != this)
                {
                    return cell.posX;
                }
                return base.posX;
            }
            set
            {
                base.posX = value;
            }
        }

        /// <summary>
        /// Same rule as posX: an item sitting in another cell reports that cell's row.
        /// </summary>
        public override int posY
        {
            get
            {
                if (cell != this)
                {
                    return cell.posY;
                }
                return base.posY;
            }
            set
            {
                base.posY = value;
            }
        }

        /// <summary>
        /// The MIX effect needs position: it shifts the icon by that offset, keeps the original
        /// spot as from, hides the icon and lets Transition.mixAppear animate it. Every other
        /// effect hides the icon and picks the short or the long appear transition by queue.
        /// </summary>
        public void appear(bool queue = false, Constants.EffectType effect = null, Point position = null)
        {
            Utilities.DisplayObject displayObject = icon.prefab;
            if (effect != null && effect.name == Constants.EffectType.MIX.name)
            {
                var pos = displayObject.transform.localPosition;
                var from = new Point(pos.x, pos.y);
                pos.x += position.x;
                pos.y += position.y;
                displayObject.transform.localPosition = pos;
                displayObject.active = false;
                position.invert();

                Transition.mixAppear(displayObject, effect, from);
                return;
            }
            
            displayObject.active = false;
            if (!queue)
            {
                Transition.appear(displayObject, null, null, false, effect);
            }
            else
            {
                Transition.appearLong(displayObject, null, null, true, effect);
            }
        }

        public void remove(bool queue = false)
        {
            // Animates the removal of the icon belonging to the cell's current child, not
            // necessarily this item's own icon.
            Transition.remove(cell.childItem.icon.instance, null, null, null, queue);
        }

        /// <summary>
        /// Recursion makes the whole stack below this item play the fall animation together.
        /// </summary>
        public void fallIcon()
        {
            icon.fall();
            if (childItem != null)
            {
                childItem.fallIcon();
            }
        }

        /// <summary>
        /// Recursion makes the whole stack below this item bounce together.
        /// </summary>
        public void bounce()
        {
            icon.bounce();
            if (childItem != null)
            {
                childItem.bounce();
            }
        }

        /// <summary>
        /// Direction codes: 3 when the target has a larger posX, 1 when smaller, 0 when the columns
        /// match and the target has a larger posY, otherwise 2. For example, this at (2,5) and
        /// target at (3,5) gives 3.
        /// </summary>
        public virtual void moveAside(Cell cell, bool wind)
        {
            var direction = 2;
            if (this.cell.posX < cell.posX)
            {
                direction = 3;
            }
            else if (this.cell.posX > cell.posX)
            {
                direction = 1;
            }
            else if (this.cell.posY < cell.posY)
            {
                direction = 0;
            }
            icon.moveAside(wind, direction);
        }

        /// <summary>
        /// Dropping the list makes activated false again.
        /// </summary>
        public void activate()
        {
            _activator = null;
        }
        public System.Collections.Generic.List<CellItemData> activator
        {
            get
            {
                return _activator;
            }
        }
        public virtual bool activated
        {
            get
            {
                return (_activator != null);
            }
        }
        public virtual void activateLater(System.Collections.Generic.List<CellItemData> items)
        {
            _activator = items;
        }

        /// <summary>
        /// Built from the data snapshot, so the clone gets its own newly built child chain instead
        /// of sharing this one.
        /// </summary>
        public CellItem clone()
        {
            return new CellItem(gameLevel, cell, data);
        }

        /// <summary>
        /// Each read creates a new object, and the child's data is nested recursively, so the
        /// result mirrors the whole chain below this item.
        /// </summary>
        public new CellItemData data
        {
            get
            {
                var result = new CellItemData(base.data);
                if (childItem != null)
                {
                    result.child = childItem.data;
                }
                return result;
            }
        }

        private void clear()
        {
            spawned = false;
            if (_childItem != null)
            {
                _childItem.dispose();
                _childItem = null;
            }
        }

        /// <summary>
        /// Disposes the child chain first, then the base renderer and links.
        /// </summary>
        public override void dispose()
        {
            clear();
            base.dispose();
        }
    }
}
