/*
 * Applies a discount across the whole sale from a money amount and a percent. Typing in either
 * field runs CalcularDescuentoGlobal, which previews both steps on the grand total and rebinds
 * Apply with the entered values. AplicarDescuento spreads those values over every row, rewrites
 * each row's global-discount and total columns, and keeps the values in two public fields. It then
 * refreshes the totals and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DescuentoGlobal : MonoBehaviour
{
    public Fichaje FichajeScript;
    public CalculosTotales CalculosTotalesScript;
    public SeleccionDeMayorista SeleccionDeMayoristaScript;
    public CierreDeVenta CierreDeVentaScript;

    public GameObject panelDescuentoGlobal;
    public Text descripcionDescuentoGlobalTxt;
    public Text totalActualTxt;
    public InputField descuentoNumeroIF;
    public InputField descuentoPorcentualIF;
    public Button aplicarDescuentoBtn;
    public Text descuentoPesoTxt;
    public Text descuentoPorcentualTxt;

    /// <summary>
    /// These hold the last money amount and percent applied. DescuentoUnitario passes them back
    /// into AplicarDescuento to redo the global discount after a row changes.
    /// </summary>
    public double descuentoARestar = 0d;
    public double descuentoAMultiplicar = 0d;



    /// <summary>
    /// Resets both fields to zero; until a value is calculated, Apply sets a zero discount. Each opening
    /// adds another pair of onValueChanged listeners, because they are never removed.
    /// </summary>
    public void MostrarPanelDescuentoGlobal()
    {
        descuentoNumeroIF.text = "0.00";
        descuentoPorcentualIF.text = "0.00";

        // Slot 4 of CalculosTotales is the grand total, which already reflects any discounts
        // applied before.
        string subtotalActual = CalculosTotalesScript.valoresCalculos[4].GetComponent<Text>().text;
        descripcionDescuentoGlobalTxt.text = "El subtotal actual de la compra es de:";
        totalActualTxt.text = "$" + subtotalActual;

        panelDescuentoGlobal.SetActive(true);

        aplicarDescuentoBtn.onClick.RemoveAllListeners();
        aplicarDescuentoBtn.onClick.AddListener(() => { AplicarDescuento(0, 0); });

        descuentoNumeroIF.onValueChanged.AddListener((string arg0) => { CalcularDescuentoGlobal(); });
        descuentoPorcentualIF.onValueChanged.AddListener((string arg0) => { CalcularDescuentoGlobal(); });
    }

    /// <summary>
    /// Preview example: a grand total of 200 with 20 in money and 10 percent shows 180 and then
    /// 162. Empty fields are filled with "0.00" before parsing.
    /// </summary>
    public void CalcularDescuentoGlobal()
    {
        double descuentoPesos;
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

            double subtotalActual = double.Parse(CalculosTotalesScript.valoresCalculos[4].GetComponent<Text>().text);

            descuentoPesos = 0d;
            double descuentoPesosRestados = 0d;
            double subtotalALlevar = 0d;

            // Text that doesn't parse, such as a lone "-" while typing, throws. The error is
            // logged and Apply keeps its last binding.
            descuentoPesos = double.Parse(descuentoNumeroIF.text);
            descuentoPesosRestados = subtotalActual - descuentoPesos;
            descuentoPesoTxt.text = descuentoPesosRestados.ToString("0.00");
            subtotalALlevar = descuentoPesosRestados - descuentoPesosRestados * double.Parse(descuentoPorcentualIF.text) / 100d;
            descuentoPorcentualTxt.text = subtotalALlevar.ToString("0.00");

            aplicarDescuentoBtn.onClick.RemoveAllListeners();
            // The money amount is captured now, but the percent is read again from its field when
            // Apply is clicked.
            aplicarDescuentoBtn.onClick.AddListener(() => { AplicarDescuento(descuentoPesos, double.Parse(descuentoPorcentualIF.text)); });
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
        }
    }

    /// <summary>
    /// Splits the money discount evenly over the rows, then applies the percent per row to what the
    /// per-item discount left, as the preview does on the grand total. The stored value is that
    /// minus what remains, for example 50 minus 5 is 45, 45 at 20% is 36, so the discount is 14.
    /// With no rows, the division is by zero and the loop does nothing.
    /// </summary>
    public void AplicarDescuento(double descuentoPesos, double porcentajeAMultiplicar)
    {
        int cantidadHijos = FichajeScript.bodyContainer.transform.childCount;
        double descuentoDividido = descuentoPesos / cantidadHijos;

        for (int i = 0; i < cantidadHijos; i++)
        {
            Text subtotalDescuentoGlobal = FichajeScript.bodyContainer.transform.GetChild(i).GetChild(4).GetComponent<Text>();
            Text descuentoUnitario = FichajeScript.bodyContainer.transform.GetChild(i).GetChild(5).GetComponent<Text>();
            Text descuentoGlobal = FichajeScript.bodyContainer.transform.GetChild(i).GetChild(6).GetComponent<Text>();
            Text total = FichajeScript.bodyContainer.transform.GetChild(i).GetChild(7).GetComponent<Text>();

            double descuentoGlobalCalculado = 0.00d;
            double restanteDelSubtotal = 0d;
            double porcentajeRestanteDelsubTotal = 0d;

            restanteDelSubtotal = double.Parse(subtotalDescuentoGlobal.text) - double.Parse(descuentoUnitario.text) - descuentoDividido;
            porcentajeRestanteDelsubTotal = restanteDelSubtotal - restanteDelSubtotal * porcentajeAMultiplicar / 100d;
            descuentoGlobalCalculado = double.Parse(subtotalDescuentoGlobal.text) - double.Parse(descuentoUnitario.text) - porcentajeRestanteDelsubTotal;

            descuentoGlobal.text = descuentoGlobalCalculado.ToString("0.00");

            // The total is computed from the just-formatted discount text, so it uses the
            // two-decimal value. In the summary's example it ends at 36.
            total.text = (double.Parse(subtotalDescuentoGlobal.text) - double.Parse(descuentoUnitario.text) - double.Parse(descuentoGlobal.text)).ToString("0.00");

            // These are set inside the loop, so with no rows the stored values keep what they held
            // before.
            descuentoARestar = descuentoPesos;
            descuentoAMultiplicar = porcentajeAMultiplicar;
        }

        if (!SeleccionDeMayoristaScript.hayDescuentoPorMayorista)
        {
            // The observations field is emptied unless a wholesaler discount is active.
            CierreDeVentaScript.observacionesIF.text = null;
        }

        // Totals are summed from the rewritten rows before the panel closes.
        CalculosTotalesScript.ActualizarCalculos();
        CerrarPanelDescuentos();
    }

    public void CerrarPanelDescuentos()
    {
        FichajeScript.CerrarPanel(panelDescuentoGlobal);
    }
}
