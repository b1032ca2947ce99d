using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches the eye icon between two sprites. The visibility flag is kept per component, so it can
/// drift from the real field state if the field is changed some other way.
/// </summary>
public class CambioSpriteContrasena : MonoBehaviour
{
    public Sprite ojoAbiertoSprite;
    public Sprite ojoCerradoSprite;

    private bool contrasenaVisible = false;

    public void ToggleSpriteContrasena(Image ojoImg)
    {
        contrasenaVisible = !contrasenaVisible; //asignar bool al opuesto
        ojoImg.sprite = (contrasenaVisible) ? ojoCerradoSprite : ojoAbiertoSprite; //cambiar sprite segun valor del bool
    }

}
