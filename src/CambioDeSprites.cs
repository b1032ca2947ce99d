/*
 * Applies enabled or disabled looks to the start menu. Each routine loads a pair of sprites by
 * name from Resources, then sets background sprites, icon tints and Button.interactable to match a
 * state held elsewhere. SwitchearBotonesInicio reads nuevaCajaActivado, which other scripts set
 * before calling it. SwitchearPorEstadoLicencia reads the licence flag on EstadosLicenciaScript
 * and, when the licence is valid, ends by calling SwitchearBotonesInicio. SwitchearContrasena only
 * changes the eye icon; it reads mostrarContrasena but never flips it.
 */
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CambioDeSprites : MonoBehaviour
{
    public EstadosLicencia EstadosLicenciaScript;

    // Lista de iconos y fondos del menú de inicio
    public Image[] iconosMenu;
    public Image[] fondosIconoMenu;

    // Botones y fondos de 'Fichaje' y 'Nueva Caja'
    public Button fichajeBtn;
    public Button nuevaCajaBtn;
    public Image fondoNuevaCaja;
    public Image fondoFichaje;
    public bool nuevaCajaActivado;

    // Nombres de los sprites
    private string botonHabilitado = "boton-inicio-activado";
    private string botonDeshabilitado = "boton-inicio-desactivado";

    // Colores de iconos
    private Color colorIconoHabilitado = Color.white;
    /// <summary>
    /// Tint for disabled icons, a light grey at full opacity; enabled icons use plain white, so the
    /// sprite shows untinted.
    /// </summary>
    private Color colorIconoDeshabilitado = new Color32(207, 207, 207, 255);

    // Ojo de contraseña
    public Image ojoContrasena;
    public bool mostrarContrasena;
    private string mostrarContrasenaBlanco = "icono-mostrarContrasena-blanco";
    private string ocultarContrasenaBlanco = "icono-ocultarContrasena-blanco";


    // Eventos automáticos
    public void SwitchearBotonesInicio()
    {
        Sprite spriteBotonHabilitado = Resources.Load<Sprite>(botonHabilitado);
        Sprite spriteBotonDeshabilitado = Resources.Load<Sprite>(botonDeshabilitado);

        // The icon is taken as the third child (index 2) of each background's parent, so
        // reordering those children in the hierarchy would recolour the wrong object.
        Image iconoNuevaCaja = fondoNuevaCaja.transform.parent.GetChild(2).GetComponent<Image>();
        Image iconoFichaje = fondoFichaje.transform.parent.GetChild(2).GetComponent<Image>();

        // The two buttons are always set opposite each other: true enables Nueva Caja and greys
        // out Fichaje, and false does the reverse.
        if (nuevaCajaActivado == true)
        {
            nuevaCajaBtn.interactable = true;
            fichajeBtn.interactable = false;

            fondoNuevaCaja.sprite = spriteBotonHabilitado;
            fondoFichaje.sprite = spriteBotonDeshabilitado;

            iconoNuevaCaja.color = colorIconoHabilitado;
            iconoFichaje.color = colorIconoDeshabilitado;
        }
        else
        {
            nuevaCajaBtn.interactable = false;
            fichajeBtn.interactable = true;

            fondoNuevaCaja.sprite = spriteBotonDeshabilitado;
            fondoFichaje.sprite = spriteBotonHabilitado;

            iconoNuevaCaja.color = colorIconoDeshabilitado;
            iconoFichaje.color = colorIconoHabilitado;
        }
    }

    public void SwitchearContrasena()
    {
        // False shows the 'show password' icon and true the 'hide password' icon, so the caller
        // must update mostrarContrasena before calling.
        if (mostrarContrasena == false)
        {
            ojoContrasena.sprite = Resources.Load<Sprite>(mostrarContrasenaBlanco);
        }
        else
        {
            ojoContrasena.sprite = Resources.Load<Sprite>(ocultarContrasenaBlanco);
        }
    }

    public void SwitchearPorEstadoLicencia()
    {
        Sprite spriteBotonHabilitado = Resources.Load<Sprite>(botonHabilitado);
        Sprite spriteBotonDeshabilitado = Resources.Load<Sprite>(botonDeshabilitado);

        if (EstadosLicenciaScript.licenciaCaducada == false)
        {
            foreach (Image iconoMenu in iconosMenu)
            {
                iconoMenu.color = colorIconoHabilitado;
            }
            foreach (Image fondoMenu in fondosIconoMenu)
            {
                fondoMenu.sprite = spriteBotonHabilitado;
            }
            foreach (Image fondoMenu in fondosIconoMenu)
            {
                // Each background's parent is expected to carry the Button, so the Button on that
                // parent is the one that gets enabled or disabled.
                fondoMenu.transform.parent.GetComponent<Button>().interactable = true;
            }

            // Restores the Nueva Caja/Fichaje pair from nuevaCajaActivado after the blanket
            // enable; the expired branch makes no such call.
            SwitchearBotonesInicio();
        }
        else
        {
            foreach (Image iconoMenu in iconosMenu)
            {
                iconoMenu.color = colorIconoDeshabilitado;
            }
            foreach (Image fondoMenu in fondosIconoMenu)
            {
                fondoMenu.sprite = spriteBotonDeshabilitado;
            }
            foreach (Image fondoMenu in fondosIconoMenu)
            {
                fondoMenu.transform.parent.GetComponent<Button>().interactable = false;
            }
        }
    }
}
