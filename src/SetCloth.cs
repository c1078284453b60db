using UnityEngine;

public class SetCloth : MonoBehaviour {

    public Cloth cloth;
    public Vector3 externalAcceleration;

    // Use this for initialization
    void Start () {

    }

    /// <summary>
    /// Any collider entering this trigger sets the cloth's acceleration. Nothing resets it on exit.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        Debug.Log("ok");
        cloth.externalAcceleration = externalAcceleration;
    }

    // Update is called once per frame
    void Update () {
        
    }
}
