/*
 * Tutorial slideshow: each click advances SlideImage to the next sprite in SpritesList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WindowTutorialController : BaseWindowController,IPointerClickHandler
{
    public Image SlideImage;
    public List<Sprite> SpritesList;

    private int _currentSpriteIndex;

    void Start()
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // With 3 sprites, clicks move to index 1 and then 2, and the third click closes the
        // window; an empty list closes on the first click.
        if (_currentSpriteIndex < SpritesList.Count - 1)
        {
            _currentSpriteIndex++;
            SlideImage.sprite = SpritesList[_currentSpriteIndex];
            return;
        }
        Close();
    }
    
    public void Init()
    {

    }

    public override void Dispose()
    {
    }
}
