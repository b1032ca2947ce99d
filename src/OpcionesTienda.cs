/*
 * Loads the store's option modes from PlayerPrefs into toggles and public flags, lets the user
 * edit them on a panel, and on accept writes them back. Accepting also applies dollarization and
 * commission, logs those changes and switches window mode. Awake first seeds missing keys with
 * defaults, then reads each stored int (0 off, anything else on) into both the flag and its
 * toggle. Start wires the exit and accept buttons, plus the two toggles that show or hide their
 * value fields. AceptarOpciones ends by reloading the "Inicio" scene, which is also what the exit
 * button does.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OpcionesTienda : MonoBehaviour
{
    public InicioDeSesion InicioDeSesionScript;
    public Dolarizacion DolarizacionScript;
    public ComisionEquitativa ComisionEquitativaScript;
    public CreacionDeRegistros CreacionDeRegistrosScript;

    public GameObject panelOpcionesTienda;
    public Button aceptarOpcionesBtn;

    public GameObject panelActivacionLicencia;

    //toggles
    public Toggle modoSeguridadToggle;
    public Toggle modoNocturnoToggle;
    public Toggle modoRedondeoToggle;
    public Toggle modoDolarizacionToggle;
    public Toggle modoComisionToggle;
    public Toggle modoVentanaToggle;


    //estados de modos
    public bool MODO_SEGURO_ACTIVADO;
    public bool MODO_NOCTURNO_ACTIVADO;
    public bool MODO_REDONDEO_ACTIVADO;
    public bool MODO_DOLARIZACION_ACTIVADO;
    public bool MODO_COMISION_ACTIVADO;
    public bool MODO_VENTANA_ACTIVADO;

    //input fields
    public InputField valorDolarizacionIF;
    public InputField valorComisionIF;

    private void Awake()
    {
        // Must run before the reads below: GetInt returns 0 for a missing key, so without seeding,
        // the modes whose default is 1 (seguro, nocturno, ventana) would load as off on first run.
        VerificarExistenciaModos();
        int modoSeguroEstado = PlayerPrefs.GetInt("MODO_SEGURO_ESTADO");
        int modoNocturnoEstado = PlayerPrefs.GetInt("MODO_NOCTURNO_ESTADO");
        int modoRedondeoEstado = PlayerPrefs.GetInt("MODO_REDONDEO_ESTADO");
        int modoDolarizacionEstado = PlayerPrefs.GetInt("MODO_DOLARIZACION_ESTADO");
        int modoComisionEstado = PlayerPrefs.GetInt("MODO_COMISION_ESTADO");
        int modoVentanaEstado = PlayerPrefs.GetInt("MODO_VENTANA_ESTADO");

        if (modoSeguroEstado == 0)
        {
            MODO_SEGURO_ACTIVADO = false;
            modoSeguridadToggle.isOn = false;
        }
        else
        {
            MODO_SEGURO_ACTIVADO = true;
            modoSeguridadToggle.isOn = true;
        }

        if (modoNocturnoEstado == 0)
        {
            MODO_NOCTURNO_ACTIVADO = false;
            modoNocturnoToggle.isOn = false;
        }
        else
        {
            MODO_NOCTURNO_ACTIVADO = true;
            modoNocturnoToggle.isOn = true;
        }

        if (modoRedondeoEstado == 0)
        {
            MODO_REDONDEO_ACTIVADO = false;
            modoRedondeoToggle.isOn = false;
        }
        else
        {
            MODO_REDONDEO_ACTIVADO = true;
            modoRedondeoToggle.isOn = true;
        }

        // Dollarization and commission also show or hide their value fields, so each field starts
        // in step with its toggle; the listeners added in Start then flip visibility on every
        // change.
        if (modoDolarizacionEstado == 0)
        {
            valorDolarizacionIF.gameObject.SetActive(false);
            MODO_DOLARIZACION_ACTIVADO = false;
            modoDolarizacionToggle.isOn = false;
        }
        else
        {
            valorDolarizacionIF.gameObject.SetActive(true);
            MODO_DOLARIZACION_ACTIVADO = true;
            modoDolarizacionToggle.isOn = true;
        }

        if (modoComisionEstado == 0)
        {
            valorComisionIF.gameObject.SetActive(false);
            MODO_COMISION_ACTIVADO = false;
            modoComisionToggle.isOn = false;
        }
        else
        {
            valorComisionIF.gameObject.SetActive(true);
            MODO_COMISION_ACTIVADO = true;
            modoComisionToggle.isOn = true;
        }

        if (modoVentanaEstado == 0)
        {
            MODO_VENTANA_ACTIVADO = false;
            modoVentanaToggle.isOn = false;
        }
        else
        {
            MODO_VENTANA_ACTIVADO = true;
            modoVentanaToggle.isOn = true;
        }
    }

    /// <summary>
    /// Writes a default only for an absent key, so stored choices are never overwritten. Seguro,
    /// nocturno and ventana default to on; redondeo, dolarizacion and comision default to off; both
    /// stored values default to "1".
    /// </summary>
    private void VerificarExistenciaModos()
    {
        if (!PlayerPrefs.HasKey("MODO_SEGURO_ESTADO"))
        {
            PlayerPrefs.SetInt("MODO_SEGURO_ESTADO", 1);
        }

        if (!PlayerPrefs.HasKey("MODO_NOCTURNO_ESTADO"))
        {
            PlayerPrefs.SetInt("MODO_NOCTURNO_ESTADO", 1);
        }

        if (!PlayerPrefs.HasKey("MODO_REDONDEO_ESTADO"))
        {
            PlayerPrefs.SetInt("MODO_REDONDEO_ESTADO", 0);
        }

        if (!PlayerPrefs.HasKey("MODO_DOLARIZACION_ESTADO"))
        {
            PlayerPrefs.SetInt("MODO_DOLARIZACION_ESTADO", 0);
        }

        if (!PlayerPrefs.HasKey("VALOR_DOLAR"))
        {
            PlayerPrefs.SetString("VALOR_DOLAR", "1");
        }

        if (!PlayerPrefs.HasKey("MODO_COMISION_ESTADO"))
        {
            PlayerPrefs.SetInt("MODO_COMISION_ESTADO", 0);
        }

        if (!PlayerPrefs.HasKey("VALOR_COMISION"))
        {
            PlayerPrefs.SetString("VALOR_COMISION", "1");
        }

        if (!PlayerPrefs.HasKey("MODO_VENTANA_ESTADO"))
        {
            PlayerPrefs.SetInt("MODO_VENTANA_ESTADO", 1);
        }
    }

    /// <summary>
    /// Start runs after Awake, so Awake's isOn assignments happen before the listeners below exist
    /// and do not flip the value fields.
    /// </summary>
    void Start()
    {
        try
        {
            // The exit button is found by position as the panel's second child, so reordering the
            // hierarchy changes what is found. If no Button is there, AddListener throws and the
            // catch only logs it, skipping all remaining wiring.
            Button botonSalir = panelOpcionesTienda.transform.GetChild(1).GetComponent<Button>();
            // RemoveAllListeners clears only listeners added by script (persistent inspector ones
            // stay), so repeated Start calls don't stack handlers.
            botonSalir.onClick.RemoveAllListeners();
            botonSalir.onClick.AddListener(CerrarPanelOpcionesTienda);

            // The handlers ignore isOn and just invert the field's active state, so they stay
            // correct only while field visibility and toggle start in step, as Awake arranges.
            modoDolarizacionToggle.onValueChanged.AddListener((isOn) =>
            {
                SwitchearInputDolarizacion();
            });

            modoComisionToggle.onValueChanged.AddListener((isOn) =>
            {
                SwitchearInputComision();
            });

            // After Awake's seeding these keys exist, so the "1" branches act only as a fallback.
            if (PlayerPrefs.HasKey("VALOR_DOLAR"))
            {
                valorDolarizacionIF.text = PlayerPrefs.GetString("VALOR_DOLAR");
            }
            else
            {
                valorDolarizacionIF.text = "1";
            }

            if (PlayerPrefs.HasKey("VALOR_COMISION"))
            {
                valorComisionIF.text = PlayerPrefs.GetString("VALOR_COMISION");
            }
            else
            {
                valorComisionIF.text = "1";
            }

            aceptarOpcionesBtn.onClick.RemoveAllListeners();
            aceptarOpcionesBtn.onClick.AddListener(AceptarOpciones);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

    }

    /// <summary>
    /// Refreshes five toggles from stored values (the window toggle is not refreshed), hides the
    /// session front panel and the licence panel, then shows the options panel. When an assignment
    /// here changes the dollarization or commission toggle, its listener fires and flips the
    /// matching field.
    /// </summary>
    public void MostrarPanelOpcionesTienda()
    {
        modoSeguridadToggle.isOn = PlayerPrefs.GetInt("MODO_SEGURO_ESTADO") == 1;
        modoNocturnoToggle.isOn = PlayerPrefs.GetInt("MODO_NOCTURNO_ESTADO") == 1;
        modoRedondeoToggle.isOn = PlayerPrefs.GetInt("MODO_REDONDEO_ESTADO") == 1;
        modoDolarizacionToggle.isOn = PlayerPrefs.GetInt("MODO_DOLARIZACION_ESTADO") == 1;
        modoComisionToggle.isOn = PlayerPrefs.GetInt("MODO_COMISION_ESTADO") == 1;

        InicioDeSesionScript.panelFrontal.SetActive(false);
        panelActivacionLicencia.SetActive(false);
        panelOpcionesTienda.SetActive(true);
    }

    /// <summary>
    /// Reloading the scene discards toggle edits that were not accepted, because nothing is written
    /// to PlayerPrefs on this path; Awake then reloads the stored state.
    /// </summary>
    private void CerrarPanelOpcionesTienda()
    {
        SceneManager.LoadScene("Inicio");
    }

    private void SwitchearInputDolarizacion()
    {
        valorDolarizacionIF.gameObject.SetActive(!valorDolarizacionIF.gameObject.activeSelf);
    }

    private void SwitchearInputComision()
    {
        valorComisionIF.gameObject.SetActive(!valorComisionIF.gameObject.activeSelf);
    }

    /// <summary>
    /// operador names the logged-in user for the log entries, or "Anónimo" when no name is saved.
    /// It is read before the security block, which may clear the name, so entries in this same call
    /// still carry it.
    /// </summary>
    private void AceptarOpciones()
    {
        try
        {
            string nombreCompleto = PlayerPrefs.GetString("sesionIniciada-nombre");
            string operador = string.IsNullOrEmpty(nombreCompleto) ? "Anónimo" : nombreCompleto;

            if (modoSeguridadToggle.isOn)
            {
                PlayerPrefs.SetInt("MODO_SEGURO_ESTADO", 1);
                MODO_SEGURO_ACTIVADO = true;
            }
            else
            {
                PlayerPrefs.SetInt("MODO_SEGURO_ESTADO", 0);
                // Turning the safe mode off also clears the saved session name.
                PlayerPrefs.SetString("sesionIniciada-nombre", null);

                MODO_SEGURO_ACTIVADO = false;
            }

            if (modoNocturnoToggle.isOn)
            {
                PlayerPrefs.SetInt("MODO_NOCTURNO_ESTADO", 1);
                MODO_NOCTURNO_ACTIVADO = true;
            }
            else
            {
                PlayerPrefs.SetInt("MODO_NOCTURNO_ESTADO", 0);
                MODO_NOCTURNO_ACTIVADO = false;
            }

            if (modoRedondeoToggle.isOn)
            {
                PlayerPrefs.SetInt("MODO_REDONDEO_ESTADO", 1);
                MODO_REDONDEO_ACTIVADO = true;
            }
            else
            {
                PlayerPrefs.SetInt("MODO_REDONDEO_ESTADO", 0);
                MODO_REDONDEO_ACTIVADO = false;
            }

            // Dollarization is enabled only if the field parses as a double with the current
            // culture's number format. For example, "1250.5" stores mode 1, calls
            // Dolarizar(1250.5) and logs "'1250.5'"; empty or unparseable text leaves mode and
            // flag unchanged and logs nothing. An entry is written on every accept while the
            // toggle is on.
            if (modoDolarizacionToggle.isOn)
            {
                double valorDolarizado = 0;
                if (!string.IsNullOrEmpty(valorDolarizacionIF.text) && double.TryParse(valorDolarizacionIF.text, out valorDolarizado))
                {
                    PlayerPrefs.SetInt("MODO_DOLARIZACION_ESTADO", 1);
                    MODO_DOLARIZACION_ACTIVADO = true;
                    DolarizacionScript.Dolarizar(valorDolarizado);

                    string fechaRealizado = DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt");
                    string accion = "activó el modo dolarización a ";
                    string nuevoValor = "'" + valorDolarizacionIF.text + "'";
                    CreacionDeRegistrosScript.CrearRegistro(operador, accion, nuevoValor, fechaRealizado, "Opciones");
                }
            }
            else if (MODO_DOLARIZACION_ACTIVADO)
            {
                // Deactivation is stored and logged only when the flag was on, so accepting with
                // the mode already off writes no entry.
                PlayerPrefs.SetInt("MODO_DOLARIZACION_ESTADO", 0);
                MODO_DOLARIZACION_ACTIVADO = false;

                string fechaRealizado = DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt");
                string accion = "desactivó el modo dolarización ";
                string nuevoValor = "";
                CreacionDeRegistrosScript.CrearRegistro(operador, accion, nuevoValor, fechaRealizado, "Opciones");
            }

            // Same rules as dollarization; the logged value carries a "%" prefix, so "5" is
            // recorded as "'%5'".
            if (modoComisionToggle.isOn)
            {
                double valorComisionado = 0;
                if (!string.IsNullOrEmpty(valorComisionIF.text) && double.TryParse(valorComisionIF.text, out valorComisionado))
                {
                    PlayerPrefs.SetInt("MODO_COMISION_ESTADO", 1);
                    MODO_COMISION_ACTIVADO = true;
                    ComisionEquitativaScript.Comisionar(valorComisionado);

                    string fechaRealizado = DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt");
                    string accion = "activo el modo comisión a ";
                    string nuevoValor = "'%" + valorComisionIF.text + "'";
                    CreacionDeRegistrosScript.CrearRegistro(operador, accion, nuevoValor, fechaRealizado, "Opciones");
                }
            }
            else if (MODO_COMISION_ACTIVADO)
            {
                PlayerPrefs.SetInt("MODO_COMISION_ESTADO", 0);
                MODO_COMISION_ACTIVADO = false;

                string fechaRealizado = DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt");
                string accion = "desactivo el modo comisión";
                string nuevoValor = "";
                CreacionDeRegistrosScript.CrearRegistro(operador, accion, nuevoValor, fechaRealizado, "Opciones");
            }

            // Window mode on means Screen.fullScreen is set to false.
            if (modoVentanaToggle.isOn)
            {
                PlayerPrefs.SetInt("MODO_VENTANA_ESTADO", 1);
                MODO_VENTANA_ACTIVADO = true;
                Screen.fullScreen = false;
            }
            else
            {
                PlayerPrefs.SetInt("MODO_VENTANA_ESTADO", 0);
                MODO_VENTANA_ACTIVADO = false;
                Screen.fullScreen = true;
            }

            // Reached only if nothing above threw; on an exception the catch logs it, the panel
            // stays open, and changes stored before the failure are kept.
            CerrarPanelOpcionesTienda();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }
}
