/*
 * Renders one cell of a match-three board and turns pointer input on it into game actions.
 * Assigning a Cell through the cell setter re-parents the model's icons into layered child
 * containers, rebuilds the border sprites and snaps every layer to the cell's grid coordinates.
 * Pointer down, move and up listeners on the target container act as a small state machine: a drag
 * longer than one unit becomes a swap with an orthogonal neighbour, while click and double click
 * go to the level. The animate, explode and move methods give renderers to Transition along with
 * UnityEvents that detach them when the effect ends, and dispose clears overlays, wobble state and
 * click listeners.
 */
using DG.Tweening;
using Facebook.Unity;
using Math3Bridge.DataManagers;
using Math3Bridge.Utilities;
using System;
using Assets.Match3.Scripts;
using Assets.Match3.Scripts.Constants;
using Assets.Match3.Scripts.Managers;
using Assets.Match3.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Spine.Unity;

public class DisplayCell : DisplayObject {
    /// <summary>
    /// Effect codes that animate switches on. Callers pass one of these as its type argument.
    /// </summary>
    private const int EFFECT_CRACK = 0;
    private const int EFFECT_EXPLODE = 1;
    private const int EFFECT_CRACK_LINE = 2;
    private const int EFFECT_CREATE_BOMB = 3;
    private const int EFFECT_BOMB_EXPLOSION = 4;
    private const int EFFECT_DESTROYER_EXPLOSION = 5;
    private const int EFFECT_PRIMARY_COLLECTION = 6;
    private const int EFFECT_REMOVE = 7;
    private const int EFFECT_DESTROY_ALL = 8;

    /// <summary>
    /// The model shown by this view. It is null until the cell setter runs and again after dispose.
    /// </summary>
    private Cell _cell;

    /// <summary>
    /// The icons currently parented under the matching containers. updateCell compares them with
    /// the model's icons to decide which children to swap.
    /// </summary>
    private DisplayItem _cellIcon;
    private DisplayItem _actorIcon;
    private DisplayItem _itemIcon;
    private DisplayItem _collectableIcon;

    /// <summary>
    /// These containers are created in Awake. Only the target container is mouse enabled, and
    /// transitionCell moves it together with the addons container.
    /// </summary>
    private DisplayItem _targetContainer;
    private DisplayItem _addonsContainer;
    private DisplayItem _iconContainer;
    private DisplayItem _actorContainer;
    private DisplayItem _collectableContainer;
    private DisplayItem _itemContainer;

    /// <summary>
    /// Destroyed and recreated on every updateBorders call.
    /// </summary>
    private DisplayObject _bordersContainer;

    /// <summary>
    /// _position holds grid coordinates copied by changePosition. _worldPosition is the target
    /// container's world position, recorded when transitionCell moves it. _clickPoint is the screen
    /// position at pointer down.
    /// </summary>
    private Point _position;
    private Point _worldPosition;
    private Point _clickPoint;

    /// <summary>
    /// _offsetTense is the current wobble displacement in setOffset and is null at rest.
    /// _offsetAscent is false only while the item is tweening back to the origin.
    /// </summary>
    private Point _offsetTense;
    private bool _offsetAscent = true;

    private GameObject _mask;
    private GameObject _back;

    public DisplayCell() {
        // The grid position starts at -1,-1 until changePosition copies the cell's coordinates.
        _position = new Point(-1f, -1f);
        _worldPosition = new Point(0f, 0f);
    }

