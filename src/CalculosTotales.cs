/*
 * Adds up the columns of every row under the checkout body container and writes the sums into five
 * text slots. Each row is read by child position from its displayed text: 3 is quantity, 4
 * subtotal, 5 per-item discount, 6 global discount and 7 total.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalculosTotales : MonoBehaviour
{
    public Fichaje FichajeScript;
    public GameObject[] valoresCalculos;

    public void ActualizarCalculos()
    {
        int unidades = 0;
        double subtotalesSuma = 0;
        double descuentosIndividualesSuma = 0;
        double descuentosGlobalesSuma = 0;
        double totalSuma = 0;

        foreach (Transform articuloFichado in FichajeScript.bodyContainer.transform)
        {
            // A row whose text is not a number makes the parse throw, which stops the update
            // before any slot is written.
            unidades += int.Parse(articuloFichado.GetChild(3).GetComponent<Text>().text);
            subtotalesSuma = subtotalesSuma + double.Parse(articuloFichado.GetChild(4).GetComponent<Text>().text);
            descuentosIndividualesSuma = descuentosIndividualesSuma + double.Parse(articuloFichado.GetChild(5).GetComponent<Text>().text);
            descuentosGlobalesSuma = descuentosGlobalesSuma + double.Parse(articuloFichado.GetChild(6).GetComponent<Text>().text);
            totalSuma = totalSuma + double.Parse(articuloFichado.GetChild(7).GetComponent<Text>().text);
        }

        if (PlayerPrefs.GetInt("MODO_REDONDEO_ESTADO") == 1)
        {
            // Only the grand total is rounded, to whole units with Math.Round's default to-even
            // rule, so 12.50 shows as 12.00 and 13.50 as 14.00.
            totalSuma = System.Math.Round(totalSuma, 0);
        }

        valoresCalculos[0].GetComponent<Text>().text = unidades.ToString();
        valoresCalculos[1].GetComponent<Text>().text = subtotalesSuma.ToString("0.00");
        valoresCalculos[2].GetComponent<Text>().text = descuentosIndividualesSuma.ToString("0.00");
        valoresCalculos[3].GetComponent<Text>().text = descuentosGlobalesSuma.ToString("0.00");
        valoresCalculos[4].GetComponent<Text>().text = totalSuma.ToString("0.00");
    }
}
