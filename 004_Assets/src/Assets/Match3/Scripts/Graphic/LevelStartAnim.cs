/*
 * Plays the skeleton's starting Spine animation each time the object is enabled. When it
 * completes, the follower root is hidden and the skeleton is disabled.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;

namespace Assets.Match3.Scripts.Graphic
{
    public class LevelStartAnim : MonoBehaviour
    {
        public SkeletonGraphic Skeleton;
        public GameObject FollowerRoot;
        public BoneFollowerGraphic Follower;

        private void OnEnable()
        {
            FollowerRoot.gameObject.SetActive(true);
            Skeleton.enabled = true;
            Follower.enabled = true;
            
            // Deferred to the next frame; the complete handler is added once, whatever the number
            // of enables.
            this.NextFrame(() =>
            {
                Skeleton.AnimationState.SetAnimation (0, Skeleton.startingAnimation, false);
                Skeleton.AnimationState.Complete -= AnimationStateOnComplete;
                Skeleton.AnimationState.Complete += AnimationStateOnComplete;
            });
        }

        /// <summary>
        /// Runs on completion of any track entry. Follower stays enabled; only its root object is
        /// hidden.
        /// </summary>
        private void AnimationStateOnComplete(TrackEntry trackEntry)
        {
            FollowerRoot.gameObject.SetActive(false);
            Skeleton.enabled = false;
        }
    }
}