    public override void Awake()
    {
        base.Awake();

        name = "DisplayCell";

        // Target container.
        _targetContainer = Catalogue.stage.createDisplayObject<DisplayItem>(this);
        _targetContainer.name = "targetContainer";

        // This is the only container that takes pointer events, so all input handlers below are
        // attached to it.
        _targetContainer.mouseEnabled = true;

        // Addons container.
        _addonsContainer = Catalogue.stage.createDisplayObject<DisplayItem>(this);
        _addonsContainer.name = "addonsContainer";

        // Icon container.
        _iconContainer = Catalogue.stage.createDisplayObject<DisplayItem>(this);
        _iconContainer.name = "iconContainer";

        // Actor container.
        _actorContainer = Catalogue.stage.createDisplayObject<DisplayItem>(this);
        _actorContainer.name = "actorContainer";

        // Item container.
        _itemContainer = Catalogue.stage.createDisplayObject<DisplayItem>(this);
        _itemContainer.name = "itemContainer";

        // Collectable container.
        _collectableContainer = Catalogue.stage.createDisplayObject<DisplayItem>(this);
        _collectableContainer.name = "collectableContainer";

        // Click and double-click listeners stay attached until dispose. Down, move and up
        // listeners are swapped by the handlers below.
        _targetContainer.addEventListener(POINT_DOUBLE_CLICK, doubleClickHandler);
        _targetContainer.addEventListener(POINT_CLICK, clickHandler);

        // Starts in the idle state, listening only for pointer down.
        updateMouseHandlers();
    }

    /// <summary>
    /// Records the press point and switches to tracking move and up. The down listener is removed
    /// so a second press cannot overwrite the start point mid-drag.
    /// </summary>
    private void mouseDownHandler(string type, DisplayObject target, PointerEventData data) {
        _clickPoint = new Point(data.position.x, data.position.y);

        _targetContainer.removeEventListener(POINT_DOWN, mouseDownHandler);
        _targetContainer.addEventListener(POINT_MOVE, mouseMoveHandler);
        _targetContainer.addEventListener(POINT_UP, mouseUpHandler);
    }

    /// <summary>
    /// Returns input to the idle state. It is called from Awake, on pointer up and as soon as a
    /// drag resolves into a swap.
    /// </summary>
    private void updateMouseHandlers() {
        _targetContainer.addEventListener(POINT_DOWN, mouseDownHandler);
        _targetContainer.removeEventListener(POINT_MOVE, mouseMoveHandler);
        _targetContainer.removeEventListener(POINT_UP, mouseUpHandler);
    }

    /// <summary>
    /// True creates the mask once under the addons container and reuses it on later calls. False
    /// destroys it.
    /// </summary>
    public bool mask {
        set {
            if (value) {
                if (_mask == null) {
                    _mask = Instantiate(Catalogue.resourceHelper.cellMask, _addonsContainer.transform, false);
                    _mask.name = "CellMask";
                }
                else {
                    // An existing mask is only re-parented, so setting true repeatedly never
                    // stacks copies.
                    _mask.transform.SetParent(_addonsContainer.transform, false);
                }
            }
            else {
                if (_mask != null) {
                    Destroy(_mask);
                    _mask = null;
                }
            }
        }
    }

    /// <summary>
    /// main selects cellBack1 or cellBack2 only when the back is first created. Later calls with a
    /// different main keep the existing instance.
    /// </summary>
    public void setBack(bool value, bool main) {
        if (value) {
            if (_back == null) {
                GameObject cellBackPre = main ? Catalogue.resourceHelper.cellBack1 : Catalogue.resourceHelper.cellBack2;
                _back = Instantiate(cellBackPre, _addonsContainer.transform, false);
                _back.name = "CellBack";
            }
            else {
                _back.transform.SetParent(_addonsContainer.transform, false);
            }
        }
        else {
            if (_back != null) {
                Destroy(_back);
                _back = null;
            }
        }
    }

