/*
 * On Awake, applies scene settings: ambient colour, fog on or off with its colour and distances,
 * and gravity. If a skybox texture is set, it also adds a child reflection probe that uses that
 * texture as its custom cubemap.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour
{
    public Vector3 physicOrientation = new Vector3(0,-9.81f,0);
    /// <summary>
    /// An HDR colour picker, so the ambient intensity can go above 1.
    /// </summary>
    [ColorUsage(true,true)]
    public Color environmentColor;

    public bool fogEnable;
    public Color fogColor;
    public float fogStart;
    public float fogEnd;

    public Texture skyboxTexture;

    void Awake()
    {
        RenderSettings.ambientLight = environmentColor;
        // Recomputes environment lighting after the ambient change.
        DynamicGI.UpdateEnvironment();


        if (fogEnable)
        {
            RenderSettings.fog = true;
        }
        else
        {
            RenderSettings.fog = false;
        }
        
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogStartDistance = fogStart;
        RenderSettings.fogEndDistance = fogEnd;

        if(skyboxTexture)
        {
            GameObject probeGo = new GameObject("Realtime Reflection Probe");
            ReflectionProbe rp = probeGo.AddComponent<ReflectionProbe> ();
            probeGo.transform.parent=this.transform;
            // The probe covers a 10-unit box centred on this object.
            rp.size=new Vector3(10,10,10);
            rp.mode=UnityEngine.Rendering.ReflectionProbeMode.Custom;
            rp.customBakedTexture = skyboxTexture;


        }
        

        Physics.gravity = physicOrientation;
    }
}
