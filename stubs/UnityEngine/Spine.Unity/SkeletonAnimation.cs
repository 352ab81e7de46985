// Stand-in for the Spine runtime's Unity components: they hold an animation state and advance it each frame.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        private readonly SkeletonData _data = new SkeletonData();

        public SkeletonData GetSkeletonData(bool quiet)
        {
            return _data;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        public Dictionary<Material, Material> CustomMaterialOverride { get; } = new Dictionary<Material, Material>();

        public virtual void ClearState()
        {
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public AnimationState state;

        public float timeScale = 1;

        public AnimationState AnimationState => state;

        private void Awake()
        {
            state = new AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData());
        }

        private void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }

        public override void ClearState()
        {
            state.ClearTracks();
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public string startingAnimation = "";

        public AnimationState AnimationState { get; private set; }

        protected override void Awake()
        {
            // startingAnimation is never played and no data asset is read, whereas Spine's
            // SkeletonGraphic starts its startingAnimation when it initialises.
            AnimationState = new AnimationState(new SkeletonData());
        }

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }

    public class BoneFollowerGraphic : MonoBehaviour
    {
    }
}