    /// <summary>
    /// Once the pointer is more than one unit from the press point, the drag becomes a one-step
    /// grid direction. For example, a press at (100,100) and a move to (130,110) give direction
    /// (30,-10), because y is flipped from screen-up to grid-down. Then maxDistance is 30, y is
    /// zeroed and x is normalised to 1, so the swap target is (posX+1, posY).
    /// </summary>
    private void mouseMoveHandler(string type, DisplayObject target, PointerEventData data) {
        Point mousePoint = new Point(data.position.x, data.position.y);
        if (_clickPoint.distance(mousePoint) > 1) {
            // Resets to idle before swapping so the rest of the same drag cannot trigger a second
            // swap.
            updateMouseHandlers();

            Point direction = new Point(mousePoint.x - _clickPoint.x, _clickPoint.y - mousePoint.y);

            // The smaller axis is zeroed. On a tie both components survive normalisation as ±1,
            // and the check below keeps the horizontal one: a drag of (20,20) becomes (1,0).
            float maxDistance = Math.Max(Math.Abs(direction.x), Math.Abs(direction.y));
            direction.x = Math.Abs(direction.x) < maxDistance ? 0f : direction.x;
            direction.y = Math.Abs(direction.y) < maxDistance ? 0f : direction.y;

            direction.x = direction.x / maxDistance;
            direction.y = direction.y / maxDistance;

            if (Math.Abs(direction.x) >= 1f) {
                direction.y = 0f;
            }
            else {
                direction.x = 0f;
            }

            // The neighbour is looked up by the cell's coordinates plus the unit direction.
            Cell cell = _cell.gameLevel.getCell(
                Convert.ToInt32(_cell.posX + direction.x),
                Convert.ToInt32(_cell.posY + direction.y)
                );

            _cell.gameLevel.swap(_cell, cell);
        }
    }

    /// <summary>
    /// Pushes the item container away from an affector point in a 0.2 s out-and-back tween whose
    /// strength falls off with distance. The affect radius is 2.2 × power, and cells at distance
    /// zero or beyond the radius are untouched. Example: power 2 at distance 1 gives limit 4.4 and
    /// fall ≈0.773. Power becomes (2−1)×0.5+1 = 1.5, then 1.5×0.773×0.5 ≈ 0.58, so the offset is
    /// 0.58 units along the affector-to-cell vector.
    /// </summary>
    public void setOffset(Point affector, float power) {
        float powerLimit = power * 2.2f;
        // The affector is subtracted from this cell's grid position, so the offset vector points
        // away from the affector.
        affector = _cell.gridPosition.substract(affector);

        float initPower = affector.length;

        if (powerLimit <= initPower || initPower == 0) {
            return;
        }

        Transform trans = _itemContainer.transform;

        float fall = 1f - initPower / powerLimit;
        power = (power - 1f) * 0.5f + 1f;
        power *= fall * 0.5f;

        float coef = power / initPower;
        Point forceOffset = affector.multiply(coef);

        // While returning, the new force is added to the previous target. While still heading out,
        // the distance not yet travelled (old target minus current local position) is subtracted
        // from the new force.
        if (_offsetTense != null) if (_offsetAscent == false) {
                _offsetTense = _offsetTense + forceOffset;
            }
            else {
                _offsetTense = forceOffset - (_offsetTense - new Point(trans.localPosition.x, trans.localPosition.y));
            }
        else {
            _offsetTense = forceOffset;
        }

        float tenseLength = _offsetTense.length;
        // Offsets longer than 2 are rescaled to length 1.5. A length of 4 gets factor 0.375.
        if (tenseLength > 2) {
            tenseLength = 1.5f / tenseLength;
            _offsetTense = _offsetTense * tenseLength;
        }

        _offsetAscent = true;

        // Fires when the return tween finishes, putting the wobble back at rest so the next push
        // starts fresh.
        TweenCallback descendTweenComplete = () => {
            _offsetAscent = true;
            _offsetTense = null;
        };

        // After the outward tween, the item is marked as returning and tweened back to the origin,
        // keeping its z.
        TweenCallback tweenComplete = () => {
            _offsetAscent = false;
            trans.DOLocalMove(new Vector3(0, 0, trans.localPosition.z), 0.2f).OnComplete(
                descendTweenComplete
            );
        };

        // Kills any running tween on the container so the new push replaces it. Y is negated
        // because display y runs opposite to grid y, as transitionCell's comparisons show.
        _itemContainer.transform.DOKill();
        trans.DOLocalMove(new Vector3(_offsetTense.x, -_offsetTense.y, trans.localPosition.z), 0.2f).OnComplete(
            tweenComplete
        );
    }

    /// <summary>
    /// Sets only the world z of the target container. X and y are left as they are.
    /// </summary>
    public float expandTarget {
        set {
            Vector3 pos = _targetContainer.transform.position;
            pos.z = value;
            _targetContainer.transform.position = pos;
        }
    }

