/*
 * Moves a GameObject around a closed loop of waypoints with LeanTween. On enable it snaps to the
 * first waypoint and calls Move. Move tweens from the current waypoint to the next one, and its
 * completion callback advances the index and calls Move again. Disabling the object cancels its
 * tweens, which ends the chain.
 */
using UnityEngine;

public class LTWaypointMovement : MonoBehaviour
{
    public Waypoint[] waypoints;
    int currWaypointIdx;
    Waypoint currWaypoint;
    Waypoint nextWaypoint;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        currWaypointIdx = 0;
        // Needs at least one waypoint with a target, or indexing element 0 fails.
        transform.position = waypoints[0].target.position;
        transform.rotation = waypoints[0].target.rotation;
        Move();
    }

    private void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }

    void Move()
    {
        currWaypoint = waypoints[currWaypointIdx];
        // The last waypoint leads back to the first: with three waypoints, index 2 pairs with
        // index 0.
        nextWaypoint = waypoints[currWaypointIdx < waypoints.Length - 1 ? currWaypointIdx + 1 : 0];

        if (currWaypoint.alsoRotateToTarget)
        {
            // Uses the current waypoint's duration and easing, and rotates toward the next
            // waypoint's rotation.
            LeanTween.rotate(gameObject, nextWaypoint.target.rotation.eulerAngles, currWaypoint.duration)
            .setEase(currWaypoint.easing);
        }

        LeanTween.move(gameObject, nextWaypoint.target.position, currWaypoint.duration)
        .setEase(currWaypoint.easing)
        .setOnComplete(() =>
        {
            currWaypointIdx++;
            // Wraps the index so it stays in range.
            if (currWaypointIdx == waypoints.Length) { currWaypointIdx = 0; }

            Move();
        });
    }
}

[System.Serializable]
public class Waypoint
{
    public Transform target;
    public float duration;
    public bool alsoRotateToTarget = true;
    public LeanTweenType easing = LeanTweenType.easeInOutSine;
}
