/*
 * Shows or hides a bell icon with its background objects, and makes the icon's button toggle a
 * notification on screen. MostrarNotificacion has InstanciaNotificacion build the notification,
 * then rewires the icon. From then on, clicks alternate between OcultarNotificacion and
 * RemostrarNotificacion. Each step clears the button's runtime listeners before adding the next
 * handler, so one toggle handler runs per click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class CampanaNotificacion : MonoBehaviour{
    public InstanciaNotificacion InstanciaNotificacionScript;

    public GameObject[] fondosCampana;
    public GameObject iconoCampana;

    void Start()
    {
        // Removes runtime listeners already on the icon's button; LecturaNotificaciones later adds
        // its own handler here.
        iconoCampana.GetComponent<Button>().onClick.RemoveAllListeners();
    }

    public void MostrarCampana()
    {
        foreach (GameObject fondo in fondosCampana){
            fondo.SetActive(true);
        }

        iconoCampana.SetActive(true);
    }
    public void OcultarCampana()
    {
        foreach (GameObject fondo in fondosCampana){
            fondo.SetActive(false);
        }
        
        iconoCampana.SetActive(false);
    }

    public void MostrarNotificacion(string notificacion, string redireccion)
    {
        InstanciaNotificacionScript.InstanciarNotificacion(notificacion, redireccion);

        iconoCampana.GetComponent<Button>().onClick.RemoveAllListeners();
        iconoCampana.GetComponent<Button>().onClick.AddListener(OcultarNotificacion);
    }

    void OcultarNotificacion()
    {
        // Hides the container's child at index 1; because InstanciaNotificacion appends each new
        // entry as the last child, this is the new notification only when exactly one child
        // precedes it.
        GameObject notificacionGO = InstanciaNotificacionScript.prefabContainer.transform.GetChild(1).gameObject;

        notificacionGO.SetActive(false);

        iconoCampana.GetComponent<Button>().onClick.RemoveAllListeners();
        // The lambda captures this specific object, so the next click re-shows the same
        // notification that was hidden.
        iconoCampana.GetComponent<Button>().onClick.AddListener(()=>RemostrarNotificacion(notificacionGO));
    }
    void RemostrarNotificacion(GameObject notificacionGO)
    {
        notificacionGO.SetActive(true);

        iconoCampana.GetComponent<Button>().onClick.RemoveAllListeners();
        iconoCampana.GetComponent<Button>().onClick.AddListener(OcultarNotificacion);
    }
}