    /// <summary>
    /// A release without enough movement just restores the idle listeners. Taps are handled by
    /// clickHandler.
    /// </summary>
    private void mouseUpHandler(string type, DisplayObject target, PointerEventData data) {
        updateMouseHandlers();
    }

    /// <summary>
    /// Null throws, and assigning the current cell returns early with no rebuild. Otherwise icons
    /// are reconciled, borders rebuilt and positions snapped, in that order.
    /// </summary>
    public Cell cell {
        set {
            if (value == null) throw new Exception("Incalid cell.");
            if (_cell == value) return;

            _cell = value;

            updateCell();
            updateBorders();

            changePosition();
        }
        get {
            return _cell;
        }
    }

    /// <summary>
    /// Gets a renderer for the child item under the item container, renames it and plays the effect
    /// on it. It does nothing if the cell has no child item. sourcePos matters only to the line and
    /// bomb-creation effects.
    /// </summary>
    public void animateChild(int type, bool queue = false, UnityEvent startListener = null, UnityEvent completeListener = null, Point sourcePos = null) {
        if (cell.childItem != null) {
            DisplayObject tmpItemIcon = cell.childItem.getRenderer(_itemContainer);
            tmpItemIcon.name = "OLD ItemIcon";
            animate(tmpItemIcon, _itemContainer, cell.childItem.data, type, queue, startListener, completeListener, sourcePos);
        }
    }

    public void animateActor(int type, bool queue = false, UnityEvent startListener = null, UnityEvent completeListener = null) {
        if (cell.actor != null) {
            DisplayObject tmpItemIcon = cell.actor.getRenderer(_actorContainer);
            tmpItemIcon.name = "OLD ItemIcon";
            animate(tmpItemIcon, _actorContainer, cell.actor.data, type, queue, startListener, completeListener, null);
        }
    }

    public void animateCollectable(int type, bool queue = false, UnityEvent startListener = null, UnityEvent completeListener = null) {
        if (cell.collectableItem != null) {
            DisplayObject tmpItemIcon = cell.collectableItem.getRenderer(_collectableContainer);
            tmpItemIcon.name = "OLD CollectableIcon";
            animate(tmpItemIcon, _collectableContainer, cell.collectableItem.data, type, queue, startListener, completeListener, null);
        }
    }

