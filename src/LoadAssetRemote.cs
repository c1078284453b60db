/*
 * Downloads asset bundles by name and instantiates the first asset of each under a new container
 * below targetParent. Each container is registered as an image target on the tracker. LoadM counts
 * every request before starting its coroutine, and every successful load raises assetsLoaded. When
 * the two counts match, the tracker object is activated, its Begin coroutine is started and the
 * init text is hidden. isLocal chooses localURL or buildURL as the base address.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LoadAssetRemote : MonoBehaviour
{

    private string bundleUrl;

    public string buildURL;
    public string localURL;
    public int assetsToLoad = 0;
    public int assetsLoaded = 0;

    public Transform targetParent;

    public GameObject imageTracker;

    public GameObject textInitGO;

    public GameObject canvas;

    public bool isLocal;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void LoadM(string assetName)
    {
        assetsToLoad += 1;
        StartCoroutine(LoadModel(assetName));
    }


    IEnumerator LoadModel(string assetName)
    {
        string markerName;
        // The marker id is computed before the first yield, so it reflects the count at the time
        // of the LoadM call. The first request gets "marker" and the third gets "marker3".
        if (assetsToLoad == 1)
        {
            markerName = "marker";
        }
        else
        {
            markerName = "marker" + assetsToLoad.ToString();
        }

        if (isLocal == true)
        {
            bundleUrl = localURL;
        }
        else
        {
            bundleUrl = buildURL;
        }
        // The base URL is joined directly to the asset name, so the base must already end with its
        // separator.
        string bundleURL = bundleUrl + assetName + ".gzip";
        Debug.Log(bundleURL);
        using (WWW web = new WWW(bundleURL))
        {
            yield return web;

            AssetBundle ab = web.assetBundle;


            if (ab == null)
            {
                Debug.LogError("Failed to download AssetBundle!");
                // A failed download does not raise assetsLoaded, so the counts stay unequal and
                // the tracker is not started by this request.
                yield break;
            }

            GameObject goInstantiated = Instantiate(ab.LoadAsset(ab.GetAllAssetNames()[0])) as GameObject;

            GameObject container = new GameObject();
            // Container names use the number of loads finished so far, so they follow completion
            // order rather than request order.
            container.name = "Container" + assetsLoaded.ToString();
            container.transform.SetParent(targetParent.transform);

            container.AddComponent<MeshRenderer>();
            goInstantiated.transform.parent = container.transform;
            goInstantiated.transform.localPosition = Vector3.zero;
            goInstantiated.transform.localRotation = Quaternion.identity;

            Imagine.WebAR.ImageTarget itarget = new Imagine.WebAR.ImageTarget();
            itarget.id = markerName;
            itarget.transform = container.transform;
            imageTracker.GetComponent<Imagine.WebAR.ImageTracker>().imageTargets.Add(itarget);


            // Unload(false) frees the bundle while keeping the objects already instantiated from
            // it.
            ab.Unload(false);

            assetsLoaded += 1;

            if (assetsLoaded == assetsToLoad)
            {
                imageTracker.SetActive(true);
                imageTracker.GetComponent<Imagine.WebAR.ImageTracker>().StartCoroutine("Begin");
                textInitGO.SetActive(false);
            }

        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
