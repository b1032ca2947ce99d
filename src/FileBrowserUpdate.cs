using System.Collections;
using System.Collections.Generic;
using AnotherFileBrowser.Windows;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class FileBrowserUpdate : MonoBehaviour
{
    public RawImage rawImage;

    /// <summary>
    /// The callback gets the chosen path and loads it through UnityWebRequest, which reads a local
    /// path as a file address.
    /// </summary>
    public void OpenFileBrowser()
    {
        var bp = new BrowserProperties();
        bp.title = "Elige la imagen a utilizar como icono de tu tienda";
        bp.filter = "Archivos de imagen (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png";
        bp.filterIndex = 0;

        new AnotherFileBrowser.Windows.FileBrowser().OpenFileBrowser(bp, path =>
        {
            StartCoroutine(LoadImage(path));
        });
    }

    IEnumerator LoadImage(string path)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(path))
        {
            yield return uwr.SendWebRequest();
            
            // Every failure is logged, an image that cannot be decoded too. On success the texture
            // replaces the image's current one.
            if (uwr.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(uwr.error);
            }
            else
            {
                // TRAER LA TEXTURA DENTRO DE LA APP
                Texture2D t = DownloadHandlerTexture.GetContent(uwr);
                rawImage.texture = t;
            }
        }
    }
}