    /// <summary>
    /// Adds the object to the container, places it at the cell's grid coordinates, then runs the
    /// chosen Transition. The start handler reactivates the object and calls startListener. The
    /// complete handler removes it and calls completeListener. Both return early once this view is
    /// disposed.
    /// </summary>
    public void animate(DisplayObject displayObject, DisplayObject container, GameItemData data, int type, bool queue = false, UnityEvent startListener = null, UnityEvent completeListener = null, Point sourcePos = null) {
        container.addChild(displayObject);
        float? sourcePosX = null;
        float? sourcePosY = null;
        Transition.place(displayObject, 1f * cell.posX, 1f * cell.posY);

        UnityEngine.Events.UnityAction removeHandlerFunc = delegate ()
         {
            if (disposed) return;
            if (displayObject != null) container.removeChild(displayObject);
            if (completeListener != null) {
                completeListener.Invoke();
             }
         };
        UnityEngine.Events.UnityAction addHandlerFunc = delegate ()
         {
            if (disposed) return;
            displayObject.gameObject.SetActive(true);
            if (startListener != null) startListener.Invoke();
        };

        UnityEvent completeHandler = new UnityEvent();
        completeHandler.AddListener(removeHandlerFunc);

        UnityEvent startHandler = new UnityEvent();
        startHandler.AddListener(addHandlerFunc);




        // A null sourcePos passes null coordinates on to collectLine and createBomb.
        if (sourcePos != null) {
            sourcePosX = sourcePos.x;
            sourcePosY = sourcePos.y;
        }

        // Both CRACK and PRIMARY_COLLECTION run crack, and CRACK_LINE and CREATE_BOMB also build
        // CRACK effect data. Only the destroyer and destroy-all effects receive queue. Unknown
        // codes just log.
        switch (type) {
            case EFFECT_CRACK:
                Transition.crack(displayObject, EffectType.CRACK.init(data), completeHandler, startHandler);
                break;
            case EFFECT_EXPLODE:
                Transition.explode(displayObject, EffectType.EXPLODE.init(data), completeHandler, startHandler);
                break;
            case EFFECT_BOMB_EXPLOSION:
                Transition.explodeByBomb(displayObject, EffectType.BOMB_EXPLOSION.init(data), completeHandler, startHandler);
                break;
            case EFFECT_CRACK_LINE:
                Transition.collectLine(displayObject, EffectType.CRACK.init(data), sourcePosX, sourcePosY, completeHandler, startHandler);
                break;
            case EFFECT_DESTROYER_EXPLOSION:
                Transition.explodeByDestroyer(displayObject, EffectType.DESTROYER_EXPLOSION.init(data), completeHandler, startHandler, queue);
                break;
            case EFFECT_DESTROY_ALL:
                Transition.destroyAll(displayObject, EffectType.DESTROY_ALL.init(data), completeHandler, startHandler, queue);
                break;
            case EFFECT_PRIMARY_COLLECTION:
                Transition.crack(displayObject, EffectType.CRACK.init(data), completeHandler, startHandler);
                break;
            case EFFECT_REMOVE:
                Transition.remove(displayObject, EffectType.REMOVE.init(data), completeHandler, startHandler);
                break;
            case EFFECT_CREATE_BOMB:
                Transition.createBomb(displayObject, EffectType.CRACK.init(data), sourcePosX, sourcePosY, completeHandler, startHandler);
                break;
            default:
                Debug.Log("Uncnown animation type");
                break;
        }
    }

    /// <summary>
    /// Plays a removal effect on a renderer of the child item and removes it from the item
    /// container when done. The effect depends on type and queue, and unlike animate the start
    /// handler does not reactivate the object.
    /// </summary>
    public void explode(EffectType type, bool queue = false, bool success = false, UnityEvent completeListener = null, UnityEvent startListener = null, Point position = null) {
        if (cell.childItem != null) {
            DisplayObject oldItemIcon = cell.childItem.getRenderer(_itemContainer);
            oldItemIcon.name = "OLD ItemIcon";
            Transition.place(oldItemIcon, 1f * cell.posX, 1f * cell.posY);

            UnityEngine.Events.UnityAction removeHandlerFunc = delegate ()
            {
                if (disposed) return;
                if (oldItemIcon != null) _itemContainer.removeChild(oldItemIcon);
                if (completeListener != null) completeListener.Invoke();
            };
            UnityEngine.Events.UnityAction addHandlerFunc = delegate ()
            {
                if (disposed) return;
                if (startListener != null) startListener.Invoke();
            };

            UnityEvent completeHandler = new UnityEvent();
            completeHandler.AddListener(removeHandlerFunc);

            UnityEvent startHandler = new UnityEvent();
            startHandler.AddListener(addHandlerFunc);

            // MIX is matched by effect name and tweened toward position. Otherwise queue chooses
            // detonate over a plain remove.
            if (type.name == EffectType.MIX.name) Transition.mix(oldItemIcon, null, position, completeHandler, startHandler); else
            if (queue) Transition.detonate(oldItemIcon, completeHandler, startHandler);
            else Transition.remove(oldItemIcon, null, completeHandler, startHandler);
        }
    }

    /// <summary>
    /// Places a renderer in the actor container at this cell, tweens it to grid (x,y) and removes
    /// it on completion. It does nothing when the cell has no child item.
    /// </summary>
    public void moveActorTo(int x, int y) {
        if (cell.childItem != null) {
            DisplayObject oldActorIcon = cell.childItem.getRenderer(_actorContainer);
            Transition.place(oldActorIcon, 1f * cell.posX, 1f * cell.posY);
            UnityEngine.Events.UnityAction removeHandlerFunc = delegate ()
            {
                _actorContainer.removeChild(oldActorIcon);
            };

            UnityEvent completeHandler = new UnityEvent();
            completeHandler.AddListener(removeHandlerFunc);

            Transition.move(oldActorIcon, 1f * x, 1f * y, completeHandler);
        }
    }

