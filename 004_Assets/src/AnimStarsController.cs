/*
 * Spawns ResPrefab copies under FromTarget and flies each to a stored destination on a curved
 * path, one every 0.1 seconds. PlayCollectAnimation resets the depth offset, captures the
 * destination position once, and starts the coroutine. MoveToTarget spins the object a full turn
 * around z, scales it up and back down over the flight, destroys it at the end, and raises
 * _offsetZ by 0.2. The completion callback goes to the last object only.
 */
using System;
using System.Collections;
using DG.Tweening;
using JaltaBex.Shared.Bl.Extensions;
using UnityEngine;

public class AnimStarsController : MonoBehaviour
{
    public float Speed = 2.5f;
    public Ease EaseFunc;

    public GameObject ResPrefab;
    public Transform FromTarget;

    float _offsetZ = 0;
    Vector3 _toPos;
    const float StartOffset = -98;

    void Awake()
    {
        if (FromTarget == null) FromTarget = this.transform;
    }

    public void PlayCollectAnimation(Transform ToTransform, Action completeHandler, float amount)
    {
        _offsetZ = StartOffset;
        // The destination is read once here, so a target that moves later does not change where
        // the stars fly.
        _toPos = ToTransform != null ? ToTransform.position : new Vector3(0, -1.44f, 0);
        StartCoroutine(MoveToTargetEnumerator(amount, completeHandler));
    }

    IEnumerator MoveToTargetEnumerator(float amount, Action onComplete)
    {
        var count = 0;
        while (count < amount)
        {
            var starRes = Instantiate(ResPrefab, FromTarget, false /*In this case false is very importantly*/);
            starRes.transform.position = new Vector3(FromTarget.position.x, FromTarget.position.y, _offsetZ);

            // amount is a float, so a fractional value such as 2.5 never equals count - 1 for any
            // count, and onComplete is then never invoked. Zero or less spawns nothing.
            if (count == amount - 1)
                MoveToTarget(starRes.transform, onComplete);
            else
                MoveToTarget(starRes.transform);

            yield return new WaitForSeconds(0.1f);
            count++;
        }
    }

    void MoveToTarget(Transform resTransform, Action completeHandler = null)
    {
        // Both endpoints use the current _offsetZ, so each path stays flat in depth.
        var toPos = new Vector3(_toPos.x, _toPos.y, _offsetZ);
        var fromPos = new Vector3(FromTarget.position.x, FromTarget.position.y, _offsetZ);
        var dist = Vector2.Distance(fromPos, toPos);

        var tempCenterPos = (fromPos + toPos) / 2.0f;
        // Vector3.right serves as the anchor, so x is pulled 80% toward 1 and y 30% toward 0
        // before the random scaling.
        var zero = Vector3.right;
        var xDist = Mathf.Lerp(tempCenterPos.x, zero.x, 0.8f) * UnityEngine.Random.Range(-1.1f, 1.1f);
        tempCenterPos.x = xDist * UnityEngine.Random.Range(1f, 2f);
        var yDist = Mathf.Lerp(tempCenterPos.y, zero.y, 0.3f);
        tempCenterPos.y = yDist * UnityEngine.Random.Range(-1.1f, 1.1f);

        resTransform.transform.DORotate(new Vector3(0, 0, 360), dist / Speed, RotateMode.FastBeyond360).SetEase(EaseFunc);
        // The scale reaches 1.5 times its size in the first half of the flight and returns to the
        // saved size in the second half, matching the total path duration.
        var tempLocalScale = resTransform.localScale;
        resTransform.transform.DOScale(resTransform.localScale * 1.5f, dist / Speed / 2).OnComplete(() =>
        {
            resTransform.transform.DOScale(tempLocalScale, dist / Speed / 2);
        });
        var pathToFollow = new[] { resTransform.transform.position, tempCenterPos, toPos };

        resTransform.transform.DOPath(pathToFollow, dist / Speed, PathType.CatmullRom).OnComplete(() =>
        {
            completeHandler?.Invoke();
            Destroy(resTransform.gameObject);

        }).SetEase(EaseFunc);

        _offsetZ += 0.2f;
    }
}
