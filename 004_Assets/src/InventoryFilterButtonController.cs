/*
 * Filter button for one item subtype. Init loads the subtype icon, stores the subtype, and renames
 * the GameObject after it. OnChangeHandler dims the icon when the toggle turns off and restores it
 * when the toggle turns on.
 */
using JaltaBex.Shared.StaticData.Types;
using UnityEngine;
using UnityEngine.UI;

public class InventoryFilterButtonController : MonoBehaviour
{
    public Image IconImage;
    public Toggle ToggleBuntton;

    public StaticSubtypes Subtype { get; private set; }

    /// <summary>
    /// init filter button
    /// </summary>
    /// <param name="subType">filter subtype</param>
    public void Init(StaticSubtypes subType)
    {
        SpriteLoader.SetSprite(subType.ToString(), IconImage, "common/icons/subtypesicons");

        Subtype = subType;
        // The GameObject takes the subtype's name, so the button can be found by subtype.
        name = Subtype.ToString();
    }

    public void OnChangeHandler(bool value)
    {
        if (value == false)
        {
            // Only alpha changes, to 0.36 when off and 1 when on, so the icon's tint is kept.
            var deselectIconColor = IconImage.color;
            deselectIconColor.a = 0.36f;
            IconImage.color = deselectIconColor;
        }
        else
        {
            var selectIconColor = IconImage.color;
            selectIconColor.a = 1;
            IconImage.color = selectIconColor;
        }
    }
}
