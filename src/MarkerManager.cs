/*
 * When a marker is found, walks the children of this object's first child. Under a child named
 * Content, it plays the "Main" state on the first grandchild's Animator if there is one. Under
 * Environment, it takes the first material of the Skybox renderer as the scene skybox, and the
 * emission colour of the EnvColor renderer's first material as the ambient light.
 */
using UnityEngine;

public class MarkerManager : MonoBehaviour
{
    GameObject goToSend;
    Animator anim;

    public ReflectionProbe rp;
    public void MarkerFound()
    {
        
        
        // Only the direct children of the first child are checked, and names must match exactly.
        foreach(Transform child in transform.GetChild(0))
        {
            if(child.name=="Content")
            {
                goToSend = child.GetChild(0).gameObject;
                if(goToSend.GetComponent<Animator>())
                {
                    anim = goToSend.GetComponent<Animator>();
                    anim.Play("Main");
                }
            }

            if(child.name=="Environment")
            {

                
                foreach(Transform childEnv in child)
                {
                    

                    if(childEnv.name=="Skybox")
                    {
                        // Requires a MeshRenderer on the Skybox child, or GetComponent returns
                        // null here.
                        Material skyboxMat = childEnv.GetComponent<MeshRenderer>().materials[0];
                        Debug.Log(skyboxMat.name);
                        RenderSettings.skybox = skyboxMat;
                    }

                    if(childEnv.name=="EnvColor")
                    {
                        Material envMat = childEnv.GetComponent<MeshRenderer>().materials[0];
                        Debug.Log(child.name);
                        Debug.Log(envMat.GetColor("_EmissionColor"));
                        RenderSettings.ambientLight = envMat.GetColor("_EmissionColor");
                        // Recomputes environment lighting so the new ambient colour takes effect.
                        DynamicGI.UpdateEnvironment();
                        
                    }

                    
                }

            }
        }
    }

    public void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
