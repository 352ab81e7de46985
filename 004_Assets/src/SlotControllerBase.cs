/*
 * Base slot view whose Init loads the sprite for an id into IconImage from the object icons
 * folder.
 */
using UnityEngine;
using UnityEngine.UI;

//базовый класс для слотов
public abstract class SlotControllerBase : MonoBehaviour
{
    public Image IconImage;

    public virtual void Init(string id)
    {
        SpriteLoader.SetSprite(id, IconImage, "common/icons/objectsicons");
    }
}
