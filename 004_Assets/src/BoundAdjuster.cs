/*
 * Every frame, sizes and centres a sliced sprite on the scene bounds taken from Catalogue. With
 * letterBox set, it lengthens one side so the sprite keeps its texture's aspect ratio while still
 * covering the whole bounds.
 */
using Assets.Match3.Scripts;
using Assets.Match3.Scripts.Utilities;
using UnityEngine;

/// <summary>
/// This class adjust a sprite to the boundary of the screen
/// </summary>
public class BoundAdjuster : MonoBehaviour
{
    public bool letterBox;

    SceneBounds _bounds;
    SpriteRenderer _sprite;
    Transform _transform;
    float _defaultRatio;

    void Awake()
    {
        _sprite = gameObject.GetComponent<SpriteRenderer>();
        if (_sprite == null)
        {
            throw new System.Exception("SpriteRenderer has not been found.");
        }

        _sprite.tileMode = SpriteTileMode.Adaptive;
        // The size assigned in Update only takes effect in Sliced or Tiled draw mode.
        _sprite.drawMode = SpriteDrawMode.Sliced;

        _transform = gameObject.transform;
        _transform.localScale = Vector3.one; // Reset scale

        Rect rect = _sprite.sprite.textureRect;
        _defaultRatio = rect.width / rect.height;
    }

    void Update()
    {
        if (_bounds == null)
        {
            _bounds = Catalogue.bounds;
        }

        if (_bounds == null)
        {
            return;
        }

        var newRect = _bounds.bounds;
        var orig = newRect;
        if (letterBox)
        {
            // E.g. 16x9 bounds with a 4:3 sprite: 1.78 > 1.33, so height becomes 16 / 1.33 = 12
            // and the sprite overflows at the top and bottom.
            if (newRect.width / newRect.height > _defaultRatio)
            {
                newRect.height = newRect.width / _defaultRatio;
            }
            else
            {
                newRect.width = newRect.height * _defaultRatio;
            }
        }

        _sprite.size = new Vector2(newRect.width, newRect.height);
        // The sprite is centred on the unadjusted bounds, so any letterbox overflow spills equally
        // on both sides.
        _transform.position = new Vector3(orig.x + orig.width / 2, orig.y + orig.height / 2, transform.position.z);
    }
}
