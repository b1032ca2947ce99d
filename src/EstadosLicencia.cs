/*
 * Decides at launch which of five license states applies and sets up the license notice to match.
 * Start reads the stored start and expiration dates from PlayerPrefs, storing "now" as the start
 * on first run. ConsultarEstadoLicencia parses the dates and ObtenerEstadoLicencia classifies them
 * against the instant captured in Awake. A switch then sets texts and licenciaCaducada and starts
 * the matching TemporizadorLicencia countdown or message. Without an expiration date the license
 * is a 15-day free trial; with one it is premium, and its last 15 days count as about to expire.
 */
using System;
using System.Globalization;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EstadosLicencia : MonoBehaviour
{
    public ActivacionLicencia ActivacionLicenciaScript;
    public TemporizadorLicencia TemporizadorLicenciaScript;
    public CambioDeSprites CambioDeSpritesScript;

    public enum EstadoLicencia { gratuitaIniciada, gratuitaVencida, premiumIniciada, premiumPorVencer, premiumVencida }

    public GameObject avisoLicencia;
    public Button comprarLicenciaBtn;
    public Button activarLicenciaBtn;
    public Text temporizadorEnunciadoTxt, msgBotonLicenciaTxt, tituloAvisoLicenciaTxt;

    /// <summary>
    /// Awake fixes "now" once and round-trips it through the stored date pattern, giving it the
    /// whole-second precision of dates read from PlayerPrefs. Every state decision compares against
    /// this single instant, not the live clock.
    /// </summary>
    private DateTime ahora;
    private string ahoraFormateado;
    private DateTime ahoraFormateadoDateTime;
    /// <summary>
    /// licenciaEsGratuita is set by ObtenerEstadoLicencia and read by the TemporizadorLicencia
    /// coroutines to stop countdowns that no longer apply.
    /// </summary>
    public bool licenciaCaducada, licenciaEsGratuita = true;

    private void Awake()
    {
        ahora = DateTime.Now;
        ahoraFormateado = ahora.ToString("dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
        ahoraFormateadoDateTime = DateTime.ParseExact(ahoraFormateado, "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
    }


    void Start()
    {
        string fechaInicioLicencia = null;
        string fechaVencimientoLicencia = null;

        // A missing or empty stored start date is treated as a first run, and the current instant
        // is recorded as the trial start.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("fechaInicioLicencia")) || !PlayerPrefs.HasKey("fechaInicioLicencia"))
        {
            PlayerPrefs.SetString("fechaInicioLicencia", ahoraFormateado);
            fechaInicioLicencia = ahoraFormateado;
        }
        else
        {
            fechaInicioLicencia = PlayerPrefs.GetString("fechaInicioLicencia");
        }


        // An empty or missing expiration date is passed on as null, which ObtenerEstadoLicencia
        // treats as the free trial.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("fechaVencimientoLicencia")))
        {
            fechaVencimientoLicencia = null;
            PlayerPrefs.SetString("fechaVencimientoLicencia", fechaVencimientoLicencia);
        }
        else
        {
            fechaVencimientoLicencia = PlayerPrefs.GetString("fechaVencimientoLicencia");
        }

        ConsultarEstadoLicencia(fechaInicioLicencia, fechaVencimientoLicencia);
    }

    public void ConsultarEstadoLicencia(string fechaInicioLicencia, string fechaVencimientoLicencia)
    {
        try
        {
            // Both dates must match the invariant-culture "dd/MM/yyyy hh:mm:ss tt" pattern. A
            // mismatch throws FormatException, which is caught below and skips all the UI setup
            // for this call.
            DateTime initialDate = DateTime.ParseExact(fechaInicioLicencia, "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
            DateTime? endDate = null;

            if (!string.IsNullOrEmpty(fechaVencimientoLicencia))
            {
                endDate = DateTime.ParseExact(fechaVencimientoLicencia, "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
            }

            EstadoLicencia estado = ObtenerEstadoLicencia(initialDate, endDate);

            switch (estado)
            {
                case EstadoLicencia.gratuitaIniciada:
                    licenciaCaducada = false;
                    StartCoroutine(TemporizadorLicenciaScript.TemporizadorEnGratuitaIniciada());
                    msgBotonLicenciaTxt.text = "COMPRAR LICENCIA";
                    tituloAvisoLicenciaTxt.text = "Prueba iniciada";
                    avisoLicencia.SetActive(true);
                    break;

                case EstadoLicencia.gratuitaVencida:
                    TemporizadorLicenciaScript.TemporizadorEnGratuitaVencida();
                    licenciaCaducada = true;
                    msgBotonLicenciaTxt.text = "COMPRAR LICENCIA";
                    tituloAvisoLicenciaTxt.text = "Prueba finalizada";
                    avisoLicencia.SetActive(true);
                    break;

                case EstadoLicencia.premiumIniciada:
                    licenciaCaducada = false;
                    avisoLicencia.SetActive(false);
                    // endDate is always set in the premium states, since only a non-null
                    // expiration leads to them.
                    if (endDate != null) StartCoroutine(TemporizadorLicenciaScript.TemporizadorEnPremiumIniciado(endDate.Value));
                    break;

                case EstadoLicencia.premiumPorVencer:
                    licenciaCaducada = false;
                    msgBotonLicenciaTxt.text = "RENOVAR LICENCIA";
                    tituloAvisoLicenciaTxt.text = "Licencia por vencer";
                    avisoLicencia.SetActive(true);
                    if (endDate != null) StartCoroutine(TemporizadorLicenciaScript.TemporizadorEnPremiumPorVencer(endDate.Value));
                    CambioDeSpritesScript.SwitchearPorEstadoLicencia();
                    break;

                case EstadoLicencia.premiumVencida:
                    TemporizadorLicenciaScript.TemporizadorEnPremiumVencida();
                    licenciaCaducada = true;
                    msgBotonLicenciaTxt.text = "RENOVAR LICENCIA";
                    tituloAvisoLicenciaTxt.text = "Licencia vencida";
                    avisoLicencia.SetActive(true);
                    CambioDeSpritesScript.SwitchearPorEstadoLicencia();
                    break;
            }
            CambioDeSpritesScript.SwitchearPorEstadoLicencia();
            // Only buttons whose GameObject is active at this moment get a handler, and clearing
            // first keeps repeated calls from stacking handlers.
            if (activarLicenciaBtn.gameObject.activeSelf)
            {
                activarLicenciaBtn.onClick.RemoveAllListeners(); activarLicenciaBtn.onClick.AddListener(() => { 
                    ActivacionLicenciaScript.MostrarFormularioActivacion(avisoLicencia); });
            }
            if (comprarLicenciaBtn.gameObject.activeSelf)
            {
                comprarLicenciaBtn.onClick.RemoveAllListeners(); comprarLicenciaBtn.onClick.AddListener(() => AbrirWebComprarLicencias());
            }
            
        }
        catch (FormatException ex)
        {
            Debug.Log(ex.Message);
        }
    }

    /// <summary>
    /// Also records whether the license is free as a side effect. With no expiration, a start 10
    /// days back gives gratuitaIniciada and 16 days back gives gratuitaVencida; exactly 15.0 days
    /// still counts as started. With an expiration, 30 days ahead gives premiumIniciada, 5 days
    /// ahead gives premiumPorVencer, and now or earlier gives premiumVencida.
    /// </summary>
    public EstadoLicencia ObtenerEstadoLicencia(DateTime fechaInicioLicencia, DateTime? fechaVencimientoLicencia = null)
    {
        if (fechaVencimientoLicencia == null)
        {
            licenciaEsGratuita = true;
            TimeSpan diferencia = ahoraFormateadoDateTime - fechaInicioLicencia;

            if (diferencia.TotalDays <= 15)
            {
                Debug.Log("Estado: gratuitaIniciada");
                return EstadoLicencia.gratuitaIniciada;
            }
            else
            {
                Debug.Log("Estado: gratuitaVencida");
                return EstadoLicencia.gratuitaVencida;
            }
        }
        else
        {
            licenciaEsGratuita = false;
            // Round-trips the expiration through the stored pattern, dropping any fraction of a
            // second so that it matches the precision of ahoraFormateadoDateTime.
            string fechaFormateada = fechaVencimientoLicencia.Value.ToString("dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
            DateTime fechaFinalLimpia = DateTime.ParseExact(fechaFormateada, "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
            TimeSpan tiempoRestante = fechaFinalLimpia - ahoraFormateadoDateTime;

            if (tiempoRestante.TotalSeconds <= 0)
            {
                Debug.Log("Estado: premiumVencida");
                return EstadoLicencia.premiumVencida;
            }
            else if (tiempoRestante.TotalSeconds > 0 && tiempoRestante.TotalDays <= 15)
            {
                Debug.Log("Estado: premiumPorVencer");
                return EstadoLicencia.premiumPorVencer;
            }
            else
            {
                Debug.Log("Estado: premiumIniciada");
                return EstadoLicencia.premiumIniciada;
            }
        }
    }


    private void AbrirWebComprarLicencias()
    {
        // The purchase page opens only when a network interface reports itself available;
        // otherwise the attempt is just logged.
        if (NetworkInterface.GetIsNetworkAvailable())
            Application.OpenURL("https://licencias.example/licencias.html");
        else
            Debug.Log("No estás conectado a internet");
    }
}
