using System.Collections.Generic;
using UnityEngine;

namespace Assets.Match3.Scripts.Managers
{
    /// <summary>
    /// The board's own art: cell backs, borders, the mask and the field's tiles and stroke.
    /// Missing art is a blank sprite.
    /// </summary>
    public class ResourceHelper : MonoBehaviour
    {
        public GameObject cellMask;
        public GameObject cellBack1;
        public GameObject cellBack2;
        public GameObject BorderBottom;
        public GameObject BorderRight;
        public Sprite tileFieldBack_0;
        public Sprite tileFieldBack_1;

        /// <summary>
        /// One piece for each way the four cells around a corner can be filled.
        /// </summary>
        [SerializeField] private List<Sprite> _fieldStrokePieces = new List<Sprite>();

        private Sprite _blank;

        public void Awake()
        {
            _blank = Sprite.Create(new Texture2D(Catalogue.RESOLUTION, Catalogue.RESOLUTION), new Rect(0, 0, Catalogue.RESOLUTION, Catalogue.RESOLUTION), new Vector2(0.5f, 0.5f), Catalogue.RESOLUTION);
            if (tileFieldBack_0 == null)
                tileFieldBack_0 = _blank;
            Catalogue.resourceHelper = this;
        }

        public Sprite getFieldStrokePiece(bool center, bool right, bool rightBottom, bool bottom)
        {
            var index = (center ? 1 : 0) | (right ? 2 : 0) | (rightBottom ? 4 : 0) | (bottom ? 8 : 0);
            return index < _fieldStrokePieces.Count && _fieldStrokePieces[index] != null ? _fieldStrokePieces[index] : _blank;
        }
    }
}
