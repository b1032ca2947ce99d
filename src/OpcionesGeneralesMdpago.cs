/*
 * Opens the general options panel of the payment-method scene. It binds the buttons at children 4,
 * 5 and 6 to creating a method, reading the activity log and returning to the Inicio scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;

public class OpcionesGeneralesMdpago : MonoBehaviour
{
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public CreacionMdepago CreacionMdepagoScript;
    public LecturaDeRegistros LecturaDeRegistrosScript;
    public GameObject panelOpcionesGenerales;

    public void MostrarOpcionesGenerales() {
        panelOpcionesGenerales.SetActive(true);
        // Each button is cleared before binding, so repeated openings do not stack handlers that
        // would fire an action more than once.
        panelOpcionesGenerales.transform.GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
        panelOpcionesGenerales.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(CreacionMdepagoScript.MostrarPanelCrearMedio);
        panelOpcionesGenerales.transform.GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
        panelOpcionesGenerales.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(VerRegistros);
        panelOpcionesGenerales.transform.GetChild(6).GetComponent<Button>().onClick.RemoveAllListeners();
        panelOpcionesGenerales.transform.GetChild(6).GetComponent<Button>().onClick.AddListener(VolverAlInicio);
    }

    public void CerrarPanelOpcionesGenerales() {
        panelOpcionesGenerales.SetActive(false);
    }

    private void VerRegistros() {
        LecturaDeRegistrosScript.LeerRegistros();
    }

    private void VolverAlInicio() {
        CambiarEscenaScript.CambiarEscenaA("Inicio");
    }
}
