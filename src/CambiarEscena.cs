/*
 * Loads a Unity scene by its name; the other scripts route their scene changes through here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CambiarEscena : MonoBehaviour
{
    public SesionActiva SesionActivaScript;
    public void CambiarEscenaA(string escenaNueva)
    {
        SceneManager.LoadScene(escenaNueva);
   }   
}
