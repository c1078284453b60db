/*
 * Turns the object every late update toward the main camera, with an added Euler offset, at an
 * easing rate picked at random for each instance.
 */
using UnityEngine;

public class LookAtTargetWithEasing : MonoBehaviour
{
    public Transform target;
    public Vector3 offsetEuler;
    public Vector2 easingRange = new Vector2(0.1f, 1f);
    public float rotationDuration = 1f;

    private float easingValue;
    private Quaternion targetRotation;
    private Quaternion initialRotation;
    private float rotationTime;

    private void Awake()
    {
        target = Camera.main.transform;
        // Each instance draws its own rate from easingRange, so several objects turn out of step
        // with one another.
        easingValue = Random.Range(easingRange.x, easingRange.y);
    }

    private void LateUpdate()
    {
        if (target != null)
        {
            Quaternion lookRotation = Quaternion.LookRotation(target.position - transform.position);
            targetRotation = lookRotation * Quaternion.Euler(offsetEuler);

            // The Slerp fraction is rate × frame time ÷ duration. With a rate of 0.5 at 60 fps and
            // a duration of 1, each frame covers about 0.8% of the remaining angle, which gives an
            // ease-out.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, easingValue * Time.deltaTime / rotationDuration);
        }
        else
        {
            Debug.LogWarning("La cible n'est pas définie pour le script LookAtTargetWithEasing sur " + gameObject.name);
        }
    }
}
