/*
 * Serialized list of slot controllers; the indexer is a list position, so an out-of-range index
 * throws ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class GardenSlots : MonoBehaviour
{
    public List<GardenSlotController> Slots
    {
        get { return _slots; }
    }

    public GardenSlotController this[int slotIndex]
    {
        get { return _slots[slotIndex]; }
    }

    [SerializeField]
    private List<GardenSlotController> _slots = new List<GardenSlotController>();
}
