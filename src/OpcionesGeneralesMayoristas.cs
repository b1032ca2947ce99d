/*
 * Controls the general options panel for wholesalers. The panel starts hidden, and showing it
 * rewires its close, create-wholesaler, view-logs and back-to-start buttons.
 */
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;

public class OpcionesGeneralesMayoristas : MonoBehaviour
{
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public LecturaDeRegistros LecturaDeRegistrosScript;
    public CreacionMayorista CreacionMayoristaScript;


    public GameObject panelOpcionesGenerales;
    /// <summary>
    /// Hidden in Awake so the panel is already off before any Start runs.
    /// </summary>
    private void Awake()
    {
        panelOpcionesGenerales.SetActive(false);
    }

    public void MostrarOpcionesGenerales()
    {
        panelOpcionesGenerales.SetActive(true);

        // Buttons are found by child index 3 to 6 and cleared before wiring, so repeated opens
        // never add duplicate handlers.
        Button Cerrar = panelOpcionesGenerales.transform.GetChild(3).GetComponent<Button>();
        Cerrar.onClick.RemoveAllListeners();
        Cerrar.onClick.AddListener(CerrarPanelOpcionesGenerales);

        Button CrearMayoristaBtn = panelOpcionesGenerales.transform.GetChild(4).GetComponent<Button>();
        CrearMayoristaBtn.onClick.RemoveAllListeners();
        // The create panel's opener in turn calls CerrarPanelOpcionesGenerales, so this panel
        // closes when the form appears.
        CrearMayoristaBtn.onClick.AddListener(CreacionMayoristaScript.MostrarPanelCrearMayorista);

        Button VerRegistrosBtn = panelOpcionesGenerales.transform.GetChild(5).GetComponent<Button>();
        VerRegistrosBtn.onClick.RemoveAllListeners();
        VerRegistrosBtn.onClick.AddListener(VerRegistros);

        Button VolverAlInicioBtn = panelOpcionesGenerales.transform.GetChild(6).GetComponent<Button>();
        VolverAlInicioBtn.onClick.RemoveAllListeners();
        VolverAlInicioBtn.onClick.AddListener(VolverAlInicio);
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
