/*
 * Controls the options panel of the Registros scene. Its fifth and sixth children are wired once
 * in Awake to open the delete warning and to return to Inicio. On the warning panel, the fifth
 * child confirms by calling EliminarRegistros and the sixth only hides the warning.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpcionesRegistrosGenerales : MonoBehaviour
{
    public CambiarEscena CambiarEscenaScript;
    public EliminacionRegistros EliminacionRegistrosScript;

    public GameObject panelOpcionesGenerales;
    public GameObject panelAdvertenciaEliminarRegistros;

    public Button eliminarRegistrosBtn;


    void Awake()
    {
        panelOpcionesGenerales.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(MostrarAdvertenciaEliminarRegistros);
        panelOpcionesGenerales.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(IrAInicio);
    }

    public void MostrarPanelOpciones()
    {
        panelOpcionesGenerales.SetActive(true);
    }

    public void CerrarPanelOpciones()
    {
        panelOpcionesGenerales.SetActive(false);
    }

    public void IrAInicio()
    {
        this.CambiarEscenaScript.CambiarEscenaA("Inicio");
    }

    /// <summary>
    /// Both warning buttons are cleared before rewiring because this runs on every opening;
    /// otherwise, repeated openings would stack listeners and run the delete several times per
    /// click. The options panel is hidden while the warning shows.
    /// </summary>
    public void MostrarAdvertenciaEliminarRegistros()
    {
        panelAdvertenciaEliminarRegistros.transform.GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
        panelAdvertenciaEliminarRegistros.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(EliminacionRegistrosScript.EliminarRegistros);
        panelAdvertenciaEliminarRegistros.transform.GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
        panelAdvertenciaEliminarRegistros.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(this.CerrarPanelAdvertencia);

        this.panelOpcionesGenerales.SetActive(false);
        this.panelAdvertenciaEliminarRegistros.SetActive(true);
    }

    private void CerrarPanelAdvertencia()
    {
        this.panelAdvertenciaEliminarRegistros.SetActive(false);
    }
}
