/*
 * Moves a character around a waypoint graph. It idles for a random time, walks a path to a random
 * other waypoint, then idles again, with no end. Idle and Walk are coroutines that start each
 * other when they finish, so after Start only one runs at a time. Each path leg is a linear move
 * at constant speed while the model turns toward the next waypoint.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using WaypointsNavigation;

public class HillCharacterMovementController: MonoBehaviour {
    [SerializeField]
    private NavigationManager _navigationManager;

    [SerializeField]
    private NavigationAgent _navigationAgent;

    [SerializeField]
    private Waypoint _currentWaypoint;

    [SerializeField]
    private Transform _modelRotation;

    [SerializeField]
    private float _minIdleTime;

    [SerializeField]
    private float _maxIdleTime;

    [SerializeField]
    [Range(0.3f, 3f)]
    private float _speed;

    [SerializeField]
    private Animator _animator;
    private Vector3 _startRotation;
    private const float RotationSpeed = 0.22f;
    private Transform _transform;
    private float _currentIdleTime;

    private void Start() {
        _transform = transform;
        _startRotation = _modelRotation.localEulerAngles;
        StartCoroutine(Idle());
    }

    private void GoToRandomPoint() {
        Waypoint randomPoint = GetRandomPoint();
        var path = _navigationAgent.GetPath(_currentWaypoint, randomPoint);
        StartCoroutine(Walk(path));
    }

    private Waypoint GetRandomPoint() {
        var randomPoint = _navigationManager.GetRandomWaypoint();

        // Draws again until a waypoint other than the current one comes up.
        if (randomPoint == _currentWaypoint) {
            return GetRandomPoint();
        }

        return randomPoint;
    }

    private IEnumerator Idle() {
        _currentIdleTime = Random.Range(_minIdleTime, _maxIdleTime);
        _animator.CrossFade("Idle", 0.3f);

        while (_currentIdleTime > 0f) {
            _currentIdleTime -= Time.deltaTime;
            yield return null;
        }

        GoToRandomPoint();
    }

    private IEnumerator Walk(System.Collections.Generic.List<Waypoint> path) {
        // Index 0 is skipped and the walk begins with the second path entry, so path[0] is treated
        // as the start.
        var currentWaypointIndex = 1;

        while (currentWaypointIndex < path.Count) {
            var targetWaypoint = path[currentWaypointIndex];
            var startTime = Time.time;
            var startPosition = _transform.localPosition;
            var targetPosition = targetWaypoint.transform.localPosition;

            var distance = Vector3.Distance(startPosition, targetPosition);
            // Example: 3 units at speed 1.5 take 2 seconds, so each frame places the character at
            // elapsed/2 of the way.
            var moveTime = distance / _speed;

            var characterRotation = GetRotation(_currentWaypoint.transform, targetWaypoint.transform);
            _modelRotation.DOLocalRotate(characterRotation, RotationSpeed);
            _animator.Play("Walk");

            while (Time.time - startTime < moveTime) {
                _transform.localPosition = Vector3.Lerp(startPosition,
                    targetPosition, (Time.time - startTime) / moveTime);
                yield return null;
            }

            _currentWaypoint = targetWaypoint;
            currentWaypointIndex++;
            yield return null;
        }

        StartCoroutine(Idle());
    }

    /// <summary>
    /// Converts the direction between the two waypoints' world positions into a Y rotation. Atan2
    /// of the y and x parts gives an angle, wrapped into 0 to 360 and then turned into 450 minus
    /// it. Example: a direction straight along +y gives 90, and 360 - 90 + 90 = 360. The model's
    /// starting X and Z are kept.
    /// </summary>
    private Vector3 GetRotation(Transform firstWaypoint, Transform secondWaypoint) {
        var dir = (secondWaypoint.position - firstWaypoint.position).normalized;
        var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        if (angle < 0) {
            angle = 360 + angle;
        }

        angle = 360 - angle + 90;

        return new Vector3(_startRotation.x, angle, _startRotation.z);
    }
}
