using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script que se maneja el puntito indicador de slide de los paneles de registro
/// </summary>
public class SliderIndicador : MonoBehaviour
{
    public GameObject indicadorSlider;
    private Color sliderApagado = new Color(180f / 255f, 179f / 255f, 179f / 255f, 1f);
    private Color sliderEncendido = new Color(0f, 35f / 255f, 54f / 255f, 1f);

    /// <summary>
    /// Método encargado de gestionar el color del puntito indicador de slide de paneles de registro
    /// </summary>
    public void CambiarSlider(int indexPanel)
    {
        // Each child of indicadorSlider is one dot; every dot is reset to the off colour and only
        // the dot at indexPanel is lit. An index out of range leaves all dots off.
        for (int i = 0; i < indicadorSlider.transform.childCount; i++)
        {
            // Each child needs an Image component, otherwise this throws.
            indicadorSlider.transform.GetChild(i).GetComponent<Image>().color = sliderApagado;

            if (indexPanel == i)
            {
                indicadorSlider.transform.GetChild(indexPanel).GetComponent<Image>().color = sliderEncendido;
            }
        }
    }
}
