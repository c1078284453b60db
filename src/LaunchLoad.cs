using UnityEngine;
using UnityEngine.UI;

public class LaunchLoad : MonoBehaviour
{
    public LoadAssetRemote launchAssetRemote;

    // Start is called before the first frame update
    void Start()
    {
        // As the first request, this bundle is bound to the marker id "marker".
        launchAssetRemote.LoadM("church");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
