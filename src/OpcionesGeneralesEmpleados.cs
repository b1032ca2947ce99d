/*
 * Opens the general options panel and wires its buttons at children 4, 5 and 6 to creating an
 * employee, reading the activity records and returning to the Inicio scene. Listeners are cleared
 * before being added, so showing the panel repeatedly leaves one handler per button. Closing only
 * hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpcionesGeneralesEmpleados : MonoBehaviour
{
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public CreacionDeEmpleado CreacionDeEmpleadoScript;
    public LecturaDeRegistros LecturaDeRegistrosScript;

    public GameObject panelOpcionesGenerales;

    public void MostrarOpcionesGenerales()
    {
        panelOpcionesGenerales.SetActive(true);

        panelOpcionesGenerales.transform.GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
        panelOpcionesGenerales.transform.GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
        panelOpcionesGenerales.transform.GetChild(6).GetComponent<Button>().onClick.RemoveAllListeners();

        // The create button calls CreacionDeEmpleadoScript.MostrarPanelCrearEmpleado directly. The
        // other two buttons go through small private wrappers.
        panelOpcionesGenerales.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(CreacionDeEmpleadoScript.MostrarPanelCrearEmpleado);
        panelOpcionesGenerales.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(VerRegistros);
        panelOpcionesGenerales.transform.GetChild(6).GetComponent<Button>().onClick.AddListener(VolverAlInicio);
    }

    public void CerrarPanelOpcionesGenerales()
    {
        panelOpcionesGenerales.SetActive(false);
    }

    private void VerRegistros()
    {
        LecturaDeRegistrosScript.LeerRegistros();
    }

    private void VolverAlInicio()
    {
        CambiarEscenaScript.CambiarEscenaA("Inicio");
    }
}
