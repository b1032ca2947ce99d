/*
 * Shows one introduction panel at a time and moves the slider indicator to match.
 * FinalizarIntroduccion marks the introduction as done, records the licence start time and
 * switches to the "Inicio" scene.
 */
using System.Globalization;
using UnityEngine;

public class NavegacionPaneles : MonoBehaviour
{
    public CambiarEscena CambiarEscenaScript;
    public EstadoIntroduccion EstadoIntroduccionScript;
    public SliderIndicador SliderIndicador;

    public GameObject[] Paneles;

    /// <summary>
    /// Activates only the panel at numeroPanel and deactivates all others; an index outside the
    /// array hides every panel, yet the slider still receives it.
    /// </summary>
    public void AbrirPanel(int numeroPanel)
    {
        for (int i = 0; i < Paneles.Length; i++)
        {
            if (i != numeroPanel)
            {
                Paneles[i].SetActive(false);
            }
            else
            {
                Paneles[i].SetActive(true);
            }
        }

        SliderIndicador.CambiarSlider(numeroPanel);
    }

    //cambiar estado de introduccion al valor final, guardar la fecha de finalizacion e inicio de licencia
    public void FinalizarIntroduccion()
    {
        EstadoIntroduccionScript.SetEstadoIntroduccion("introduccion", "finalizado");
        // InvariantCulture fixes the format as a 12-hour clock with an AM/PM designator, whatever
        // the device locale.
        PlayerPrefs.SetString("fechaInicioLicencia", System.DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture));
        CambiarEscenaScript.CambiarEscenaA("Inicio");
    }

}
