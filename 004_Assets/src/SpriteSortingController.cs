/*
 * Applies a sorting layer and order to one sprite renderer, doing nothing if none is assigned.
 */
using UnityEngine;

public class SpriteSortingController : MonoBehaviour
{
	[SerializeField] private SpriteRenderer _spriteRenderer;

	public virtual void Init(RendererSortingData rendererSortingData)
	{
		if (_spriteRenderer == null)
		{
			return;
		}

		_spriteRenderer.sortingLayerName = rendererSortingData.LayerName;
		_spriteRenderer.sortingOrder = rendererSortingData.Order;
	}
}
