/*
 * Each time this component is enabled, it hides ObjToActivate and then shows it again after Delay,
 * using the After helper.
 */
using UnityEngine;

namespace Assets.Scripts.Common {
    public class DelayedActivateOnEnable : MonoBehaviour {
        public GameObject ObjToActivate;
        public float Delay;

        private void OnEnable() {
            ObjToActivate.SetActive(false);
            this.After(Delay, () => {
                ObjToActivate.SetActive(true);
            });
        }
    }
}
