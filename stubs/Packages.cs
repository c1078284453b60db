// Stand-in for Unity's downloads (HttpClient, file URLs) and asset bundles (gzip of asset names, one
// a line), JPEG decoding (StbImageSharp), its UI, TextMeshPro, Animations and PostProcessing
// packages, and the Imagine WebAR plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using StbImageSharp;
using UnityEngine;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly byte[] bytes;

        /// <summary>
        /// The download finishes inside the constructor and blocks the caller, unlike Unity's WWW,
        /// which loads in the background and is awaited by yielding it.
        /// </summary>
        public WWW(string url)
        {
            Networking.UnityWebRequest request = new Networking.UnityWebRequest(url) { downloadHandler = new Networking.DownloadHandler() };
            request.SendWebRequest();
            bytes = request.error == null ? request.downloadHandler.data : null;
        }

        /// <summary>Null where the download failed or is no bundle.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                try
                {
                    using (StreamReader reader = new StreamReader(new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress)))
                    {
                        return new AssetBundle { names = reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) };
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public void Dispose()
        {
        }
    }

    public class AssetBundle : Object
    {
        internal string[] names;

        public string[] GetAllAssetNames() => names;

        /// <summary>A GameObject named after the asset, kept out of the scene as a prefab is.</summary>
        public Object LoadAsset(string name)
        {
            if (!names.Contains(name))
            {
                return null;
            }
            GameObject asset = new GameObject(name);
            Host.scene.Remove(asset);
            return asset;
        }

        /// <summary>Frees the bundle's data; what was made from it stays.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            names = null;
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly string url;
        long responseCode;

        public DownloadHandler downloadHandler;
        public string error;
        public bool isNetworkError => error != null && responseCode == 0;
        public bool isHttpError => responseCode >= 400;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        /// <summary>
        /// Blocks until the response is read and returns the request itself, where Unity returns an
        /// async operation that completes in later frames.
        /// </summary>
        public UnityWebRequest SendWebRequest()
        {
            try
            {
                if (url.StartsWith("file:"))
                {
                    downloadHandler.data = File.ReadAllBytes(new Uri(url).LocalPath);
                    return this;
                }
                HttpResponseMessage response = client.GetAsync(url).Result;
                responseCode = (long)response.StatusCode;
                downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
                if (isHttpError)
                {
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
            return this;
        }

        public void Dispose()
        {
            downloadHandler = null;
        }
    }

    public class DownloadHandler
    {
        public byte[] data;
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// Decodes the image only for its size: the texture has the right width and height but no
        /// pixels, unlike Unity, whose texture holds the image.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            ImageResult image = ImageResult.FromMemory(www.downloadHandler.data);
            return new Texture2D(image.Width, image.Height);
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform;
        public float weight;
    }

    /// <summary>Each frame its object takes its source's position and rotation.</summary>
    public class ParentConstraint : Behaviour
    {
        readonly List<ConstraintSource> sources = new List<ConstraintSource>();

        public int AddSource(ConstraintSource source)
        {
            sources.Add(source);
            return sources.Count - 1;
        }

        /// <summary>
        /// Weights are ignored and the last source wins, where Unity blends the sources by weight.
        /// </summary>
        void LateUpdate()
        {
            foreach (ConstraintSource source in sources)
            {
                transform.position = source.sourceTransform.position;
                transform.rotation = source.sourceTransform.rotation;
            }
        }
    }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject
    {
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}

namespace Imagine.WebAR
{
    public class ARCamera : MonoBehaviour
    {
        public enum VideoPlaneMode
        {
            NONE,
            TEXTURE_PTR
        }

        public VideoPlaneMode videoPlaneMode;
    }

    public class ImageTarget
    {
        public string id;
        public Transform transform;
    }

    public class TrackerSettings
    {
        public bool debugMode;
    }

    public class ImageTracker : MonoBehaviour
    {
        public List<ImageTarget> imageTargets = new List<ImageTarget>();
        public TrackerSettings trackerSettings = new TrackerSettings();

        /// <summary>Starts tracking the registered ids; with no camera here it reports them.</summary>
        IEnumerator Begin()
        {
            Debug.Log("Tracking " + string.Join(", ", imageTargets.Select(target => target.id)));
            yield break;
        }
    }
}
