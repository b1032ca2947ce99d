/*
 * Opens a web page in the default browser only when a network interface reports as available;
 * otherwise it just logs a message.
 */
using UnityEngine;

public class MostrarWeb : MonoBehaviour
{
    public void IrPaginaWeb()
    {
        bool estadoConexion = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();

        if (estadoConexion)
        {
            Application.OpenURL("https://desarrollador.example");
        }
        else
        {
            Debug.Log("No estás conectado a internet");
        }
    }
}
