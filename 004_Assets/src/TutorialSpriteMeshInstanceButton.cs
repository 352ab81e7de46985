/*
 * Extends the sprite tutorial button to the listed sprite mesh instances, lifting each onto the
 * tutorial sorting layer on RenderUp and restoring each saved layer and order on RenderDown.
 */
using System.Collections.Generic;
using Anima2D;
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialSpriteMeshInstanceButton : TutorialSpriteButton
{
    [SerializeField]
    private SpriteMeshInstance[] _spriteMeshInstances;
    private readonly Dictionary<SpriteMeshInstance, RendererSortingData> _spriteMeshInstanceBackups = new Dictionary<SpriteMeshInstance, RendererSortingData>();

    public override void RenderUp()
    {
        base.RenderUp();
        foreach (var spriteMeshInstance in _spriteMeshInstances)
        {
            var backupSortingData = new RendererSortingData(spriteMeshInstance.sortingOrder, spriteMeshInstance.sortingLayerName);
            // Dictionary.Add throws on a key that is already present, so each RenderUp needs a
            // RenderDown, which clears the backups, before the next one.
            _spriteMeshInstanceBackups.Add(spriteMeshInstance, backupSortingData);
            spriteMeshInstance.sortingLayerName = TutorialController.RendererSortingData.LayerName;
            // Adding the instance's own order keeps the relative stacking: with a tutorial order
            // of 100, orders 1 and 2 become 101 and 102.
            spriteMeshInstance.sortingOrder = TutorialController.RendererSortingData.Order + spriteMeshInstance.sortingOrder;
        }
    }

    public override void RenderDown()
    {
        base.RenderDown();
        foreach (var spriteMeshInstance in _spriteMeshInstances)
        {
            RendererSortingData backupSortingData;
            if (_spriteMeshInstanceBackups.TryGetValue(spriteMeshInstance, out backupSortingData))
            {
                spriteMeshInstance.sortingLayerName = backupSortingData.LayerName;
                spriteMeshInstance.sortingOrder = backupSortingData.Order;
            }
        }
        _spriteMeshInstanceBackups.Clear();
    }
}
