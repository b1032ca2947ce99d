/*
 * Keeps the logged-in employee's full name in PlayerPrefs under 'sesionIniciada-nombre', where
 * EliminacionRegistros reads it, and deletes that key on logout.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SesionActiva : MonoBehaviour
{
    private string escenaActual;

    /// <summary>
    /// PlayerPrefs.Save writes the name out right away instead of waiting for the application to
    /// quit.
    /// </summary>
    public void GuardarDatosSesion(string nombre)
    {
        this.escenaActual = SceneManager.GetActiveScene().name;

        PlayerPrefs.SetString("sesionIniciada-nombre", nombre);
        PlayerPrefs.Save();
    }

    public void VaciarDataSesionIniciada()
    {
        try
        {
            if (PlayerPrefs.GetString("sesionIniciada-nombre") != null)
            {
                PlayerPrefs.DeleteKey("sesionIniciada-nombre");
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

}
