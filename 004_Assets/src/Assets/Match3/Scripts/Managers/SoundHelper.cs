using UnityEngine;

namespace Assets.Match3.Scripts.Managers
{
    /// <summary>
    /// The board's sound: it joins the board when its scene starts; the sounds go through
    /// SoundManager.
    /// </summary>
    public class SoundHelper : MonoBehaviour
    {
        public void Awake()
        {
            Catalogue.soundHelper = this;
        }
    }
}