    /// <summary>
    /// Same as moveActorTo but in the item container: the renderer slides to grid (x,y) and is
    /// removed when the tween ends.
    /// </summary>
    public void moveTo(int x, int y) {
        if (cell.childItem != null) {
            DisplayObject oldItemIcon = cell.childItem.getRenderer(_itemContainer);
            Transition.place(oldItemIcon, 1f * cell.posX, 1f * cell.posY);
            UnityEngine.Events.UnityAction removeHandlerFunc = delegate ()
            {
                _itemContainer.removeChild(oldItemIcon);
            };

            UnityEvent completeHandler = new UnityEvent();
            completeHandler.AddListener(removeHandlerFunc);

            Transition.move(oldItemIcon, 1f * x, 1f * y, completeHandler);
        }
    }

    /// <summary>
    /// Tweens the child item's live icon, not a renderer, to (x,y) at the given speed. When done,
    /// the icon's moveToField(false) is called.
    /// </summary>
    public void moveToField(double x, double y, float speed = 1f) {
        DisplayItem icon = cell.childItem != null ? cell.childItem.icon : null;
        UnityEvent completeHandler;
        UnityEngine.Events.UnityAction removeHandlerFunc = delegate ()
        {
            if (icon != null && icon.gameObject != null) icon.moveToField(false);
            // Restarts Transition processing if it has stopped, so queued transitions continue
            // after this move.
            if (!Transition.running) Transition.execute();
        };
        completeHandler = new UnityEvent();
        completeHandler.AddListener(removeHandlerFunc);
        
        if (cell.childItem != null) {
            Transition.moveToField(icon, x, y, EffectType.MOVE_TO_FIELD.init(cell.childItem.data), completeHandler, null, speed);
        }
    }

    /// <summary>
    /// Flies a hidden copy of the child item's icon from this cell to the world position of the
    /// level's lightning cell icon. On completion the copy is destroyed and the level's lightning
    /// animation runs.
    /// </summary>
    public void moveToSun() {
        DisplayObject iconCopy = null;
        Level gameLevel = null;

        UnityEvent completeHandler = new UnityEvent();
        UnityEngine.Events.UnityAction removeHandlerFunc = delegate ()
        {
            if (iconCopy != null && iconCopy.gameObject != null) Destroy(iconCopy.gameObject);
            gameLevel.animateLightning();
        };

        // Handlers
        completeHandler.AddListener(removeHandlerFunc);

        if (cell.childItem != null) 
        {
            iconCopy = cell.childItem.getIconCopy();
            iconCopy.gameObject.SetActive(false);
            Transition.place(iconCopy, cell.posX*1f, cell.posY*1f);

            gameLevel = this.cell.gameLevel;
            Vector3 dest = gameLevel.lightningCell.icon.transform.position;
            Transition.moveToSun(iconCopy, dest.x, dest.y, completeHandler, null, EffectType.MOVE_TO_SUN.init(cell.childItem.data));
        }
    }

