/*
 * Extends sprite sorting to Anima2D mesh instances, giving them the same layer.
 */
using Anima2D;
using UnityEngine;

public class SpriteMeshSortingController : SpriteSortingController
{
	[SerializeField] private SpriteMeshInstance[] _spriteMeshInstances;

	public override void Init(RendererSortingData rendererSortingData)
	{
		base.Init(rendererSortingData);
		foreach (SpriteMeshInstance spriteMeshInstance in _spriteMeshInstances)
		{
			if (spriteMeshInstance == null)
			{
				continue;
			}

			spriteMeshInstance.sortingLayerName = rendererSortingData.LayerName;
			// Unlike the sprite's order, this adds to each mesh's own order: 2 with data order 10
			// becomes 12.
			spriteMeshInstance.sortingOrder += rendererSortingData.Order;
		}
	}
}
