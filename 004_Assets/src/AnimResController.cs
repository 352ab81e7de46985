/*
 * Spawns copies of ResPrefab and flies each along a curved tween path, either from the target to
 * Container or from Container to the target. PlayCollectAnimation resets the shared depth offset
 * and starts a coroutine that creates one object every 0.1 seconds. MoveTo builds a three-point
 * Catmull-Rom path through a randomized middle point, optionally spins the object, destroys it
 * when the path ends, then raises _offsetZ by 0.2 so later objects sit at different depths. Only
 * the first object carries onComplete, so an amount of zero never invokes it.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class AnimResController : MonoBehaviour
{
    public float Speed = 2.5f;
    public Ease EaseFunc = Ease.InOutQuad;

    public GameObject ResPrefab = null;
    public Transform Container;
    public Vector3 ZeroPos = new Vector3(0, 2, 0);

    private float _startOffset = -96f;
    private float _offsetZ = 0;

    public void PlayCollectAnimation(Transform target, Action onComplete, bool withRotation = true, int amount = 1, bool isFromTarget = true)
    {
        // Every call restarts depth at -96; with amount 3 the objects get z -96, -95.8 and -95.6,
        // because each MoveTo adds 0.2 after the position was read.
        _offsetZ = _startOffset;
        StartCoroutine(CollectInternal(target, onComplete, withRotation, amount, isFromTarget));
    }

    void Awake()
    {
        if (Container == null) Container = this.transform;
    }

    private IEnumerator CollectInternal(Transform target, Action onComplete, bool withRotation, int amount, bool isFromTarget)
    {
        var resList = new GameObject[amount];

        for (var i = 0; i < amount; i++)
        {
			var newObject = Instantiate(ResPrefab, isFromTarget ? Container : target, false /*In this case false is very importantly*/);
            var newObjectTr = newObject.transform;
			resList[i] = newObject;

			Vector3 from;
			Vector3 to;
            var toPos = new Vector3(Container.position.x, Container.position.y, _offsetZ);
			// When isFromTarget is false the object starts at the container and flies to the
			// target, or to a fixed fallback point when target is null.
			if (!isFromTarget)
			{
				newObjectTr.position = new Vector3(toPos.x, toPos.y, _offsetZ);
				from = toPos;
				to = target != null ? target.position : new Vector3(0, -1.44f, _startOffset);
			}
			else
			{
                newObjectTr.position = new Vector3(target.position.x, target.position.y, _offsetZ);

				from = newObjectTr.position;
				to = toPos;
            }

            // The callback rides on the first object, so it fires when that object reaches the end
            // of its path.
            if (i == 0) MoveTo(newObject.transform, from, to, withRotation, () => { onComplete?.Invoke(); });
            else MoveTo(newObject.transform, from, to, withRotation);

            yield return new WaitForSeconds(0.1f);
        }
    }

    void MoveTo(Transform resource, Vector3 from, Vector3 to, bool withRotation, Action completeHandler = null)
    {
        // Vector2.Distance ignores z, and the duration is dist / Speed: a distance of 5 at Speed
        // 2.5 takes 2 seconds.
        var dist = Vector2.Distance(from, to);

        // The middle control point takes x pulled 80% toward ZeroPos.x, scaled by random factors
        // in [-1.1, 1.1] and [1, 2], and y pulled 30% toward ZeroPos.y, scaled by a random factor
        // in [-1.1, 1.1]. Example: with a midpoint of (2, 0) and ZeroPos (0, 2), x starts from 0.4
        // and y from 0.6 before scaling.
        var tempCenterPos = (from + to) / 2.0f;
        var xDist = Mathf.Lerp(tempCenterPos.x, ZeroPos.x, 0.8f) * UnityEngine.Random.Range(-1.1f, 1.1f);
        tempCenterPos.x = xDist * UnityEngine.Random.Range(1f, 2f);
        var yDist = Mathf.Lerp(tempCenterPos.y, ZeroPos.y, 0.3f);
        tempCenterPos.y = yDist * UnityEngine.Random.Range(-1.1f, 1.1f);

        if (withRotation)
            resource.DORotate(new Vector3(90, 375, 0), dist / Speed, RotateMode.FastBeyond360).SetEase(EaseFunc);

        // Both branches above set the position equal to from, so the path starts where the object
        // already stands.
        var pathToFollow = new[] { resource.position, tempCenterPos, to };

        resource.DOPath(pathToFollow, dist / Speed, PathType.CatmullRom).OnComplete(() =>
        {
            completeHandler?.Invoke();
            Destroy(resource.gameObject);

        }).SetEase(EaseFunc);

        _offsetZ += 0.2f;
    }
}
