/*
 * Opens the general options panel of the merchandise screen and binds three of its child buttons
 * each time it opens. Child 4 opens the create panel, child 5 reads the records and child 6 loads
 * the "Inicio" scene. Listeners are removed before being added, so repeated openings do not stack
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class OpcionesGeneralesMercaderia : MonoBehaviour
{
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public CreacionMercaderia CreacionMercaderiaScript;
    public LecturaDeRegistros LecturaDeRegistrosScript;

    public GameObject panelOpcionesGenerales;

    public void MostrarOpcionesGenerales()
    {
        panelOpcionesGenerales.SetActive(true);
        // Buttons are found by child index, so reordering the panel's children changes which
        // action each button runs.
        panelOpcionesGenerales.transform.GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
        panelOpcionesGenerales.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(CreacionMercaderiaScript.MostrarPanelCrearMercaderia);

        panelOpcionesGenerales.transform.GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
        panelOpcionesGenerales.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(VerRegistros);

        panelOpcionesGenerales.transform.GetChild(6).GetComponent<Button>().onClick.RemoveAllListeners();
        panelOpcionesGenerales.transform.GetChild(6).GetComponent<Button>().onClick.AddListener(VolverAlInicio);
    }
    public void CerrarPanelOpcionesGenerales()
    {
        panelOpcionesGenerales.SetActive(false);
    }
    void VerRegistros()
    {
        LecturaDeRegistrosScript.LeerRegistros();
    }
    void VolverAlInicio()
    {
        CambiarEscenaScript.CambiarEscenaA("Inicio");
    }
}
