/*
 * Toggles a password field between plain and masked text, tracking the state in its own flag that
 * starts as hidden, then refocuses the field so typing can continue.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisibilidadContrasena : MonoBehaviour
{
    private bool contrasenaVisible = false;

    public void OcultarMostrarContrasena(InputField contrasenaIF)
    {
        this.contrasenaVisible = !this.contrasenaVisible;

        if (this.contrasenaVisible)
        {
            contrasenaIF.contentType = InputField.ContentType.Standard;
        }
        else
        {
            contrasenaIF.contentType = InputField.ContentType.Password;
        }

        contrasenaIF.ActivateInputField();
    }
}
