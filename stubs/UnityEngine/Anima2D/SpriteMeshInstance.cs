// Stand-in for the Anima2D plug-in's sprite mesh renderer: it keeps its sorting.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";
    }
}
