using UnityEngine;

/// <summary>
/// Holds an origin, a target and a blend factor starting at 1. No per-frame behaviour is defined.
/// </summary>
public class LerpTransform : MonoBehaviour {

    Transform originTransform;
    Transform targetTransform;
    float lerpValue = 1f;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
