using UnityEngine;

public class Mover : MonoBehaviour {

    public float speed = 1;
    public Vector3 direction;
    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        // Moves in the parent's space independently of frame rate. Speed 2 covers 2 units per
        // second along direction.
        gameObject.transform.localPosition += direction * speed * Time.deltaTime;

    }
}
