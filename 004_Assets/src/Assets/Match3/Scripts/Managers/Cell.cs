/*
 * Models one board cell of a match-3 level. The cell holds at most one child item, which may carry
 * nested items, plus an optional actor, border flags and an optional collectable that can span
 * several cells, and it keeps a DisplayCell renderer in step with them. Subtype flags of the cell,
 * its child and its actor are cached in fields and recomputed whenever the id, child or actor
 * changes. Falling runs through translateTo, teleportTo, markAvailability and the moving and
 * fallItem queries, while transport cells stage content into a target's nextItem and nextActor
 * slots for updateNext to apply later. Matching runs through checkAllMatches and testNextCell,
 * which simulate a swap with temporary test items, and through checkMatch. Damage flows from
 * explode to destroy to crack, which lowers item and actor levels, reports completed items to the
 * level and detonates bombs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Math3Bridge.DataManagers;
using Math3Bridge.Utilities;
using Assets.Match3.Scripts.Constants;
using Assets.Match3.Scripts.Graphic;
using Assets.Match3.Scripts.StaticData;
using Assets.Match3.Scripts.Utilities;
 
namespace Assets.Match3.Scripts.Managers
{
    /// <summary>
    /// CellItem - конкретный экземпляр объекта (ячейки)
    /// </summary>
    public class Cell : CellItem
    {
        const float FLASH_SPEED = 8;
 
        /// <summary>
        /// Grid coordinates that transport, teleport and teleport-in cells point at. They are
        /// converted to Int32 before any lookup and are written back out by the data getter.
        /// </summary>
        public Point targetPos;
		
        /// <summary>
        /// Numeric key built by getName from the two coordinates. It stays -1 until a coordinate
        /// setter runs while the other coordinate is already non-negative.
        /// </summary>
        Int32 _name               = -1;

        CellActor _actor;
 
        DisplayCell _renderer;
        /// <summary>
        /// Item staged by another cell, for example a transport cell, and applied by updateNext.
        /// Null means nothing is pending, and NULL_ITEM means the cell should become empty.
        /// </summary>
        CellItem _nextItem;
        CellActor _nextActor;
        /// <summary>
        /// Temporary child used while a swap is being simulated. Once set, the childItem getter
        /// returns it instead of the real child, and NULL_ITEM makes the getter report an empty
        /// cell.
        /// </summary>
        CellItem _testItem;
 
        //---cache
        bool _available           = false;
 
        bool _borderBottom        = false;
        bool _borderLeft          = false;
        bool _borderRight         = false;
        bool _borderTop           = false;

        CollectableItem _collectableItem;
        bool _collectablesReady;

        /// <summary>
        /// These flags are caches. Flags about the cell's own type are set by updateBaseProperties,
        /// flags about the child by updateChildProperties, and flags about the actor by
        /// updateActorProperties. Reading one after a change but before its update gives the old
        /// value.
        /// </summary>
        bool _finisherReceiver    = false;
        bool _transport           = false;
        bool _background          = false;
        bool _randomAnimated      = false;
        bool _finisher            = false;
        bool _transportItem       = false;
        bool _isFixed             = false;
        bool _wall                = false;
        bool _spawn               = false;
        bool _teleport            = false;
        bool _teleportIn          = false;
        bool _conductor           = false;
        bool _regenerate          = false;
        bool _container           = false;
        bool _emitter             = false;
        bool _collectable         = false;
        bool _collector           = false;
        bool _destroyer           = false;
        bool _refreshable         = false;
        bool _undestructable      = false;
        bool _cracked             = false;
        bool _explosive           = false;
        bool _none                = false;
        bool _untouchable         = false;
        bool _joinable            = false;
        bool _expantionReady      = false;
        bool _transparent         = false;
 
        /// <summary>
        /// Alternates on each non-test translateTo call of a spawner, so that only every other call
        /// spawns a new item.
        /// </summary>
        bool _waitNextSpawn       = false;
 
        /// <summary>
        /// Sentinels that are never placed on the board. Stored in a next slot, they mean "make the
        /// cell empty", which a plain null cannot say because null already means "nothing pending".
        /// The item sentinel also lets a simulated swap show an empty neighbour.
        /// </summary>
        static CellItem NULL_ITEM = new CellItem(null, null, null);
        static CellActor NULL_ACTOR = new CellActor(null, null, null);
 
        /// <summary>
        /// Reads coordinates, borders, collectable readiness and target position from data. It
        /// creates the renderer before any actor or item is set, because updateActor calls
        /// renderer.updateCell without a null check.
        /// </summary>
        public Cell(Level level, CellData data) : base(level, null, data)
        {
            // Drops any pending or test items and disposes an earlier renderer and actor, so the
            // cell starts from an empty state.
            clear();

            available = false;

            // A missing CellData is replaced only for the reads below. The base constructor has
            // already received the original argument.
            if (data == null) {
                data = new CellData();
            }

            posX = data.x;
            posY = data.y;
            _borderBottom = data.borderBottom;
            _borderLeft = data.borderLeft;
            _borderRight = data.borderRight;
            _borderTop = data.borderTop;

            _collectablesReady = data.colReady;
            targetPos = new Point(data.targetPos.x, data.targetPos.y);

            _renderer = Catalogue.stage.createDisplayObject<DisplayCell>(gameLevel.renderer.cellsContainer);
            _renderer.cell = this;
            
            if (data.actor != null) {
                setNewActor(new CellActor(gameLevel, this, data.actor));
            }

            // The argument equals the current child, so this call skips updateChildItem and only
            // asks the renderer for an instant item transition.
            setNewItem(childItem);
            
            renderer.updateCell();
        }
 
        //---public properties
 
        public override Int32 id {
            // An id of zero or less falls back to the configured default cell id. The cached
            // cell-type flags are then rebuilt from the new static object.
            set {
                if (value <= 0) {
                    value = StaticSingleton.instance.defaultCellId;
                }
                base.id = value;

                updateBaseProperties();
            }
        }
 
        public override Int32 posX {
            get {
                return base.posX;
            }
            set {
                base.posX = value;
 
                // The name key is refreshed only when the other coordinate is already
                // non-negative, so setting posX and then posY in the constructor yields a valid
                // key after the second call.
                if (posY >= 0) {
                    _name = getName(posX, posY);
                }
            }
        }
 
        public override Int32 posY {
            get {
                return base.posY;
            }
            set {
                base.posY = value;
 
                if (posX >= 0) {
                    _name = getName(posX, posY);
                }
            }
        }

        //--- public methods

        public void shakeByBomb(Point position, float power)
        {
            renderer.setOffset(position, power);
        }
 
        /// <summary>
        /// Moves this transport cell's actor and child onto the cell at targetPos. It does this
        /// only by staging them in that cell's next slots and registering the cell as moved, so
        /// nothing changes until updateNext runs there. It returns false for a non-transport cell
        /// or a missing target.
        /// </summary>
        public bool autoUpdate()
        {
            if (transport) {
                var targetCell = gameLevel.getCell(Convert.ToInt32(targetPos.x), Convert.ToInt32(targetPos.y));
                if (targetCell == null) {
                    return false;
                }
                // A target no more than one step away on both axes counts as a plain move with no
                // extra animation. For a cell at (2,5) with target (3,6), both differences are 1,
                // so move is true.
                var move = Math.Abs(posX - targetPos.x) < 2 && Math.Abs(posY - targetPos.y) < 2;
                if (actor != null) {
                    // For a distant target, the real icon jumps to the target and fades in, while
                    // a copy fades out in place and is disposed when its animation ends.
                    if (!move) {
                        var copyActorIcon = actor.getIconCopy();
                        copyActorIcon.name = "CopyActorIcon";
                        UnityEvent listener = new UnityEvent();
                        listener.AddListener(() => { copyActorIcon.dispose(); });
                        Transition.place(actor.icon, targetCell.posX, targetCell.posY);
                        Transition.emerge(actor.icon);
                        Transition.drown(copyActorIcon, listener);
                    }
                    
                    // Staging throws if the target already has a different pending actor or item.
                    // NULL_ACTOR and NULL_ITEM are used when this cell is empty, so the target is
                    // cleared rather than left untouched.
                    targetCell.nextActor = actor;
                }
                else {
                    targetCell.nextActor = NULL_ACTOR;
                }
 
                if (childItem != null) {
                    if (!move) {
                        var copyItemIcon = childItem.getIconCopy();
                        copyItemIcon.name = "CopyItemIcon";
                        UnityEvent listener = new UnityEvent();
                        listener.AddListener(() => { copyItemIcon.dispose(); });
                        Transition.place(childItem.icon, targetCell.posX, targetCell.posY);
                        Transition.emerge(childItem.icon);
                        Transition.drown(copyItemIcon, listener);
                    }
                    
                    targetCell.nextItem = childItem;
                }
                else {
                    targetCell.nextItem = NULL_ITEM;
                }
 
                gameLevel.addMoved(targetCell);
 
                return true;
            }
 
            return false;
        }
 
        /// <summary>
        /// A collectable can cover a block of staticObject.size cells. Its top-left cell is its
        /// native cell, where its posX and posY point, and the other cells hold it as a foreign
        /// reference.
        /// </summary>
        public CollectableItem collectableItem {
            get {
                return _collectableItem;
            }
            set {
                // Assigning null to an empty cell, or a collectable with the same id and level,
                // does nothing.
                if (_collectableItem == null && value == null ||
                    _collectableItem != null && value != null && _collectableItem.id == value.id && _collectableItem.level == value.level) {
                    return;
                }
                // The previous collectable is kept only if this cell is its native cell, so that
                // its whole footprint can be cleared below.
                var old = nativeCollectableItem;
                // The native cell accepts a non-null value only when it holds no collectable and
                // is ready for one. Replacing one collectable with another therefore needs a null
                // assignment first.
                if (!setForeignCollectableItem(value, false)) {
                    return;
                }
                // When clearing, the old footprint is released in every cell except the anchor at
                // offset (0,0), which was already cleared above.
                if (_collectableItem == null && old != null) {
                    for(Int32 i = 0; i < old.staticObject.size.x; i++) {
                        for(Int32 j = 0; j < old.staticObject.size.y; j++) {
                            if (i == 0 && j == 0) {
                                continue;
                            }
                            var cell = gameLevel.getCell(posX + i, posY + j);
                            if (cell != null) {
                                cell.setForeignCollectableItem(null, false);
                            }
                        }
                    }
                }

                var success = true;

                // First a test pass checks every cell of the footprint without writing anything.
                // It fails on the first missing cell, or on the first cell that is not ready or is
                // already occupied.
                if (_collectableItem != null) {
                    for(Int32 i = 0; i < _collectableItem.staticObject.size.x; i++) {
                        for(Int32 j = 0; j < _collectableItem.staticObject.size.y; j++) {
                            if (i == 0 && j == 0) {
                                continue;
                            }
                            Cell cell = gameLevel.getCell(posX + i, posY + j);
                            
                            if (cell != null) {
                                success = cell.setForeignCollectableItem(_collectableItem, true);
                            }
                            else {
                                success = false;
                            }
 
                            if (!success) {
                                break;
                            }
                        }
                        if (!success) {
                            break;
                        }
                    }
                }
 
                // Only after the test pass succeeds is the item written into every footprint cell
                // and anchored here. Because the test wrote nothing, a failure only has to reset
                // the anchor.
                if (success) {
                    if (_collectableItem != null) {
                        for(Int32 i = 0; i < _collectableItem.staticObject.size.x; i++) {
                            for(Int32 j = 0; j < _collectableItem.staticObject.size.y; j++) {
                                if (i == 0 && j == 0) {
                                    continue;
                                }
                                var cell = gameLevel.getCell(posX + i, posY + j);
                                cell.setForeignCollectableItem(_collectableItem, false);
                            }
                        }
                        
                        _collectableItem.posX = posX;
                        _collectableItem.posY = posY;
                        _collectableItem.cell = this;
                    }
                    
                    _renderer.updateCell();
                    _renderer.transitionCollectable();
                }
                else {
                    setForeignCollectableItem(null, false);
                }
            }
        }
 
        /// <summary>
        /// Stores an item when it is null, or when the cell is ready and still holds no
        /// collectable. With test set to true it only reports whether the store would succeed.
        /// </summary>
        bool setForeignCollectableItem(CollectableItem item, bool test)
        {
            if (item == null || (collectablesReady && item != null && _collectableItem == null)) {
                if (!test) {
                    _collectableItem = item;
                }
                return true;
            }
            return false;
        }
 
        public CollectableItem nativeCollectableItem {
            get {
                // Returns the collectable only when it is anchored at this cell's coordinates.
                // Other cells of its footprint get null here.
                if (_collectableItem != null && _collectableItem.posX == posX && _collectableItem.posY == posY) {
                    return collectableItem;
                }
                return null;
            }
        }
 
        public bool collectablesReady {
            get {
                // Missing cells, walls, and cells whose actor is not of the LAYER subtype never
                // accept collectables, whatever the stored flag says.
                if (none || wall || (actor != null && !actor.staticObject.isSubtype(GameSubtype.LAYER.INDEX))) {
                    return false;
                }
                return _collectablesReady;
            }
            set { _collectablesReady = value; }
        }
 
        /// <summary>
        /// A cell matches a group only through its current child. An empty cell never matches.
        /// </summary>
        public override bool matchGroup(GameItemData item, bool strong = false)
        {
            return childItem != null && childItem.matchGroup(item, strong);
        }
 
        void moveToCell(Cell cell, float speed)
        {
            renderer.moveToField(cell.posX, cell.posY, speed);
        }
 
        public void moveToField(float speed)
        {
            moveToCell(this, speed);
        }
 
        /// <summary>
        /// Swaps the child items of this cell and targetCell. It returns false without changing
        /// anything when either cell is a none cell, when this cell cannot be moved by hand, or
        /// when the target cannot be moved by hand.
        /// </summary>
        public bool move(Cell targetCell, bool force = false, bool all = false)
        {
            if (none || targetCell.none) {
                return false;
            }
            if (!handMovable(force, all)) {
                return false;
            }
 
            // A finisher item may still move onto a finisher-receiving cell even when that cell is
            // not movable by hand.
            bool canMove = finisher && targetCell.finisherReceiver;
            if (!targetCell.handMovable(force) && !canMove) {
                return false;
            }
            
            // The target's child is pointed at this cell before the two children are exchanged
            // through the childItem setters.
            var child = targetCell.childItem;
            if (child != null) {
                child.cell = this;
            }
 
            targetCell.childItem = childItem;
            
            childItem = child;
 
            return true;
        }
 
        /// <summary>
        /// Passes availability downward from a cell that is available or is a spawner, to the three
        /// cells below it: down-left, down and down-right. A teleport-in cell passes it from its
        /// target position instead. It returns true if any of those cells changed state, which
        /// tells a caller whether another pass may change more.
        /// </summary>
        public bool markAvailability()
        {
            int checkX;
            int checkY;
            
            var result = false;
            if (available || spawn) {
                if (teleportIn) {
                    checkX = Convert.ToInt32(targetPos.x);
                    checkY = Convert.ToInt32(targetPos.y);
                }
                else {
                    checkX = posX;
                    checkY = posY;
                }
 
                markNextCell(checkX - 1, checkY + 1, ref result);
                markNextCell(checkX, checkY + 1, ref result);
                markNextCell(checkX + 1, checkY + 1, ref result);
            }
            
            return result;
        }
 
        /// <summary>
        /// Marks the cell at (x, y) available if it is an unfixed teleport-in cell, or if it would
        /// accept an item from this cell when forced. Cells that are already available return
        /// early, so result turns true for every newly marked cell except a none cell, whose setter
        /// keeps it false.
        /// </summary>
        public void markNextCell(int x, int y, ref bool result)
        {
            var cell = gameLevel.getCell(x, y);

            if (cell == null || cell.available) {
                return;
            }
 
            if (cell.availableTeleport|| cell.checkFree(this, true)) {
                var value = cell.available;
                cell.available = true;
                if (value != cell.available) {
                    result = true;
                }
            }
        }

        public bool availableTeleport {
            get {
                return teleportIn && !isFixed;
            }
        }
 
        /// <summary>
        /// A none cell can never become available, because the setter turns any value into false
        /// for it.
        /// </summary>
        public bool available {
            get {
                return _available;
            }
            set {
                if (none) {
                    value = false;
                }
                _available = value;
            }
        }
 
        /// <summary>
        /// Replaces the spawned child of a refreshable cell with an item from the level. When
        /// explode is set, it first plays a mix explosion at the child's icon position shifted by
        /// offsetTo, and the new item then appears from offsetFrom.
        /// </summary>
        public void refreshItem(bool explode, Point offsetFrom, Point offsetTo)
        {
            if (refreshable && childItem.spawned) {
                if (explode) {
                    Point position = Point.vectorToPoint(childItem.icon.transform.localPosition);
                    position.x += 1 * offsetTo.x;
                    position.y += 1 * offsetTo.y;
                    
                    renderer.explode(EffectType.MIX, false, false, null, null, position);
                }

                CellItem newItem = gameLevel.getRefreshItem(this);
                newItem.spawned = true;
                newItem.appear(false, EffectType.MIX, offsetFrom);
            }
        }
 
        /// <summary>
        /// When there is a child and all is false, the cell is movable only if the child is of the
        /// ICE subtype. When all is true, any child that is not FIXED makes it movable. An empty
        /// cell is movable unless it is a wall or a collector, and force also makes an empty
        /// collector movable.
        /// </summary>
        public bool handMovable(bool force, bool all = false)
        {
            if (childItem != null) {
                if (!all && childItem.staticObject.isSubtype(GameSubtype.ICE.INDEX)) {
                    return true;
                }
                if (all && !childItem.staticObject.isSubtype(GameSubtype.FIXED.INDEX)) {
                    return true;
                }
            }
            else {
                if (force && collector) {
                    return true;
                }
                if (!wall && !collector) {
                    return true;
                }
            }
            return false;
        }
 
        //--- checkMatch and destroy
 
        public void activate(bool force = false)
        {
            if (none) {
                return;
            }

            if (childItem != null) {
                childItem.activate();
            }

            if (explosive) {
                explode(EffectType.APPEAR.INDEX);
            }
            else {
                checkMatch(false, force);
            }
        }
 
        /// <summary>
        /// Cracks this cell and reports whether its content should be treated as moved. That is
        /// true only when a child existed, the effect was not RAINBOW, and the child was not
        /// explosive.
        /// </summary>
        public bool destroy(int type, bool force = false, bool queue = false, Cell source = null)
        {
            var move = false;
            var bomb = false;
            var lightning = false;
            CellItem detonatedItem = null;
            CellItemData detonatedData = null;
 
            if (none) {
                return false;
            }

            // Lightning and bomb state are read before crack, because crack can lower the child's
            // level or remove the child.
            if (childItem != null) {
                lightning = childItem.staticObject.lightning > 0 && gameLevel.lightning > 0;
                
                if (type != EffectType.RAINBOW.INDEX) {
                    move = true;
                }
 
                bomb = explosive;
                if (bomb) {
                    // The bomb item and its data are kept, because after crack the child slot may
                    // be empty or hold a different item.
                    detonatedItem = childItem;
                    detonatedData = childItem.data;
                    move = false;
                }
            }

            if (lightning && !gameLevel.success) {
                renderer.moveToSun();
            }
 
            // Bombs and destroyers always crack in queued mode.
            crack(type, force, queue || bomb || destroyer, false, source);
 
            if (bomb) {
                gameLevel.addBomb(detonatedData, position);
                detonate(detonatedItem);
            }
 
            return move;
        }
 
        /// <summary>
        /// Destroys this cell and then cracks those orthogonal neighbours that are cracked cells
        /// and match the group of the item that was here.
        /// </summary>
        public void explode(Int32 type, bool force = false, bool queue = false, Cell source = null)
        {
            CellItemData data = null;
            if (none) {
                return;
            }
            // The container and cracked flags and the child data are read before destroy, because
            // destroy may change the child and its cached flags.
            var cont = container || cracked;
            if (childItem != null) {
                data = childItem.data;
            }
            if (destroy(type, force, queue, source) && !cont) {
                crackCell(posX - 1, posY, data);
                crackCell(posX + 1, posY, data);
                crackCell(posX, posY - 1, data);
                crackCell(posX, posY + 1, data);
            }
        }
 
        /// <summary>
        /// Neighbour cracks are weak, so they never crack the neighbour's actor.
        /// </summary>
        void crackCell(Int32 x, Int32 y, CellItemData item)
        {
            var cell = gameLevel.getCell(x, y);
            if (cell != null && cell.cracked && cell.matchGroup(item)) {
                cell.crack(EffectType.DISAPPEAR.INDEX, false, false, true);
            }
        }
 
        /// <summary>
        /// Clears the area around this cell for a bomb item. It scans a (2·radius+1) square, skips
        /// offsets whose Point length is more than radius + 0.3 and skips this cell, flashes each
        /// remaining cell, and destroys each one that is not explosive.
        /// </summary>
        public void detonate(CellItem bomb)
        {
            Int32 radius;
            Int32 x;
            Int32 y;
 
            Cell cell;
            List<Cell> detonationCells = new List<Cell>();
            List<CellItemData> activator;
 
            // The activator chain is copied from this cell's child if it was itself activated, and
            // this bomb is appended, so chained bombs carry the full list of what set them off.
            if (childItem == null || !childItem.activated) {
                activator = new List<CellItemData>();
            }
            else {
                activator = childItem.activator.ToList();
            }
            activator.Add(bomb.data);
 
            radius = bomb.staticObject.radius;
            for (x = -radius; x <= radius; x++) {
                for (y = -radius; y <= radius; y++) {
                    Point distance = new Point(x, y);
                    if (distance.length > radius + 0.3) {
                        continue;
                    }
 
                    cell = gameLevel.getCell(posX + x, posY + y);
 
                    if (cell == null || cell.Equals(this)) {
                        continue;
                    }
 
                    cell.flash(0);
 
                    // Explosive neighbours are not destroyed at once. They are collected and
                    // activated later with the chain, which keeps chain reactions from running
                    // inside this loop.
                    if (cell.explosive) {
                        detonationCells.Add(cell);
                    }
                    else {
                        cell.destroy(EffectType.EXPLODE.INDEX);
                    }
                }
            }

            // Every cell on the board that is not a wall, fixed or explosive is shaken from this
            // cell's grid position, with the radius as the power.
            foreach(var detonatedCell in gameLevel.cells) {
                if (detonatedCell != null && !detonatedCell.wall && !detonatedCell.isFixed && !detonatedCell.explosive) {
                    detonatedCell.shakeByBomb(gridPosition, radius);
                }
            }

            if (detonationCells.Count > 0) {
                foreach(var detonationCell in detonationCells) {
                    detonationCell.activateLater(activator);
                }
            }
        }
 
        // service
        public void flash(float delay)
        {
            // Rows 0 and 10 never flash.
            if (posY == 0 || posY == 10) {
                return;
            }
            
            if (destroeble && !none && cell.icon != null) {
                Transition.flash(cell.icon.prefab, null, null, null, false, delay);
            }
        }
 
        public override bool activated {
            get {
                if (childItem != null && childItem.activated) {
                    return true;
                }
                return false;
            }
        }
 
        /// <summary>
        /// Activation is passed on to the child item. An empty cell ignores it.
        /// </summary>
        public override void activateLater(List<CellItemData> activator)
        {
            if (childItem != null) {
                childItem.activateLater(activator);
            }
        }
 
        /// <summary>
        /// Lowers the child by one level through decreaseItemLevel and cracks the actor when the
        /// child is fully removed. Coins from a child with coin value are added only after the
        /// level has succeeded, and only when the child's animation completes.
        /// </summary>
        public void crack(int type, bool force = false, bool queue = false, bool weak = false, Cell source = null)
        {
            bool container = false;
            int coins = 0;
            bool shouldCrackActor = true;
            Point sourceCellTargetPosition = null;
 
            UnityAction listener = () =>
            {
                if (coins != 0) {
                    gameLevel.coins += coins;
                }
            };

            UnityEvent complete = new UnityEvent();
            complete.AddListener(listener);
 
            // The coin value is captured before the level is lowered, so the completion listener
            // still has it after the child is gone.
            if (childItem != null && gameLevel.success && childItem.staticObject.coins != 0) {
                coins = childItem.staticObject.coins;
            }
            
            // Undestructable content is skipped unless force is set. The coin listener registered
            // above then never runs.
            if (!force && undestructable) {
                return;
            }
 
            // Once the level has succeeded, an APPEAR effect is shown as a light ray.
            if (type == EffectType.APPEAR.INDEX && gameLevel.success) {
                type = EffectType.LIGHT_RAY.INDEX;
            }
            
            if (childItem != null) {
                container = this.container;
                if (source != null) {
                    sourceCellTargetPosition = new Point(source.posX, source.posY);
                }
                
                // The actor is cracked only when the child is at its last level and has no nested
                // item, that is, when this hit removes the child entirely. The check must run
                // before the level is lowered.
                shouldCrackActor = childItem.level == 1 && childItem.childItem == null;
 
                // A dry run picks the animation subtype from the current state. The renderer is
                // started with it, and then the level is really lowered.
                var subType = decreaseItemLevel(true, type);
                renderer.animateChild(subType, queue, complete, null, sourceCellTargetPosition);
                
                decreaseItemLevel(false, -1);
            }
 
            // The local container flag stays false when there is no child, so an empty cell always
            // cracks its actor unless the crack is weak.
            if (!weak && !container && shouldCrackActor) {
                crackActor(type);
            }
        }
 
        public void crackActor(int type)
        {
            if (actor != null) {
                // A subtype of -1 means the actor cannot be cracked, so no animation is started,
                // and the real call then changes nothing.
                var subType = decreaseActorLevel(true, type);
                if (subType >= 0) {
                    renderer.animateActor(subType);
                }
                decreaseActorLevel(false, -1);
            }
        }
 
        /// <summary>
        /// Removes the collectable after playing its disappear animation and reporting it to the
        /// level as complete. Going through the setter with null also releases the other cells of
        /// its footprint.
        /// </summary>
        public void crackCollectable()
        {
            if (collectableItem != null) {
                renderer.animateCollectable(EffectType.DISAPPEAR.INDEX);
                complete(collectableItem, false);
                collectableItem.dispose();
                collectableItem = null;
            }
        }
 
        /// <summary>
        /// With test set to true it only computes the animation subtype. Otherwise it applies the
        /// change too. The result defaults to the given type and becomes CRACK or APPEAREANCE.
        /// </summary>
        int decreaseItemLevel(bool test, int type)
        {
            CellItem child = null;
            int result = type;
 
            if (childItem != null) {
                if (!test) {
                    gameLevel.addMoved(this);
                }
                
                // A multi-level piece just loses a level, and the result selects the plain hit
                // animation.
                if (childItem.level > 1) {
                    if (!test) {
                        childItem.level--;
                    }
                    
                    result = EffectType.CRACK.INDEX;
                }
                else {
                    // The nested item is read only in the real pass. A test pass therefore always
                    // takes the branch without a nested item.
                    if (!test) {
                        child = childItem.childItem;
                    }
                    
                    // When a nested item exists, it becomes the cell's child once the outer item
                    // is reported complete. APPEAREANCE is chosen only if the level counted the
                    // item.
                    if (child != null) {
                        if (complete(childItem, test)) {
                            result = EffectType.APPEAREANCE.INDEX;
                        }
                        setNewItem(child);
                    }
                    else {
                        // An emitter spawns staticObject.amount new items of its target id and
                        // level at this cell before it completes. Each new item is placed here,
                        // handed to the field, and marked as not spawned.
                        if (!test && emitter) {
                            var targetData = new CellItemData();
                            targetData.id = childItem.staticObject.target.id;
                            targetData.level = childItem.staticObject.target.level;
                            
                            int amount = childItem.staticObject.amount;
                            
                            for(Int32 i = 0; i < amount; i++) {
                                var newItem = new CellItem(gameLevel, this, targetData);
                                Transition.place(newItem.icon, posX, posY);
                                gameLevel.addToField(newItem, false, true, 0.5f);
                                newItem.spawned = false;
                            }
                        }
                        
                        if (complete(childItem, test)) {
                            result = EffectType.APPEAREANCE.INDEX;
                        }
                        
                        if (!test) {
                            // A regenerating item returns to its starting level from its static
                            // data instead of being removed.
                            if (regenerate) {
                                childItem.level = childItem.staticObject.level;
                            }
                            else {
                                childItem = null;
                            }
                        }
                    }
                }
            }
 
            return result;
        }
 
        bool complete(GameItem item, bool test)
        {
            return gameLevel.addCompleteItem(item, test);
        }
 
        /// <summary>
        /// Only actors of the CRACK subtype take damage. Others return -1. A multi-level actor
        /// loses one level and reports CRACK, and a last-level actor is reported complete and
        /// removed.
        /// </summary>
        int decreaseActorLevel(bool test, int type)
        {
            int result = -1;
 
            if (actor != null && actor.staticObject.isSubtype(GameSubtype.CRACK.INDEX)) {
                result = type;
                if (actor.level > 1) {
                    if (!test) {
                        actor.level--;
                    }
                    result = EffectType.CRACK.INDEX;
                }
                else {
                    if (complete(actor, test)) {
                        result = EffectType.APPEAREANCE.INDEX;
                    }
                    if (!test) {
                        actor = null;
                    }
                }
            }
            return result;
        }
 
        /// <summary>
        /// Applies content staged by another cell. NULL sentinels become null, and each slot is
        /// reset after use so that it can be staged again. Instant mode uses setNewActor and
        /// setNewItem, while the other mode goes through the property setters for an animated
        /// transition.
        /// </summary>
        public void updateNext(bool instant, bool replace = false)
        {
            EffectType effect;

            if (nextActor != null) {
                var nextActor = this.nextActor == NULL_ACTOR ? null : this.nextActor;
                if (instant) {
                    setNewActor(nextActor);
                }
                else {
                    actor = nextActor;
                }
                this.nextActor = null;
            }
 
            if (nextItem != null) {
                var nextItem = this.nextItem == NULL_ITEM ? null : this.nextItem;
                if (instant) {
                    setNewItem(nextItem);
                }
                else {
                    childItem = nextItem;
                }
                this.nextItem = null;
 
                // With replace set, a staged explosive item plays its appear effect on arrival.
                if (replace && childItem != null) {
                    if (cell.explosive) {
                        effect = EffectType.APPEAR.init(cell.childItem.data);
                        Transition.appear(childItem.icon.instance, null, null, false, effect);
                    }
                }
            }
        }
 
        CellItem nextItem {
            get {
                return _nextItem;
            }
            set {
                // The empty-cell sentinel is stored directly, without taking ownership. Otherwise
                // a second, different pending item throws, and a real item gets this cell as its
                // parent.
                if (value == NULL_ITEM) {
                    _nextItem = value;
                    return;
                }
                if (_nextItem == value) {
                    return;
                }
                if (_nextItem != null && value != null) {
                    throw new Exception("Next item already exists.");
                }
                _nextItem = value;
                if (_nextItem != null) {
                    _nextItem.parentItem = this;
                }
            }
        }
 
        CellActor nextActor {
            get {
                return _nextActor;
            }
            set {
                if (value == NULL_ACTOR) {
                    _nextActor = value;
                    return;
                }
                if (_nextActor == value) {
                    return;
                }
                if (_nextActor != null && value != null) {
                    throw new Exception("Next actor already exists.");
                }
                _nextActor = value;
                if (_nextActor != null) {
                    _nextActor.parentItem = this;
                }
            }
        }
 
        /// <summary>
        /// Rebuilds the flags that depend only on the cell's own type. The id setter calls it.
        /// </summary>
        void updateBaseProperties()
        {
            _finisherReceiver   = staticObject.isSubtype(GameSubtype.FINISHER.INDEX);
            _transport          = staticObject.isSubtype(GameSubtype.TRANSPORT.INDEX);
            _background         = staticObject.isSubtype(GameSubtype.BACKGROUND.INDEX);
            _none               = staticObject.isSubtype(GameSubtype.NONE.INDEX);
        }
 
        /// <summary>
        /// Rebuilds the flags that depend on the child. The childItem getter is used, so a
        /// simulated test item counts here too. It finishes with the common flags.
        /// </summary>
        void updateChildProperties()
        {
            _randomAnimated     = childItem != null && !childItem.staticObject.isSubtype(GameSubtype.STATIC.INDEX);
            _finisher           = childItem != null && childItem.staticObject.isSubtype(GameSubtype.FINISHER_ITEM.INDEX);
            _transportItem      = childItem != null && childItem.staticObject.isSubtype(GameSubtype.TRANSPORT_ITEM.INDEX);
            _isFixed            = childItem != null && childItem.staticObject.isSubtype(GameSubtype.FIXED.INDEX);
            _regenerate         = childItem != null && childItem.staticObject.isSubtype(GameSubtype.REGENERATE.INDEX);
            _container          = childItem != null && childItem.staticObject.isSubtype(GameSubtype.CONTAINER.INDEX);
            _emitter            = childItem != null && childItem.staticObject.isSubtype(GameSubtype.EMITTER.INDEX);
            _collectable        = childItem != null && childItem.staticObject.isSubtype(GameSubtype.COLLECTABLE.INDEX);
            _destroyer          = childItem != null && childItem.staticObject.isSubtype(GameSubtype.DESTROYER.INDEX);
            _refreshable        = childItem != null && childItem.staticObject.isSubtype(GameSubtype.REFRESH.INDEX);
            _undestructable     = childItem != null && childItem.staticObject.isSubtype(GameSubtype.UNDESTRUCTED.INDEX);
            _cracked            = childItem != null && childItem.staticObject.isSubtype(GameSubtype.CRACKED.INDEX);
            _explosive          = childItem != null && childItem.staticObject.isSubtype(GameSubtype.EXPLOSIVE.INDEX);
            _untouchable        = childItem != null && childItem.staticObject.isSubtype(GameSubtype.UNTOUCHABLE.INDEX);
            _joinable           = childItem != null && childItem.isSubtype(GameSubtype.BASIC.INDEX);
            _transparent        = childItem != null && isSubtype(GameSubtype.TRANSPARENT.INDEX);
            
            updateCommonProperties();
        }
 
        void updateActorProperties()
        {
            _wall               = actor != null && actor.staticObject.isSubtype(GameSubtype.FIXEDDOWN.INDEX);
            _spawn              = actor != null && actor.staticObject.isSubtype(GameSubtype.SPAWN.INDEX);
            _teleport           = actor != null && actor.staticObject.isSubtype(GameSubtype.TELEPORT.INDEX);
            _teleportIn         = actor != null && actor.staticObject.isSubtype(GameSubtype.TELEPORTIN.INDEX);
            _conductor          = actor != null && actor.staticObject.isSubtype(GameSubtype.TELEPORT.INDEX);
            _collector          = actor != null && actor.staticObject.isSubtype(GameSubtype.COLLECTOR.INDEX);
            
            updateCommonProperties();
        }
 
        /// <summary>
        /// A cell can take part in expansion only when it holds a child, is not a wall, and is
        /// either not a container or is transparent.
        /// </summary>
        void updateCommonProperties()
        {
            _expantionReady     = childItem != null && !wall && (!container || transparent);
        }
 
        public bool finisherReceiver    {
            get {
                return _finisherReceiver;
            }
        }
 
        public bool transport           {
            get {
                return _transport;
            }
        }
 
        public bool background          {
            get {
                return _background;
            }
        }
 
        public bool randomAnimated      {
            get {
                return _randomAnimated;
            }
        }
 
        public bool finisher            {
            get {
                return _finisher;
            }
        }
 
        public bool transportItem       {
            get {
                return _transportItem;
            } 
        }
 
        public bool isFixed             {
            get {
                return _isFixed;
            }
        }
 
        public bool wall                {
            get {
                return _wall;
            }
        }
 
        public bool spawn               {
            get {
                return _spawn;
            }
        }
 
        public bool teleport            {
            get {
                return _teleport;
            }
        }
 
        public bool teleportIn          {
            get {
                return _teleportIn;
            }
        }
 
        public bool conductor           {
            get {
                return _conductor;
            }
        }
 
        public bool regenerate          {
            get {
                return _regenerate;
            }
        }
 
        public bool container           {
            get {
                return _container;
            }
        }
 
        public bool emitter             {
            get {
                return _emitter;
            }
        }
 
        public bool collectable         {
            get {
                return _collectable;
            }
        }
 
        public bool collector           {
            get {
                return _collector;
            }
        }
 
        /// <summary>
        /// Computed each time instead of cached. The child must be DESTROYABLE, and the static
        /// object of its untransparent child must have a valuable group.
        /// </summary>
        public bool destroeble          {
            get {
                return childItem != null && childItem.isSubtype(GameSubtype.DESTROYABLE.INDEX) 
                                         && untransparentChild.staticObject.hasValuebleGroup;
            } 
        }
 
        public bool destroyer           {
            get {
                return _destroyer;
            }
        }
 
        public bool refreshable         {
            get {
                return _refreshable;
            }
        }
 
        public bool undestructable      {
            get {
                return _undestructable;
            }
        }
 
        public bool cracked             {
            get {
                return _cracked;
            }
        }
 
        public bool explosive           {
            get {
                return _explosive;
            }
        }
 
        public bool none                {
            get {
                return _none;
            }
        }
 
        public bool untouchable         {
            get {
                return _untouchable;
            }
        }
 
        public bool joinable            {
            get {
                return _joinable;
            }
        }
 
        public bool expantionReady      {
            get {
                return _expantionReady;
            }
        }
 
        public bool transparent         {
            get {
                return _transparent;
            }
        }
 
        //--- other
 
        public CheckMatchResult checkAllMatches(bool right = true, bool bottom = true, bool top = true, bool left = true)
        {
            CheckMatchResult result = null;
 
            if (!handMovable(false)) {
                return null;
            }
            if (explosive) {
                result = new CheckMatchResult(this);
            }
            
            if (right && result == null && !borderRight) {
                result = testNextCell(gameLevel.getCell(posX + 1, posY));
            }
            if (bottom && result == null && !borderBottom) {
                result = testNextCell(gameLevel.getCell(posX, posY + 1));
            }
            if (top && result == null && !borderTop) {
                result = testNextCell(gameLevel.getCell(posX, posY - 1));
            }
            if (left && result == null && !borderLeft) {
                result = testNextCell(gameLevel.getCell(posX - 1, posY));
            }
 
            return result;
        }
 
        /// <summary>
        /// Simulates a swap with the given neighbour. A destroyer next to a destroyable item or
        /// another destroyer matches at once. Otherwise each cell temporarily shows the other's
        /// child, and a match check runs on both.
        /// </summary>
        CheckMatchResult testNextCell(Cell cell)
        {
            List<Cell> matchCells;
            CheckMatchResult result = null;
 
            if (cell == null || !cell.handMovable(false)) {
                return null;
            }
            if (destroyer) {
                if (cell.destroeble || cell.destroyer) {
                    matchCells = new List<Cell>() { this };
                    result = new CheckMatchResult(this, cell, matchCells);
                    return result;
                }
            }
            if (destroeble && cell.destroyer) {
                matchCells = new List<Cell>() { cell };
                result = new CheckMatchResult(cell, this, matchCells);
                return result;
            }
 
            // NULL_ITEM stands in for an empty cell, so the simulated child reads as empty instead
            // of falling back to the real child.
            var myChild = childItem ?? NULL_ITEM;
            var nextChild = cell.childItem ?? NULL_ITEM;
            
            testItem = nextChild;
            cell.testItem = myChild;
 
            // This cell's check, which now holds the neighbour's item, runs first. The argument
            // order of the result differs depending on which side matched.
            matchCells = checkMatch(true, true);
            if (matchCells == null) {
                matchCells = cell.checkMatch(true, true);
                
                if (matchCells != null) {
                    result = new CheckMatchResult(this, cell, matchCells);
                }
            }
            else {
                result = new CheckMatchResult(cell, this, matchCells);
            }
 
            // Both test items are cleared before returning, which restores the real children and
            // their cached flags.
            testItem = null;
            cell.testItem = null;
 
            return result;
        }
 
        /// <summary>
        /// Checks for a line of at least three matching items through this cell. With test set to
        /// true it returns the cells, and otherwise it explodes them. Collectable drops into a
        /// matching collector, and finishers on finisher receivers, are cracked instead of matched
        /// and return null.
        /// </summary>
        public List<Cell> checkMatch(bool test, bool force = false)
        {
            List<Cell> horMatchCells;
            List<Cell> verMatchCells;
 
            if (none) {
                return null;
            }
 
            if (collectable && collector && childItem.matchGroup(actor.data)) {
                if (!test) {
                    crack(EffectType.DISAPPEAR.INDEX, true);
                }
                return null;
            }
 
            if (finisher && finisherReceiver) {
                if (!test) {
                    crack(EffectType.DISAPPEAR.INDEX, true);
                }
                return null;
            }
 
            // A cell whose column can still fall is not matched unless force is set.
            if (!force && moving) {
                return null;
            }
 
            if (wall) {
                return null;
            }
 
            // Pending staged content is applied before matching, so the check sees the item that
            // is actually arriving.
            updateNext(true, true);
 
            if (!joinable) {
                return null;
            }
 
            List<Cell> matchCells = new List<Cell>();
            horMatchCells = checkDirection(true, force);
            if (horMatchCells != null) {
                matchCells.AddRange(horMatchCells);
            }
 
            verMatchCells = checkDirection(false, force);
            if (verMatchCells != null) {
                matchCells.AddRange(verMatchCells);
            }
 
            // Each direction list holds either null or at least two neighbours, so any non-empty
            // list means a line of three or more once this cell is added.
            if (matchCells.Count > 1) {
                matchCells.Add(this);
                if (test) {
                    return matchCells;
                }
                
                // Four or more cells in total (three neighbours plus this one) turn this cell into
                // the source of a bomb, as Level's swap counts for its bomb event.
                var createsBomb = matchCells.Count > 3;
                
                foreach(var resultCell in matchCells) {
                    resultCell.explode(EffectType.ANIMALIZE.INDEX, false, false, createsBomb ? this : null);
                    EffectType.MATCH_1.playSound();
                }
 
                // The bomb type index is clamped to the number of configured explosive items. For
                // example, 5 matched cells with 3 explosive entries use entry index 2.
                var count = matchCells.Count;
                if (count > StaticSingleton.instance.explosive.Count) {
                    count = StaticSingleton.instance.explosive.Count;
                }
                if (createsBomb) {
                    var targetData = new CellItemData(StaticSingleton.instance.explosive[count - 1]);
                    var lastItem = lastChild;
                    // At the deepest item of this cell's chain, a plain item is removed from its
                    // parent, while a container keeps its place. The new bomb then goes under the
                    // deepest remaining item, or directly into the next slot when no nested item
                    // is left.
                    if (lastItem != this && !lastItem.staticObject.isSubtype(GameSubtype.CONTAINER.INDEX)) {
                        lastItem.parentItem.childItem = null;
                    }
                    lastItem = lastChild;
                    if (lastItem != this) {
                        lastItem.childItem = new CellItem(gameLevel, this, targetData);
                        nextItem = lastItem;
                    }
                    else {
                        nextItem = new CellItem(gameLevel, this, targetData);
                    }
                    nextItem.appear(false, EffectType.APPEAR.init(nextItem.data));
                }
                
                return matchCells;
            }
 
            return null;
        }
 
        /// <summary>
        /// Walks from this cell in the positive direction, collecting matching cells until one
        /// fails. It then flips direction once and walks the negative side. The returned list
        /// excludes this cell and is null with fewer than two entries. For a row like A A [this] A
        /// B, the walk finds 1 cell to the right and 2 to the left, and returns 3.
        /// </summary>
        List<Cell> checkDirection(bool x, bool force)
        {
            List<Cell> data;
            Cell cell;
 
            Int32 offsetX = 0;
            Int32 offsetY = 0;
            Int32 moveX = x ? 1 : 0;
            Int32 moveY = x ? 0 : 1;
            cell = this;
            data = new List<Cell>();
            while (cell != null) {
                offsetX += moveX;
                offsetY += moveY;
 
                cell = getMatchCell(posX + offsetX, posY + offsetY, force);
                
                if (cell != null) {
                    data.Add(cell);
                }
                else if (moveX + moveY > 0) {
                    moveX *= -1;
                    moveY *= -1;
                    offsetX = 0;
                    offsetY = 0;
                    cell = this;
                }
            }
 
            if (data.Count < 2) {
                return null;
            }
            return data;
        }
 
        Cell getMatchCell(Int32 x, Int32 y, bool force)
        {
            var cell = gameLevel.getCell(x, y);
 
            // A neighbour counts only when both cells have children, the neighbour's child is
            // joinable, and it matches this child's group. A neighbour that is still falling is
            // left out unless force is set.
            if (cell != null && childItem != null && cell.childItem != null && cell.joinable && 
                cell.childItem.matchGroup(childItem.data)) {
                if (force || !cell.moving) {
                    return cell;
                }
            }
            return null;
        }
 
        /// <summary>
        /// Finds the item that would fall into this cell. A filled, unfixed cell gives its own
        /// child. An empty cell asks the cell above, recursively, and the search stops at a top
        /// border, a wall, a none cell or a fixed child, giving null.
        /// </summary>
        public CellItem fallItem {
            get {
                CellItem result = null;
 
                if (wall || none) {
                    return null;
                }
 
                if (childItem == null) {
                    if (borderTop) {
                        return null;
                    }
                    Cell upCell = gameLevel.getCell(posX, posY - 1);
                    if (upCell != null) {
                        result = upCell.fallItem;
                    }
                }
                else if (!isFixed) {
                    result = childItem;
                }
                
                return result;
            }
        }
 
        /// <summary>
        /// True when this cell could move its content into the cell below, or when any cell further
        /// down the column still can. Walls, fixed children and the bottom edge stop the check.
        /// </summary>
        public bool moving {
            get {
                if (wall) {
                    return false;
                }
                
                if (isFixed) {
                    return false;
                }
 
                Cell bottomCell = gameLevel.getCell(posX, posY + 1);
                if (bottomCell == null) {
                    return false;
                }
 
                if (translateTo(bottomCell, true)) {
                    return true;
                }
 
                return bottomCell.moving;
            }
        }
 
        /// <summary>
        /// For an empty teleport cell, pulls the item from the cell just above targetPos into this
        /// cell. It fails if either cell is activated, the target is missing or fixed, or the
        /// source is fixed or cannot enter the given cell. The final result reports whether this
        /// cell now holds an item.
        /// </summary>
        public bool teleportTo(Cell cell, bool test = false)
        {
            if (activated || cell == null || cell.activated) {
                return false;
            }
 
            if (teleport && childItem == null) {
                Cell teleportCell;
 
                int toX = Convert.ToInt32(targetPos.x);
                int toY = Convert.ToInt32(targetPos.y);
 
                teleportCell = gameLevel.getCell(toX, toY);
                if (teleportCell == null || teleportCell.isFixed) {
                    return false;
                }
 
                teleportCell = gameLevel.getCell(toX, toY - 1);
                if (!readyToTeleport(teleportCell, cell)) {
                    teleportCell = null;
                }
                if (teleportCell != null) {
                    // A test call returns before any icon moves or any item is taken.
                    if (test) {
                        return true;
                    }
                    teleportCell.renderer.moveTo(toX, toY);
                    setNewItem(teleportCell.childItem);
                }
            }
            else {
                return false;
            }
 
            return childItem != null;
        }
 
        bool readyToTeleport(Cell fromCell, Cell toCell)
        {
            if (fromCell == null || toCell == null) {
                return false;
            }
            
            if (fromCell.isFixed) {
                return false;
            }
            
            return toCell.checkFree(fromCell);
        }
 
        /// <summary>
        /// Moves this cell's child into the given cell, after spawning one first if this is a
        /// spawner. With test set to true it only reports whether the move would succeed. Activated
        /// cells, a missing target and a target that refuses the item all fail.
        /// </summary>
        public bool translateTo(Cell cell, bool test = false, bool force = false)
        {
            if (activated || cell == null || cell.activated) {
                return false;
            }
 
            if (!cell.checkFree(this, force)) {
                return false;
            }
            if (spawn) {
                // Spawners fill only downward unless forced.
                if (!force && actor.staticObject.direction != Direction.DOWN) {
                    return false;
                }
                // A spawner only fills on every second call. The first call flips the flag and
                // goes on to spawn, and the next call just reports true without spawning; a test
                // call reads the flip without making it.
                var waitNextSpawn = !_waitNextSpawn;
                if (!test) {
                    _waitNextSpawn = waitNextSpawn;
                }
                if (!waitNextSpawn) {
                    return true;
                }
                if (!test) {
                    // A spawn that the level refuses makes the whole move fail.
                    CellItem spawnItem = gameLevel.spawnItem(this, actor.data);
                    if (spawnItem == null) {
                        return false;
                    }
                    spawnItem.spawned = true;
                    setNewItem(spawnItem);
                }
            }
            else if (isFixed) {
                return false;
            }
 
            if (childItem == null) {
                return false;
            }
            
            if (!test) {
                // Any item still in the target is reported to the level as complete before it is
                // overwritten.
                if (cell.childItem != null) {
                    gameLevel.addCompleteItem(cell.childItem);
                }
                childItem.fallIcon();
                cell.childItem = childItem;
            }
 
            return true;
        }
 
        /// <summary>
        /// Decides whether this cell accepts an item coming from fromCell. Force succeeds whenever
        /// this cell is movable by hand. A collectable dropping straight down its column into a
        /// matching collector is always accepted. A full, none or wall cell refuses.
        /// </summary>
        public bool checkFree(Cell fromCell, bool force = false)
        {
            if (fromCell == null) {
                return false;
            }
 
            if (force && handMovable(false, false)) {
                return true;
            }
 
            if (fromCell.collectable && collector && fromCell.childItem.matchGroup(actor.data) && fromCell.posX == posX) {
                return true;
            }
 
            if (full || !isContainer) {
                return false;
            }
 
            // A move is blocked only when both facing borders are set. For a source on the left,
            // its right border and this cell's left border must both be present, and one of them
            // alone does not block.
            if (fromCell.posX == this.posX - 1 && fromCell.borderRight && this.borderLeft) {
                return false;
            }
            if (fromCell.posX == this.posX + 1 && fromCell.borderLeft && this.borderRight) {
                return false;
            }
            if (fromCell.posY == this.posY - 1 && fromCell.borderBottom && this.borderTop) {
                return false;
            }
            if (fromCell.posY == this.posY + 1 && fromCell.borderTop && this.borderBottom) {
                return false;
            }
 
            return true;
        }
 
        public bool isContainer {
            get {
                return !none && !wall;
            }
        }
 
        public bool full {
            get {
                return childItem != null;
            }
        }
 
        /// <summary>
        /// Sets the child with an instant renderer transition, and skips the update when the item
        /// is unchanged. The childItem setter does the same with an animated transition.
        /// </summary>
        public void setNewItem(CellItem item)
        {
            if (childItem != item) {
                updateChildItem(item);
            }
            transitionItem(true);
        }
 
        //--- overrided properties
 
        public override CellItem childItem {
            // A simulated test item takes priority over the real child. NULL_ITEM makes the cell
            // report itself as empty.
            get {
                if (_testItem == NULL_ITEM) {
                    return null;
                }
 
                if (_testItem != null) {
                    return _testItem;
                }
 
                return base.childItem;
            }
            set {
                if (childItem == value) {
                    return;
                }
 
                updateChildItem(value);
                transitionItem(false);
            }
        }
 
        void transitionItem(bool instant)
        {
            if (renderer != null) {
                renderer.transitionItem(instant);
            }
        }
 
        void transitionActor(bool instant)
        {
            if (renderer != null) {
                renderer.transitionActor(instant);                
            }
        }
 
        /// <summary>
        /// Stores the child, rebuilds the child-dependent flags, and refreshes the renderer once it
        /// exists.
        /// </summary>
        void updateChildItem(CellItem value)
        {
            base.childItem = value;
            updateChildProperties();
            if (_renderer != null) {
                renderer.updateCell();
            }
        }
 
        public override Cell cell {
            get {
                return this;
            }
        }
 
        public override CellItem parentItem {
            set {
                throw new Exception("Cell does no support parent.");
            }
        }
 
        public CellActor actor {
            get {
                return _actor;
            }
            set {
                updateActor(value);
                transitionActor(false);
            }
        }
 
        public void setNewActor(CellActor value)
        {
            updateActor(value);
            transitionActor(true);
        }
 
        /// <summary>
        /// If the actor is still held by another cell, it is detached there first, so that one
        /// actor is never held by two cells. Then it is attached here and the actor flags are
        /// rebuilt.
        /// </summary>
        void updateActor(CellActor value)
        {
            if (value != null && value.cell != null && value.cell != this && value.cell.actor == value) {
                value.cell.actor = null;
            }
            _actor = value;
            if (_actor != null) {
                _actor.cell = this;
            }
            updateActorProperties();
            renderer.updateCell();
        }
 
        public void bounce()
        {
            if (childItem != null) {
                childItem.bounce();
            }
        }

        public override void moveAside(Cell cell, bool wind)
        {
            if (childItem != null) {
                childItem.moveAside(cell, wind);
            }
        }
 
        /// <summary>
        /// Plays the join animation of this cell's child on a temporary copy of its icon, in the
        /// given direction when main is set and as a removal otherwise. The copy is disposed, and
        /// the caller's callback invoked, when the animation ends. The child's level is lowered at
        /// once, not at the end of the animation.
        /// </summary>
        public void join(bool main, bool horizontal, UnityEvent completeListenber = null, UnityEvent startListener = null)
        {
            DisplayObject sunIcon = null;
            UnityEvent listener;
            UnityAction action = () =>
            {
                sunIcon.dispose();
                
                if (completeListenber != null) {
                    completeListenber.Invoke();
                }
            };
            
            listener = new UnityEvent();
            listener.AddListener(action);
            sunIcon = cell.childItem.getRenderer(cell.renderer);
            Transition.place(sunIcon, cell.posX, cell.posY);
            if (main) {
                var effectType = horizontal ? EffectType.JOIN_HORIZONTAL : EffectType.JOIN_VERTICAL;
                effectType = effectType.init(cell.childItem.data);
                Transition.join(sunIcon, effectType, listener, startListener, true);
            }
            else {
                Transition.remove(sunIcon, null, listener, startListener);
            }
 
            decreaseItemLevel(false, -1);
        }
 
        /// <summary>
        /// Setting a test item also rebuilds the child flags, so matching sees the simulated item's
        /// subtypes. Setting null restores the real child.
        /// </summary>
        public CellItem testItem {
            set {
                _testItem = value;
                updateChildProperties();
            }
        }
 
        public Int32 name {
            get {
                return _name;
            }
        }
 
        public bool mask {
            set {
                renderer.mask = value;
            }
        }
 
        public void setBack(bool value, bool main)
        {
            renderer.setBack(value, main);
        }
 
        public DisplayCell renderer {
            get {
                return _renderer;
            }
        }
        public bool borderBottom {
            get {
                return _borderBottom;
            }
        }
        public bool borderLeft {
            get {
                return _borderLeft;
            }
        }
        public bool borderRight {
            get {
                return _borderRight;
            }
        }
        public bool borderTop {
            get {
                return _borderTop;
            }
        }
 
        //--- static
        public static Int32 getName(Int32 posX, Int32 posY)
        {
            // Packs the coordinates into one number, for example (3, 7) gives 307. Keys stay
            // distinct only while posY is below 100.
            return posX * 100 + posY;
        }
 
        /// <summary>
        /// Builds a new CellData from the base data plus target position, actor data, coordinates
        /// and collectable readiness, which are the same fields the constructor reads back.
        /// </summary>
        public CellData data {
            get {
                var item = new CellData(base.data);
                item.targetPos = new Point(targetPos.x, targetPos.y);
                if (actor != null) {
                    item.actor = actor.data;
                }
                item.x = posX;
                item.y = posY;
                item.colReady = _collectablesReady;
                return item;
            }
        }
 
        /// <summary>
        /// Resets the staged and test slots and disposes the renderer and the actor. The
        /// constructor calls it too, to start from an empty state.
        /// </summary>
        void clear()
        {
            _testItem = null;
            _nextItem = null;
            _nextActor = null;
            
            if (_renderer != null) {
                _renderer.dispose();
                _renderer = null;
            }
            
            if (_actor != null) {
                _actor.dispose();
                _actor = null;
            }
        }
        
        public override void dispose()
        {
            clear();
            base.dispose();
        }
    }
}
