/*
 * Plays a UI sound on every pointer click on this object, using NameClip when it is set and
 * "global_tap" when it is null or empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlaySoundClick : MonoBehaviour,IPointerClickHandler 
{
    private string _nameClip = "global_tap";
    public string NameClip;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (string.IsNullOrEmpty(NameClip))
        {
            SoundManager.PlaySoundUI(_nameClip);
        }
        else
        {
            SoundManager.PlaySoundUI(NameClip);
        }
    }
}
