/*
 * Scrolls a material's offset over time on a UI Image or, when no Image is set, on a
 * SpriteRenderer. Start gives the renderer its own copy of the material. Each Update then advances
 * the offset by _speed per second and writes it to the shader's _OffsetX and _OffsetY floats.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimateMaterialOffset : MonoBehaviour
{
    [SerializeField]
    private Image _image;
    [SerializeField]
    private SpriteRenderer _spriteRenderer;
    
	[SerializeField]
	private Vector2 _speed = default(Vector2);

    private Material _material;
    private Vector2 _offset;

    void Start()
    {
        if (_image != null)
        {
            // The copy is assigned back, so later SetFloat calls change only this renderer and not
            // others that share the original material.
            _material = new Material(_image.material);
            _image.material = _material;
        }
        else if(_spriteRenderer != null)
        {
            _material = new Material(_spriteRenderer.material);
            Debug.Log("<color=yellow>[AnimateMaterialOffset.Start] create material instance</color>", _spriteRenderer.gameObject);
            _spriteRenderer.material = _material;
        }
    }

    void OnDestroy()
    {
        // The copy made in Start goes with this component.
        if (_material != null)
        {
            Destroy(_material);
        }
    }

    void Update()
    {
        // The material stays null when neither renderer is assigned, and the component then does
        // nothing.
        if(_material == null)
            return;
        
        CalculateOffset();

        _material.SetFloat("_OffsetX", _offset.x);
        _material.SetFloat("_OffsetY", _offset.y);
    }

    private void CalculateOffset()
    {
		_offset += _speed * Time.deltaTime;
        // This wraps the value once into 0..1. For example, 1.05 becomes 0.05 and -0.2 becomes
        // 0.8, while exactly 0 or 1 is left as is.
        _offset.x = _offset.x < 0 ? _offset.x += 1 : _offset.x > 1 ? _offset.x -= 1 : _offset.x;
        _offset.y = _offset.y < 0 ? _offset.y += 1 : _offset.y > 1 ? _offset.y -= 1 : _offset.y;
    }
}
