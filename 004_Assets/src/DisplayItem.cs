/*
 * Shows one GameItem on the board. Assigning item asks it for a renderer via getRenderer, and a
 * CellItem's child item icon is attached on top. The movement methods hand the current icon to
 * Transition, which runs the animations.
 */
using Assets.Match3.Scripts.Constants;
using Assets.Match3.Scripts.Managers;
using Assets.Match3.Scripts.Utilities;
using Math3Bridge.Utilities;
using UnityEngine;
using UnityEngine.Events;

public class DisplayItem : DisplayObject
{
    private GameItem _item;
    private DisplayObject _icon;
    private DisplayItem _childIcon;


    public override void Awake()
    {
        name = "DisplayItem";
    }

    public GameItem item
    {
        get { return _item; }
        set
        {
            // Reassigning the same item does nothing, so the icon is only rebuilt on a real
            // change.
            if (_item == value)
            {
                return;
            }

            _item = value;
            update();
        }
    }

    public void refreshChild()
    {
        var cellItem = item as CellItem;
        DisplayItem childIcon = null;
        if (cellItem != null && cellItem.childItem != null)
            childIcon = cellItem.childItem.icon;

        if (_childIcon != childIcon)
        {
            // The old child icon is disposed only while it is still parented here. One that has
            // moved elsewhere is left alone.
            if (_childIcon != null && _childIcon.parent.Equals(gameObject))
            {
                _childIcon.dispose();
            }

            _childIcon = childIcon;

            if (childIcon != null)
            {
                // Only z changes, to 0.1; x and y keep their values.
                _childIcon.transform.localPosition = new Vector3(_childIcon.transform.localPosition.x,
                    _childIcon.transform.localPosition.y, 0.1f);
                addChild(_childIcon);
            }
        }
    }

    public void place()
    {
        Transition.place(_icon, item.posX * 1f, item.posY * 1f);
    }

    public void fall()
    {
        Transition.fall(_icon);
    }

    public void bounce()
    {
        // Unlike the other animation methods, bounce skips the call when there is no icon.
        if (_icon != null)
        {
            Transition.bounce(_icon, EffectType.BOUNCE.init(item.data));
        }
    }

    public void moveAside(bool wind, int rotation)
    {
        Transition.moveAside(_icon, wind, rotation);
    }

    public void moveToField(bool value, UnityEvent startHandler = null)
    {
        Transition.moveToFieldAnimation(_icon, value,startHandler);
    }

    public void setSecondState(bool state, bool queue = false)
    {
        Transition.setSecondState(_icon, state, queue);
    }


    #region Properties

    public DisplayObject instance
    {
        get { return _icon; }
    }

    public DisplayObject prefab
    {
        get { return _icon; }
    }

    #endregion


    public void update()
    {
        if (_icon != null)
        {
            // The old icon leaves the children before a new one is requested. refreshChild then
            // re-syncs the child icon.
            removeChild(_icon);
            _icon = null;
        }

        if (item != null)
        {
            _icon = item.getRenderer(this);
        }
        else
        {
            _icon = null;
        }

        refreshChild();
    }


    public override void dispose()
    {
        if (_icon != null)
        {
            _icon.dispose();
            _icon = null;
        }

        base.dispose();

        // Clearing a non-null item runs update once, and the explicit call also covers an
        // already-null item. Either way no icon remains, and a child icon still parented here is
        // disposed.
        item = null;
        update();
    }
}
