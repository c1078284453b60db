/*
 * Makes a target object follow this object's world position with a timed lerp. The position can be
 * shifted along X by the yaw angle, and the rotation can be copied. Awake, OnEnable and OnDisable
 * show and hide the target together with this object. A move starts when the gap exceeds
 * changeThreshold, with _dirty and _startTime marking an ongoing move and its start. Once
 * durationInSeconds has passed, the target is snapped to the goal.
 */
using UnityEngine;

public class MatchPosition : MonoBehaviour
{
    public GameObject targetObject;
    private Vector3 _targetPosition;
    public bool matchRotation = false;
    public float changeThreshold = 0.02f;
    public float durationInSeconds = 1f;
    private float _startTime = 0;
    private bool _dirty = false;
    public bool slidePosition = true;
    public float slideAmount = 0.02f;

    private void Awake()
    {
        if (targetObject)
        {
            targetObject.SetActive(gameObject.activeSelf);
        }
    }

    private void OnEnable()
    {
        if (targetObject)
        {
            targetObject.SetActive(true);
        }
    }

    private void OnDisable()
    {
        if (targetObject)
        {
            targetObject.SetActive(false);
        }
    }
    
    private void Update()
    {
        if (targetObject != null)
        {
            targetObject.SetActive(gameObject.activeSelf);
            Vector3 anglesToSlide = transform.rotation.eulerAngles;
            Vector3 slider = Vector3.zero;
            // Yaw is mapped into -180..180 before scaling. For example, 90° gives 90 × 0.02 = 1.8
            // on X, and 270° gives -90 × 0.02 = -1.8.
            if (anglesToSlide.y <= 180)
            {
                slider.x = anglesToSlide.y * slideAmount;   
            }
            else
            {
                slider.x = (anglesToSlide.y-360) * slideAmount;  
            }
            if (!slidePosition)
            {
                slider = Vector3.zero;
            }
            if (Vector3.Distance(transform.localToWorldMatrix.GetPosition() + slider, targetObject.transform.localToWorldMatrix.GetPosition()) > changeThreshold)
            {
                if(!_dirty)
                {       
                    // The start time is kept while a move is under way, so a moving goal updates
                    // _targetPosition without restarting the timer.
                    _startTime = Time.time;
                }
                _targetPosition = transform.localToWorldMatrix.GetPosition();
                _targetPosition += slider;
                _dirty = true;
            }
            
            if(Time.time - _startTime < durationInSeconds)
            {
                float amountOfDuration = Time.time - _startTime;
                // The lerp starts from the target's current position each frame, so the fraction
                // compounds. At half the duration, each frame covers half of the remaining gap.
                targetObject.transform.position = Vector3.Lerp(targetObject.transform.localToWorldMatrix.GetPosition(), _targetPosition, amountOfDuration / durationInSeconds);
            }
            else if(_dirty)
            {
                _dirty = false;
                // After the duration ends, the target lands exactly on the goal and the move is
                // cleared.
                targetObject.transform.position = _targetPosition;
            }
            if (matchRotation)
            {
                targetObject.transform.rotation = transform.rotation;
            }
        }
    }
}