    /// <summary>
    /// Reconciles four icon slots with the model. For each slot whose icon differs, the old icon is
    /// removed only if it is still parented under this view's container, and the model's icon is
    /// added.
    /// </summary>
    public void updateCell() {
        if (_cellIcon != cell.icon) {
            // The parent check keeps this view from removing an icon that another cell's container
            // has already adopted.
            if (_cellIcon != null && _cellIcon.parent.Equals(_iconContainer.gameObject)) _iconContainer.removeChild(_cellIcon);
            _cellIcon = cell.icon;
            if (_cellIcon != null) _iconContainer.addChild(_cellIcon);
        }

        // This branch also runs when the model has no collectable, which clears the slot. The
        // container is offset by half the object's size minus 0.5: a 1×1 object gets (0,0) and a
        // 2×2 gets (0.5,0.5).
        if (cell.nativeCollectableItem == null || _collectableIcon != cell.nativeCollectableItem.icon) {
            if (_collectableIcon != null && _collectableIcon.parent == _collectableContainer.gameObject)
                _collectableContainer.removeChild(_collectableIcon);

            if (cell.nativeCollectableItem != null ) {
                var size = cell.collectableItem.staticObject.size;
                var coordinates = new Point(size.x / 2 - 0.5f, size.y / 2 - 0.5f);

                _collectableIcon = cell.nativeCollectableItem.icon;
                _collectableContainer.addChild(_collectableIcon);
                Transition.place(_collectableContainer, coordinates.x * 1f, coordinates.y * 1f);
            }
            else
                _collectableIcon = null;

        }

        // The old item icon is removed only while its item still belongs to this cell, so an item
        // that moved elsewhere keeps its icon.
        if (cell.childItem == null || _itemIcon != cell.childItem.icon) {
            try
            {
                if (_itemIcon != null && _itemIcon.item != null && _itemIcon.item.cell.Equals(cell) && _itemIcon.parent.Equals(_itemContainer.gameObject))
                    _itemContainer.removeChild(_itemIcon);
            }
            catch(Exception ex)
            {
                throw ex;
            }

            if (cell.childItem != null) {
                _itemIcon = cell.childItem.icon;
                if (_itemIcon != null) _itemContainer.addChild(_itemIcon);
            }
            else {
                _itemIcon = null;
            }
        }

        // The actor slot follows the same pattern: clear when the model has none, otherwise
        // replace on mismatch.
        if (cell.actor == null || _actorIcon != cell.actor.icon) {
            if (_actorIcon != null && _actorIcon.parent.Equals(_actorContainer.gameObject))
                _actorContainer.removeChild(_actorIcon);

            if (cell.actor != null) {
                _actorIcon = cell.actor.icon;

                if (_actorIcon != null)
                {
                    _actorContainer.addChild(_actorIcon);
                }
            }
            else
            {
                _actorIcon = null;
            }
        }
    }

    /// <summary>
    /// Copies the grid coordinates first, because every transition method reads position. Item and
    /// actor are snapped instantly.
    /// </summary>
    private void changePosition() {
        _position.x = cell.posX;
        _position.y = cell.posY;

        transitionCell();
        transitionCollectable();
        transitionItem(true);
        transitionActor(true);
    }

    /// <summary>
    /// Each border is drawn once. Bottom and right edges are always checked, but top and left only
    /// on row 0 and column 0, so interior edges come from the neighbour above or to the left. Cell
    /// (0,0) may get all four, while cell (3,2) only ever gets bottom and right.
    /// </summary>
    private void updateBorders() {

        if (_bordersContainer != null) Destroy(_bordersContainer.gameObject);

        _bordersContainer = new GameObject("Borders").AddComponent<DisplayObject>();
        _bordersContainer.transform.SetParent(transform, false);
        // The container sits at (posX, −posY), the same display convention as Transition.place.
        _bordersContainer.transform.localPosition = new Vector3(1f * cell.posX, -1f * cell.posY, 0);
        _bordersContainer.name = "bordersContainer";

        if (cell.posY == 0) {
            checkBorder(cell.borderTop, 0, -0.5f, Catalogue.resourceHelper.BorderBottom);
        }

        if (cell.posX == 0) {
            checkBorder(cell.borderLeft, -0.5f, 0, Catalogue.resourceHelper.BorderRight);
        }

        checkBorder(cell.borderBottom, 0f, 0.5f, Catalogue.resourceHelper.BorderBottom);
        checkBorder(cell.borderRight, 0.5f, 0f, Catalogue.resourceHelper.BorderRight);
    }

    /// <summary>
    /// Instantiates the prefab under the borders container at (x, −y), with z −0.4.
    /// </summary>
    private void checkBorder(bool value, float x, float y, GameObject renderer) {
        if (!value) return;
        renderer = Instantiate(renderer, _bordersContainer.transform);
        renderer.transform.localPosition = new Vector3(x, -y, -0.4f);
    }

