/*
 * Opens and closes the general options panel, and in Start binds three of its buttons by child
 * position: index 4 opens wholesaler selection and is enabled only when the Mayoristas table has
 * rows, index 5 opens sale cancellation, and index 6 loads the "Inicio" scene. The panel's child
 * order has to match these indices for the right buttons to be bound.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpcionesGeneralesFichaje : MonoBehaviour
{
    public CambiarEscena CambiarEscenaScript;
    public CancelacionVenta CancelacionVentaScript;
    public SeleccionDeMayorista SeleccionDeMayoristaScript;
    public GameObject panelOpcsGenerales;

    public void AbrirPanelOpcsGenerales()
    {
        panelOpcsGenerales.SetActive(true);
    }

    public void CerrarPanelOpcsGenerales()
    {
        panelOpcsGenerales.SetActive(false);
    }

    void Start()
    {
        /**     BTN OPCIÓN MAYORISTA     **/
        Button botonMayorista = panelOpcsGenerales.transform.GetChild(4).GetComponent<Button>();
        // The database is checked once, here; this class never re-evaluates it afterwards.
        botonMayorista.interactable = SeleccionDeMayoristaScript.ExistenMayoristas();

        botonMayorista.onClick.RemoveAllListeners();
        botonMayorista.onClick.AddListener(SeleccionDeMayoristaScript.MostrarPanelSeleccionMayoristas);

        /**     BTN OPCIÓN CANCELAR VENTA     **/
        Button botonCancelarVenta = panelOpcsGenerales.transform.GetChild(5).GetComponent<Button>();
        botonCancelarVenta.onClick.RemoveAllListeners();
        botonCancelarVenta.onClick.AddListener(CancelacionVentaScript.MostrarPanelCancelarVenta);

        /**     BTN OPCIÓN IR A INICIO     **/
        Button botonIrInicio = panelOpcsGenerales.transform.GetChild(6).GetComponent<Button>();
        botonIrInicio.onClick.RemoveAllListeners();
        botonIrInicio.onClick.AddListener(() => CambiarEscenaScript.CambiarEscenaA("Inicio"));
    }
}
