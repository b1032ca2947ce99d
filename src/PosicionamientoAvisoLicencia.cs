/*
 * Raises the login panel by half the notice panel's height while the notice is visible; a notice
 * 200 units tall gives an anchored position of (0, 100). Otherwise the login panel goes back to
 * (0, 0).
 */
using UnityEngine;

public class PosicionamientoAvisoLicencia : MonoBehaviour
{
    public GameObject panelAvisoLicencia;
    public GameObject panelInicioSesion;

    public void PosicionarAviso()
    {
        if (panelAvisoLicencia.activeSelf)
        {
            float panelAlto = panelAvisoLicencia.GetComponent<RectTransform>().rect.height;
            panelInicioSesion.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, panelAlto / 2);
        }
        else
        {
            panelInicioSesion.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
    }
}
