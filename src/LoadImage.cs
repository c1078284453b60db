using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LoadImage : MonoBehaviour
{
    public string imageURL;
    public GameObject goReference;
    public RectTransform rectContainer;
    public Image imageLinker;
    /// <summary>
    /// The URL is imageURL + name + ".jpg". The Image component is fetched again from goReference
    /// on every call.
    /// </summary>
    public void LoadI(string imageName)
    {
        imageLinker = goReference.GetComponent<Image>();
        StartCoroutine(CoLoadImageTexture(imageURL + imageName + ".jpg", imageLinker));
    }

    IEnumerator CoLoadImageTexture(string url, Image profileImg)
    {
        // create a 'Texture2D' for the profileImg (Image)
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);

        yield return www.SendWebRequest();

        // On failure the error is only logged, and the Image keeps its previous sprite and state.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {

            Debug.Log(url);

            Texture2D newTxt = DownloadHandlerTexture.GetContent(www);

            // Create a sprite by using the found image, add the sprite into Image
            // The sprite spans the whole texture, with its pivot at the bottom-left corner.
            Sprite profileSprite = Sprite.Create(newTxt, new Rect(0.0f,
                                                           0.0f,
                                                           newTxt.width,
                                                           newTxt.height),
                                                           Vector2.zero);


            if (profileSprite != null)
            {
                // set the profileSprite to be the Sprite image of the Image component
                profileImg.sprite = profileSprite;
                // The container is sized to the image's pixel dimensions; an 800x600 picture gives
                // an 800x600 rect.
                rectContainer.sizeDelta = new Vector2(newTxt.width, newTxt.height);
                // The Image is shown only once a sprite has been assigned.
                profileImg.enabled = true;
            }
            else
            {
                rectContainer.sizeDelta = new Vector2(50, 50);
            }
        }
        www.Dispose();
    }
}
