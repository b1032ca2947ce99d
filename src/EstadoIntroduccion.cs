/*
 * Stores how far the introduction has gone as a string in PlayerPrefs. On Awake it reopens the
 * panel for the saved step, or moves to the "Inicio" scene once the introduction is finished.
 * Other scripts call SetEstadoIntroduccion as each step is completed, so the next launch resumes
 * at the same step. The panel indices used here follow the order of NavegacionPaneles.Paneles.
 */
using UnityEngine;

public class EstadoIntroduccion : MonoBehaviour
{
    public CambiarEscena CambiarEscenaScript;
    public NavegacionPaneles NavegacionPanelesScript;

    //estado de introduccion
    public void SetEstadoIntroduccion(string estado, string valor)
    {
        // Guardar el valor en PlayerPrefs.
        PlayerPrefs.SetString(estado, valor);
        // Save writes to disk at once rather than only when the application quits, so the step is
        // kept even if the app closes early.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// GetString returns an empty string when the key was never set, which VerificarEstado's
    /// default case treats like "inicio".
    /// </summary>
    public string GetEstadoIntroduccion(string estado)
    {
        // Recuperar un valor de PlayerPrefs
        return PlayerPrefs.GetString(estado);
    }

    /// <summary>
    /// Runs in Awake, so NavegacionPanelesScript and its Paneles and slider must already be
    /// assigned in the inspector.
    /// </summary>
    private void Awake()
    {
        VerificarEstado();
    }

    //chequear estado de introduccion y abrir el panel correspondiente
    public void VerificarEstado()
    {
        string valor = GetEstadoIntroduccion("introduccion");
        // Each saved step maps to a panel index from 0 to 7; for example "mercaderia" opens panel
        // 4. An unknown or empty value falls to default and restarts at panel 0.
        switch (valor)
        {
            case "inicio":
                {
                    NavegacionPanelesScript.AbrirPanel(0);
                    break;
                }
            case "tienda":
                {
                    NavegacionPanelesScript.AbrirPanel(1);
                    break;
                }
            case "dueno":
                {
                    NavegacionPanelesScript.AbrirPanel(2);
                    break;
                }
            case "empleado":
                {
                    NavegacionPanelesScript.AbrirPanel(3);
                    break;
                }
            case "mercaderia":
                {
                    NavegacionPanelesScript.AbrirPanel(4);
                    break;
                }
            case "mediodepago":
                {
                    NavegacionPanelesScript.AbrirPanel(5);
                    break;
                }
            case "dolarizacion":
                {
                    NavegacionPanelesScript.AbrirPanel(6);
                    break;
                }
            case "todolisto":
                {
                    NavegacionPanelesScript.AbrirPanel(7);
                    break;
                }    
            case "finalizado":
                {
                    // "finalizado" opens no panel and leaves the introduction scene entirely.
                    CambiarEscenaScript.CambiarEscenaA("Inicio");
                    break;
                }
            default:
                {
                    NavegacionPanelesScript.AbrirPanel(0);
                    break;
                }
        }
    }

}
