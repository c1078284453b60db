/*
 * Turns AR rendering options on from integer flags. A 1 for SetVideoBG selects the texture-pointer
 * video plane, a 1 for SetPP enables HDR and attaches a post-processing behaviour with the "PPP"
 * resource profile, and a 1 for SetDebug shows the FPS overlay and the tracker's debug mode. Any
 * other value leaves settings as they are, and pressing K sets the video plane mode to NONE.
 */
using Imagine.WebAR;
using UnityEngine;

public class ControlSettings : MonoBehaviour {

    public ARCamera arCam;
    public ImageTracker iTracker;
    public Camera cam;
    public FPSDisplay fpsDisplay;
    

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void AddPP(){

        // Add PostProcessing components to this GameObject
        var postProcessBehaviour = gameObject.AddComponent(typeof(UnityEngine.PostProcessing.PostProcessingBehaviour)) as UnityEngine.PostProcessing.PostProcessingBehaviour;

        // Load the pre-defined profile 
        UnityEngine.PostProcessing.PostProcessingProfile profile = Resources.Load("PPP") as UnityEngine.PostProcessing.PostProcessingProfile;
        // The "as" cast yields null when no asset named PPP of that profile type is found, leaving
        // the behaviour without a profile.
        postProcessBehaviour.profile= profile;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.K)){
            arCam.videoPlaneMode = ARCamera.VideoPlaneMode.NONE;
        }
    }

    public void SetVideoBG(int enableVideoBG)
    {
        if(enableVideoBG==1)
        {
            Debug.Log(arCam.videoPlaneMode);
            arCam.videoPlaneMode = ARCamera.VideoPlaneMode.TEXTURE_PTR;
        }
    }
    public void SetPP(int enablePP)
    {
        if(enablePP==1)
        {
            cam.allowHDR=true;
            AddPP();
        }
    }
    public void SetDebug(int enableDebug)
    {
        if(enableDebug==1)
        {
            fpsDisplay.enabled=true;
            iTracker.trackerSettings.debugMode=true;
        }
    }
}
