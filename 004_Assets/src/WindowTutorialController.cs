using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WindowTutorialController : BaseWindowController,IPointerClickHandler
{
    public Image SlideImage;
    public List<Sprite> SpritesList;

    private int _currentSprite;

    void Start()
    {
    }

    /// <summary>
    /// Each click advances one slide; a click on the last slide closes the window, and an empty
    /// list closes on the first click.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (_currentSprite < SpritesList.Count - 1)
        {
            _currentSprite++;
            SlideImage.sprite = SpritesList[_currentSprite];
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
