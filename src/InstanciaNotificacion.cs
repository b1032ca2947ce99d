/*
 * Builds a notification entry from a prefab inside a container and writes the message into the
 * entry's third child. When a redirect string is given, clicking the entry opens it with
 * Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstanciaNotificacion : MonoBehaviour{
    public GameObject prefabContainer;
    public GameObject prefabNotificacion;

    public void InstanciarNotificacion(string notificacion, string redireccion)
    {
        GameObject prefabInstance = Instantiate(prefabNotificacion);

        // Passing false keeps the prefab's local layout relative to the container instead of its
        // world position.
        prefabInstance.transform.SetParent(prefabContainer.transform, false);

        prefabInstance.transform.GetChild(2).GetComponent<Text>().text = notificacion;

        if (!string.IsNullOrEmpty(redireccion))
        {
            prefabInstance.GetComponent<Button>().onClick.AddListener(()=>RedireccionarA(redireccion));
        }
    }
    void RedireccionarA(string redireccion)
    {
        Application.OpenURL(redireccion);
    }
}
