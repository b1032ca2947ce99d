/*
 * Shows a help panel for each store option. Six info buttons each pass a fixed key to
 * MostrarPanelInformacion, which fills the panel's title and body text and shows it in place of
 * the options panel. The 'entendido' button swaps back to the options panel, while the close
 * button leaves both by loading the start scene. OpcionesTiendaScript must have
 * panelOpcionesTienda set before any of these buttons is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class InformacionOpciones : MonoBehaviour
{
    public OpcionesTienda OpcionesTiendaScript;

    // Botones de información
    public Button seguridadInfoBtn;
    public Button nocturnoInfoBtn;
    public Button redondeoInfoBtn;
    public Button dolarizacionInfoBtn;
    public Button comisionInfoBtn;
    public Button ventanaInfoBtn;

    // Botones de acción
    public Button cerrarPanelBtn;
    public Button entendidoBtn;

    // Panel de información
    public GameObject panelInformacionOpcion;

    /// <summary>
    /// Clearing runtime listeners first means each button ends up with exactly one listener from
    /// this script; listeners set in the Inspector are not removed by RemoveAllListeners.
    /// </summary>
    private void Start()
    {
        // Remover los eventos de todos los botones de información
        seguridadInfoBtn.onClick.RemoveAllListeners();
        nocturnoInfoBtn.onClick.RemoveAllListeners();
        redondeoInfoBtn.onClick.RemoveAllListeners();
        dolarizacionInfoBtn.onClick.RemoveAllListeners();
        comisionInfoBtn.onClick.RemoveAllListeners();
        ventanaInfoBtn.onClick.RemoveAllListeners();
        // Y también los eventos de los botones de acción
        entendidoBtn.onClick.RemoveAllListeners();
        cerrarPanelBtn.onClick.RemoveAllListeners();


        // Agregar nuevos eventos para mostrar los paneles
        seguridadInfoBtn.onClick.AddListener(() => MostrarPanelInformacion("seguridad"));
        nocturnoInfoBtn.onClick.AddListener(() => MostrarPanelInformacion("nocturno"));
        redondeoInfoBtn.onClick.AddListener(() => MostrarPanelInformacion("redondeo"));
        dolarizacionInfoBtn.onClick.AddListener(() => MostrarPanelInformacion("dolarizacion"));
        comisionInfoBtn.onClick.AddListener(() => MostrarPanelInformacion("comision"));
        ventanaInfoBtn.onClick.AddListener(() => MostrarPanelInformacion("ventana"));

        entendidoBtn.onClick.AddListener(CerrarPanelInformacion);

        // The close button does not return to the options panel; it leaves the scene entirely.
        cerrarPanelBtn.onClick.AddListener(CerrarPaneles);
    }

    /// <summary>
    /// The key must match a case label exactly, including lowercase and the unaccented
    /// 'dolarizacion', as passed by the lambdas in Start.
    /// </summary>
    private void MostrarPanelInformacion(string opcion)
    {
        // The panel's child 1 holds the title and child 2 the body text; changing that order would
        // write the text into the wrong objects.
        Text tituloText = panelInformacionOpcion.transform.GetChild(1).GetComponent<Text>();
        Text informacionText = panelInformacionOpcion.transform.GetChild(2).GetComponent<Text>();

        // A key with no matching case leaves the texts from the previous click in place, yet the
        // panel is still shown below.
        switch (opcion)
        {
            case "seguridad":
                tituloText.text = "MODO SEGURO";
                informacionText.text = "Al desactivar este modo, el programa ya no solicitará iniciar sesión con email y contraseña al querer modificar las opciones de la tienda.\n\nPor otro lado, los registros (historial de cambios) se harán de manera anónima.";
                break;

            case "nocturno":
                tituloText.text = "MODO NOCTURNO";
                informacionText.text = "Activar o desactivar esta opción hará que el programe intercale visualmente entre un modo claro y un modo nocturno.\n\nEs una opción méramente estética.";
                break;

            case "redondeo":
                tituloText.text = "REDONDEAR PRECIOS";
                informacionText.text = "Activar este modo hará que en una venta, el total a cobrar se redondee hacia abajo o hacia arriba según corresponda.\n\nEsto eliminará la posibilidad de que existan decimales a la hora de vender.";
                break;

            case "dolarizacion":
                tituloText.text = "DOLARIZACIÓN";
                informacionText.text = "Al modificar la cotización del dólar, cambiará consigo el precio de toda la mercadería de la tienda, acorde al porcentaje de diferencia entre la valoración del dólar actual respecto al anterior.\nEjemplo: si un producto estaba registrado a $10.000 cotizando el dolar a $100, al cambiar el precio del dólar a $110, toda la mercadería aumentará en un 10% su valor, ya que fue el mismo porcentaje en el que se modificó el valor del dólar. De esta manera, el producto ahora valdrá $11.000";
                break;

            case "comision":
                tituloText.text = "COMISION EQUITATIVA";
                informacionText.text = "Si este modo está desactivado, cada empleado obtendrá su comision correspondiente al porcentaje establecido al momento de registrarlo en el sistema.\n\nCaso contrario, todos los empleados obtendrán un mismo porcentaje para calcular sus comisiones.";
                break;

            case "ventana":
                tituloText.text = "MODO VENTANA";
                informacionText.text = "Activar este modo hará que el programa se muestre en modo ventana.\nAl desactivarlo, se pondrá en pantalla completa.";
                break;
        }

        // Only one of the two panels is visible at a time: opening the info panel hides the
        // options panel, and CerrarPanelInformacion reverses both steps.
        OpcionesTiendaScript.panelOpcionesTienda.gameObject.SetActive(false);
        panelInformacionOpcion.SetActive(true);

    }

    private void CerrarPanelInformacion()
    {
        OpcionesTiendaScript.panelOpcionesTienda.gameObject.SetActive(true);
        panelInformacionOpcion.SetActive(false);
    }

    private void CerrarPaneles()
    {
        // Loading the scene discards both panels' state instead of toggling them back.
        SceneManager.LoadScene("inicio");
    }
}
