/*
 * Moves the object's local position between where it stood at Start and that point plus
 * m_TargetLocation, at constant speed. Slide sets the direction, and Update advances lerpPosition
 * each frame until it reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlideTransition : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_TargetLocation;
    [SerializeField]
    private float speed;

    private Vector3 initialPosition;
    private Vector3 startingPosition;
    private Vector3 targetPosition;
    public float lerpPosition;
    private float distance;
    private bool isMoving;
    private bool isInverse;

    void Start()
    {
        // Captured in Start, so every slide is measured from the position at that moment.
        initialPosition = transform.localPosition;
    }

    void Update()
    {
        if (isMoving)
        {
            // speed is in local units per second, and dividing by distance turns it into a
            // fraction of the path. Example: a speed of 500 over an offset of length 1000 takes 2
            // seconds.
            float distCovered = speed * Time.deltaTime;
            lerpPosition += distCovered / distance;
            lerpPosition = Mathf.Clamp(lerpPosition, 0, 1);
            transform.localPosition = Vector3.Lerp(startingPosition, targetPosition, lerpPosition);
            if (lerpPosition == 1)
            {
                isMoving = false;
            }
        }
    }

    public void Slide(bool inverse = false)
    {
        isMoving = true;
        distance = m_TargetLocation.magnitude;
        // A slide cut short is reversed from where it stopped: after 0.3 of the way forward, the
        // return starts at 0.7. A finished slide (1) restarts at 0.
        if (lerpPosition > 0)
        {
            lerpPosition = 1 - lerpPosition;
        }
        if (inverse)
        {
            startingPosition = initialPosition + m_TargetLocation;
            targetPosition = initialPosition;
        }
        else
        {
            startingPosition = initialPosition;
            targetPosition = initialPosition + m_TargetLocation;
        }
    }

}
