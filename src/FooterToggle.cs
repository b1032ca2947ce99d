/*
 * Swaps a sale's details row and totals row by flipping the active state of both.
 */
using UnityEngine;
using UnityEngine.UI;

public class FooterToggle : MonoBehaviour
{
    public void MostrarOcultarFooters(GameObject footer,GameObject calculos,Button botonInfo)
    {
        footer.SetActive(!footer.activeSelf);
        calculos.SetActive(!calculos.activeSelf);
    }    
}
