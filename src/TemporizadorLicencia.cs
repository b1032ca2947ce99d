/*
 * Produces the countdown and message texts for the license notice. Awake loads the trial start
 * date from PlayerPrefs, or stores now if none exists. EstadosLicencia then either starts one of
 * the coroutines or calls a fixed-message method for an expired state. The coroutines re-evaluate
 * once per second and stop when their state no longer applies, partly by reading
 * EstadosLicenciaScript.licenciaEsGratuita.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TemporizadorLicencia : MonoBehaviour
{
    public CambiarEscena CambiarEscenaScript;
    public EstadosLicencia EstadosLicenciaScript;
    public Text tiempoRestanteText;
    private DateTime fechaInicial;
    private DateTime ahora;
    private string ahoraFormateado;

    public void Awake()
    {
        ahora = DateTime.Now;
        ahoraFormateado = ahora.ToString("dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);

        try
        {
            // If the stored start date cannot be parsed, the FormatException is logged and
            // fechaInicial keeps its default DateTime value.
            if (PlayerPrefs.HasKey("fechaInicioLicencia"))
            {
                fechaInicial = DateTime.ParseExact(PlayerPrefs.GetString("fechaInicioLicencia"), "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
            }
            else
            {
                fechaInicial = ahora;
                PlayerPrefs.SetString("fechaInicioLicencia", ahoraFormateado);
            }
        }
        catch (FormatException ex)
        {
            Debug.Log(ex);
        }

    }

    public IEnumerator TemporizadorEnGratuitaIniciada()
    {
        while (true)
        {
            // The trial ends 15 days after fechaInicial. A start 3 days and 2 hours ago leaves 11
            // days 22 hours, shown as "11 días, 22:00:00". The loop also stops once
            // EstadosLicencia has marked the license as not free.
            TimeSpan tiempoRestante = fechaInicial.AddDays(15) - DateTime.Now;

            if (tiempoRestante.TotalSeconds <= 0 || (EstadosLicenciaScript.licenciaEsGratuita == false && tiempoRestante.TotalDays <= 15))
            {
                break;
            }
            else
            {
                int dias = tiempoRestante.Days;
                int horas = tiempoRestante.Hours;
                int minutos = tiempoRestante.Minutes;
                int segundos = tiempoRestante.Seconds;

                string tiempoRestanteString = string.Format("{0} días, {1:00}:{2:00}:{3:00}", dias, horas, minutos, segundos);
                tiempoRestanteText.text = "Quedan <size=36><color=#F1C80B>" + tiempoRestanteString + "</color></size> para que expire tu prueba gratis.\nPara seguir disfrutando de todas las funciones por más tiempo, adquirí tu licencia ahora.";
                yield return new WaitForSeconds(1f);
            }
        }
    }

    public void TemporizadorEnGratuitaVencida()
    {
        tiempoRestanteText.text = "Tu prueba gratuita llegó a su fin.\nPara seguir disfrutando de todas las funciones por más tiempo, adquirí tu licencia ahora.";
    }

    /// <summary>
    /// Changes no text; it only re-checks once per second and exits at expiry, when 15 days or
    /// fewer remain, or when the license is marked free.
    /// </summary>
    public IEnumerator TemporizadorEnPremiumIniciado(DateTime fechaFinalLicencia)
    {
        while (true)
        {
            DateTime ahora = DateTime.Now;
            DateTime ahoraFormateado = DateTime.ParseExact(ahora.ToString("dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture), "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
            TimeSpan tiempoRestante = fechaFinalLicencia - ahoraFormateado;
            
            if ((tiempoRestante.TotalSeconds <= 0 || (EstadosLicenciaScript.licenciaEsGratuita == true || tiempoRestante.TotalDays <= 15)))
            {
                break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public IEnumerator TemporizadorEnPremiumPorVencer(DateTime fechaFinalLicencia)
    {
        while (true)
        {
            DateTime ahora = DateTime.Now;
            DateTime ahoraFormateado = DateTime.ParseExact(ahora.ToString("dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture), "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
            TimeSpan tiempoRestante = fechaFinalLicencia - ahoraFormateado;
            Debug.Log(tiempoRestante);
            // Runs only while under 15 days remain and exits at expiry. 5 days 3 hours left shows
            // "5 días, 03:00:00".
            if (tiempoRestante.TotalSeconds <= 0 || tiempoRestante.TotalDays >= 15)
            {
                break;
            }
            else
            {
                int dias = tiempoRestante.Days;
                int horas = tiempoRestante.Hours;
                int minutos = tiempoRestante.Minutes;
                int segundos = tiempoRestante.Seconds;

                string tiempoRestanteString = string.Format("{0} días, {1:00}:{2:00}:{3:00}", dias, horas, minutos, segundos);
                tiempoRestanteText.text = "A tu licencia premium le quedan <size=36><color=#F1C80B>" + tiempoRestanteString + "</color></size> antes de expirar.\nPara seguir disfrutando de todas las funciones por más tiempo, renová tu licencia.";

                yield return new WaitForSeconds(1f);
            }
        }
    }

    public void TemporizadorEnPremiumVencida()
    {
        tiempoRestanteText.text = "Tu licencia premium llegó a su fin.\nPara seguir disfrutando de todas las funciones, adquirí una nueva licencia ahora.";
    }
}
