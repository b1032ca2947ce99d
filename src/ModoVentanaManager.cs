using UnityEngine;

public class ModoVentanaManager : MonoBehaviour
{
    void Awake()
    {
        ChequearModoVentana();
    }

    /// <summary>
    /// Value 0 means full screen and 1 means windowed; a missing key is stored as 1 before being
    /// read.
    /// </summary>
    public void ChequearModoVentana()
    {
        //Si no existe un valor para "MODO_VENTANA_ESTADO", mayormente sacando el caso de estar jugando dentro de Unity, se le asigna el valor "1" (modo ventana normal).
        if(!PlayerPrefs.HasKey("MODO_VENTANA_ESTADO"))
        {
            PlayerPrefs.SetInt("MODO_VENTANA_ESTADO", 1);
        }

        //Dependiendo del valor que tenga "MODO_VENTANA_ESTADO", se alternará entre el modo de pantalla completa (0) y el modo ventana normal (1).
        Screen.fullScreen = PlayerPrefs.GetInt("MODO_VENTANA_ESTADO") == 0;
    }
}