    /// <summary>
    /// Moves the target and addons containers only when the target is not already at the grid
    /// position (display y is −gridY). It records the world position and forces the addons to world
    /// z 2.
    /// </summary>
    public void transitionCell() {
        double coordinateX = position.x * 1f;
        double coordinateY = position.y * 1f;

        if (_targetContainer.x != coordinateX || _targetContainer.y != -coordinateY) {
            Transition.place(_targetContainer, coordinateX, coordinateY);
            _worldPosition.x = _targetContainer.transform.position.x;
            _worldPosition.y = _targetContainer.transform.position.y;

            Transition.place(_addonsContainer, coordinateX, coordinateY);
            _addonsContainer.transform.position = new Vector3(_targetContainer.transform.position.x, _targetContainer.transform.position.y, 2f);
        }

        // The cell icon is checked separately because it lives in the icon container.
        if (_cellIcon != null) if (_cellIcon.x != coordinateX || _cellIcon.y != -coordinateY) {
                Transition.place(_cellIcon, coordinateX, coordinateY);
            }
    }

    /// <summary>
    /// Updated only when transitionCell actually moves the target container, and (0,0) before that.
    /// </summary>
    public Point worldPosition {
        get {
            return _worldPosition;
        }
    }

    /// <summary>
    /// Snaps the native collectable icon to this cell's coordinates whenever one exists, with no
    /// difference check.
    /// </summary>
    public void transitionCollectable() {
        double coordinateX = position.x * 1f;
        double coordinateY = position.y * 1f;

        if (cell.nativeCollectableItem != null) {
            Transition.place(cell.nativeCollectableItem.icon, coordinateX, coordinateY);
        }
    }

    /// <summary>
    /// Instant mode snaps the icon only if it is away from the grid position. Otherwise
    /// Transition.move tweens it there.
    /// </summary>
    public void transitionItem(bool instant) {
        double coordinateX = position.x * 1f;
        double coordinateY = position.y * 1f;

        if (instant) {
            if (cell.childItem != null && cell.childItem.icon != null && (cell.childItem.icon.x != coordinateX || cell.childItem.icon.y != -coordinateY)) {
                Transition.place(cell.childItem.icon, coordinateX, coordinateY);
            }
        }
        else {
            if (cell.childItem != null) {
                Transition.move(cell.childItem.icon, coordinateX, coordinateY);
            }
        }
    }

    /// <summary>
    /// Same as transitionItem, applied to the actor's icon.
    /// </summary>
    public void transitionActor(bool instant) {
        double coordinateX = position.x * 1f;
        double coordinateY = position.y * 1f;

        if (instant) {
            if (cell.actor != null && cell.actor.icon != null && (cell.actor.icon.x != coordinateX || cell.actor.icon.y != -coordinateY)) {
                Transition.place(cell.actor.icon, coordinateX, coordinateY);
            }
        }
        else {
            if (cell.actor != null) {
                Transition.move(cell.actor.icon, coordinateX, coordinateY);
            }
        }
    }

    /// <summary>
    /// Returns the field itself, so a caller holding it sees later changePosition updates.
    /// </summary>
    public Point position {
        get {
            return _position;
        }
    }

    /// <summary>
    /// A single click is forwarded to the level's clickCell and a double click to activateCell.
    /// </summary>
    private void clickHandler(string type, DisplayObject target, PointerEventData data) {
        _cell.gameLevel.clickCell(_cell);
    }

    private void doubleClickHandler(string type, DisplayObject target, PointerEventData data) {
        _cell.gameLevel.activateCell(_cell);
    }

    /// <summary>
    /// After the base dispose, the mask and back are destroyed, the wobble state is reset, the
    /// click listeners are detached and the cell is dropped. The disposed flag makes pending
    /// animation callbacks return early.
    /// </summary>
    public override void dispose() {
        base.dispose();

        mask = false;
        setBack(false, false);

        _offsetAscent = true;
        _offsetTense = null;

        _targetContainer.removeEventListener(POINT_DOUBLE_CLICK, doubleClickHandler);
        _targetContainer.removeEventListener(POINT_CLICK, clickHandler);
        _cell = null;
    }
}
