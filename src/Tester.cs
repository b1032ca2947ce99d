/*
 * Test helpers that force each license state. Each one writes fixed dates into PlayerPrefs and
 * reloads "Inicio", where EstadosLicencia.Start classifies them again. The premium helpers set the
 * expiration to the start plus 90 days. LimpiarFechas deletes both keys, so the next load behaves
 * as a first run.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tester : MonoBehaviour
{
    public EstadosLicencia EstadosLicenciaScript;

    string inicio;
    string fin;
    public void LimpiarFechas()
    {
        PlayerPrefs.DeleteKey("fechaInicioLicencia");
        PlayerPrefs.DeleteKey("fechaVencimientoLicencia");
        SceneManager.LoadScene("Inicio");
    }

    public void ConsultarFechas()
    {
        Debug.Log("INICIO DE LA LICENCIA: " + PlayerPrefs.GetString("fechaInicioLicencia"));
        Debug.Log("FIN DE LA LICENCIA: " + PlayerPrefs.GetString("fechaVencimientoLicencia"));
    }

    public void ProbarEstadoLicenciaGratuitaIniciada()
    {
        inicio = "25/04/2023 09:14:09 PM";
        fin = null;
        PlayerPrefs.SetString("fechaInicioLicencia", inicio);
        PlayerPrefs.SetString("fechaVencimientoLicencia", fin);
        SceneManager.LoadScene("Inicio");
    }

    public void ProbarEstadoLicenciaGratuitaVencida()
    {
        // Leaves the stored expiration untouched, so this yields the expired-trial state only when
        // no expiration is already stored.
        inicio = "29/03/2023 08:47:10 PM";
        fin = null;
        PlayerPrefs.SetString("fechaInicioLicencia", inicio);
        SceneManager.LoadScene("Inicio");
    }

    public void ProbarEstadoLicenciaPremiumIniciada()
    {
        inicio = "27/05/2023 00:31:00 AM";
        PlayerPrefs.SetString("fechaInicioLicencia", inicio);

        DateTime couponDate = DateTime.ParseExact(PlayerPrefs.GetString("fechaInicioLicencia"), "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
        // The expiration is always the start plus 90 days; which premium state results depends on
        // how far that lies from the current time when the scene loads.
        fin = couponDate.AddDays(90).ToString("dd/MM/yyyy hh:mm:ss tt");
        PlayerPrefs.SetString("fechaVencimientoLicencia", fin);
        SceneManager.LoadScene("Inicio");
    }

    public void ProbarEstadoLicenciaPremiumPorVencer()
    {
        inicio = "24/02/2023 11:58:00 PM";
        PlayerPrefs.SetString("fechaInicioLicencia", inicio);

        DateTime couponDate = DateTime.ParseExact(PlayerPrefs.GetString("fechaInicioLicencia"), "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
        fin = couponDate.AddDays(90).ToString("dd/MM/yyyy hh:mm:ss tt");
        PlayerPrefs.SetString("fechaVencimientoLicencia", fin);
        SceneManager.LoadScene("Inicio");
    }

    public void ProbarEstadoLicenciaPremiumVencida()
    {
        inicio = "01/01/2023 00:00:00 AM";
        PlayerPrefs.SetString("fechaInicioLicencia", inicio);

        DateTime couponDate = DateTime.ParseExact(PlayerPrefs.GetString("fechaInicioLicencia"), "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
        fin = couponDate.AddDays(90).ToString("dd/MM/yyyy hh:mm:ss tt");
        PlayerPrefs.SetString("fechaVencimientoLicencia", fin);
        SceneManager.LoadScene("Inicio");
    }
}
