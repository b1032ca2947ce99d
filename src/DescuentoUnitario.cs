/*
 * Applies a discount to a single checkout row from a money amount and a percent. Opening the panel
 * resets the inputs and binds their changes to that row. Each change previews the money step first
 * and then the percent step on the row's subtotal, and rebinds Apply. Applying writes the row's
 * per-item discount and total, then reapplies the remembered global discount so it fits the row's
 * new remainder.
 */
using UnityEngine;
using UnityEngine.UI;

public class DescuentoUnitario : MonoBehaviour
{
    public Fichaje FichajeScript;
    public CalculosTotales CalculosTotalesScript;
    public PrefabArticuloFichado PrefabArticuloFichadoScript;
    public DescuentoGlobal DescuentoGlobalScript;

    public GameObject panelDescuentoIndividual;
    public Text descripcionDescuentoIndividualTxt;
    public Text subtotalActualTxt;
    public InputField descuentoNumeroIF;
    public InputField descuentoPorcentualIF;
    public Button aplicarDescuentoBtn;
    public Text descuentoPesoTxt;
    public Text descuentoPorcentualTxt;

    public void MostrarPanelDescuentoIndividual(GameObject articuloFichado)
    {
        // The listeners are removed before the "0.00" writes so those writes don't recalculate for
        // a row opened earlier.
        descuentoNumeroIF.onValueChanged.RemoveAllListeners();
        descuentoPorcentualIF.onValueChanged.RemoveAllListeners();
        descuentoNumeroIF.text = "0.00";
        descuentoPorcentualIF.text = "0.00";

        string articuloNombre = articuloFichado.transform.GetChild(1).GetComponent<Text>().text;
        string subtotalAcutal = articuloFichado.transform.GetChild(4).GetComponent<Text>().text;
        descripcionDescuentoIndividualTxt.text = "El subtotal actual de '" + articuloNombre + "' es de:";
        subtotalActualTxt.text = "$" + subtotalAcutal;

        FichajeScript.CerrarPanel(GameObject.Find("PanelOpcionesArtFichado"));

        panelDescuentoIndividual.SetActive(true);

        // The listeners of a row opened earlier were removed above, so the results and Apply act
        // on this row only, from the zeros shown.
        descuentoNumeroIF.onValueChanged.AddListener((string arg0) => { CalcularDescuentoIndividual(articuloFichado); });
        descuentoPorcentualIF.onValueChanged.AddListener((string arg0) => { CalcularDescuentoIndividual(articuloFichado); });
        // This runs once now so Apply is bound to this row with zero values, replacing any binding
        // left from another row.
        CalcularDescuentoIndividual(articuloFichado);
    }


    public void CalcularDescuentoIndividual(GameObject articuloFichado)
    {
        // The subtotal is parsed outside the try, so a subtotal that isn't a number throws to the
        // caller.
        double subtotalActual = double.Parse(articuloFichado.transform.GetChild(4).GetComponent<Text>().text);

        double descuentoPesos = 0d;
        double subtotalACalcular = 0d;
        double subtotalALlevar = 0d;
        double descuentoIndividual = 0d;

        try
        {
            if (string.IsNullOrEmpty(descuentoNumeroIF.text))
            {
                descuentoNumeroIF.text = "0.00";
            }
            if (string.IsNullOrEmpty(descuentoPorcentualIF.text))
            {
                descuentoPorcentualIF.text = "0.00";
            }

            descuentoPesos = double.Parse(descuentoNumeroIF.text);
            subtotalACalcular = subtotalActual - descuentoPesos;
            descuentoPesoTxt.text = subtotalACalcular.ToString("0.00");
            subtotalALlevar = subtotalACalcular - subtotalACalcular * double.Parse(descuentoPorcentualIF.text) / 100d;
            descuentoPorcentualTxt.text = subtotalALlevar.ToString("0.00");
            // This is only the percent part, in money: a subtotal of 100 with 10 in money and 20
            // percent gives 90, then 72, so 100 - (10 + 72) = 18.
            descuentoIndividual = subtotalActual - (descuentoPesos + subtotalALlevar);

            aplicarDescuentoBtn.onClick.RemoveAllListeners();
            // The closure keeps the values from the latest successful calculation; a later edit
            // that fails to parse leaves them in place.
            aplicarDescuentoBtn.onClick.AddListener(() => { AplicarDescuento(descuentoPesos, descuentoIndividual, articuloFichado); });
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
        }
    }

    private void AplicarDescuento(double descuentoPesos, double descuentoPorcentaje, GameObject articuloFichado)
    {
        try
        {
            Text descuentoUnitario = articuloFichado.transform.GetChild(5).GetComponent<Text>();
            Text descuentoGlobal = articuloFichado.transform.GetChild(6).GetComponent<Text>();
            Text total = articuloFichado.transform.GetChild(7).GetComponent<Text>();
            double subtotal = double.Parse(articuloFichado.transform.GetChild(4).GetComponent<Text>().text);
            double descuentoAportePrefab = 0d;
            double totalFinal = 0d;

            // The money part plus the percent part is the row's discount: 10 + 18 = 28, so a
            // subtotal of 100 with no global discount totals 72.
            descuentoAportePrefab = descuentoPesos + descuentoPorcentaje;
            totalFinal = subtotal - descuentoAportePrefab - double.Parse(descuentoGlobal.text);

            descuentoUnitario.text = descuentoAportePrefab.ToString("0.00");

            total.text = totalFinal.ToString("0.00");

            CalculosTotalesScript.ActualizarCalculos();
            // Reapplies the last global discount to every row so it is recomputed on the new
            // remainder. That call also sums the totals again, may clear the observations field
            // and closes the global panel.
            DescuentoGlobalScript.AplicarDescuento(DescuentoGlobalScript.descuentoARestar, DescuentoGlobalScript.descuentoAMultiplicar);

            CerrarPanelDescuento();
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
        }
    }

    public void CerrarPanelDescuento()
    {
        FichajeScript.CerrarPanel(panelDescuentoIndividual);
    }
}
