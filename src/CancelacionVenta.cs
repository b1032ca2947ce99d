/*
 * Shows a confirmation panel in place of the general options panel when a sale is abandoned. The
 * button at child 4 reloads the "Fichaje" scene, starting it over, and the button at child 5 only
 * hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CancelacionVenta : MonoBehaviour
{
    public GameObject panelOpcionesGenerales;
    public GameObject panelCancelarVenta;

    public void MostrarPanelCancelarVenta()
    {
        Button aceptarBtn = panelCancelarVenta.transform.GetChild(5).GetComponent<Button>();
        // Listeners are cleared before each is added, so reopening the panel never stacks a second
        // handler on either button.
        aceptarBtn.onClick.RemoveAllListeners();
        aceptarBtn.onClick.AddListener(CerrarPanelCancelarVenta);
        Button cancelarBtn = panelCancelarVenta.transform.GetChild(4).GetComponent<Button>();
        cancelarBtn.onClick.RemoveAllListeners();
        cancelarBtn.onClick.AddListener(CancelarVenta);

        panelOpcionesGenerales.SetActive(false);
        panelCancelarVenta.SetActive(true);
    }

    private void CancelarVenta()
    {
        SceneManager.LoadScene("Fichaje");
    }

    private void CerrarPanelCancelarVenta()
    {
        panelCancelarVenta.SetActive(false);
    }
}
