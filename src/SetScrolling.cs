/*
 * Scrolls a material's main texture offset over time while the component is enabled; Initialize
 * and Desinitialize switch this on and off.
 */
using UnityEngine;

public class SetScrolling : MonoBehaviour {

    public GameObject gameObjectToChange;
    public Material mat;
    public Vector2 ScrollSpeed;
    // Use this for initialization
    void Start () {
        // Renderer.material returns this renderer's own material instance.
        mat = gameObjectToChange.GetComponent<MeshRenderer>().material;
    }
	
    public void Initialize()
    {
        enabled = true;
    }

    public void Desinitialize()
    {
        enabled = false;
    }

	// Update is called once per frame
	void Update () {
        // The offset is absolute time × speed, so re-enabling jumps to the current offset instead
        // of resuming from where it stopped.
        float xOffset = Time.time * ScrollSpeed.x;
        float yOffset = Time.time * ScrollSpeed.y;
        mat.SetTextureOffset("_MainTex", new Vector2(xOffset, yOffset));
    }
}
