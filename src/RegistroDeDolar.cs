using UnityEngine;
using UnityEngine.UI;

public class RegistroDeDolar : MonoBehaviour
{
    public NavegacionPaneles NavegacionPanelesScript;
    public EstadoIntroduccion EstadoIntroduccionScript;

    public InputField valorDolarIF;

    public Button siguienteBtn;

    /// <summary>
    /// Checked every frame, so the button follows the field as the user types; the text is not
    /// checked to be a number.
    /// </summary>
    private void Update()
    {
        //si en la introduccion del dolar escribio algo permite siguiente
        if (string.IsNullOrEmpty(valorDolarIF.text))
        {
            siguienteBtn.interactable = false;
        }
        else
        {
            siguienteBtn.interactable = true;
        }
    }

    //Método para registrar el valor del dolar
    public void RegistrarDolar()
    {
        try
        {
            // Stored as typed; the Save inside SetEstadoIntroduccion also writes this key to disk.
            PlayerPrefs.SetString("VALOR_DOLAR", valorDolarIF.text);
            EstadoIntroduccionScript.SetEstadoIntroduccion("introduccion", "todolisto");
            NavegacionPanelesScript.AbrirPanel(7);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }
}
