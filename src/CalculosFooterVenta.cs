/*
 * Fills in the per-sale totals rows of the caja detail list built by MostrarCajas.MostrarCaja.
 * Under containerGO each sale appears as a Calculos row, then a Detalles row, then its Venta rows.
 * ObtenerCalculos walks the children in order and adds each Venta row into the running fields.
 * Each time it meets a Calculos row, it writes the sums into the previously held Calculos texts
 * and then takes the new row's texts. The last sale's totals are written after the loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalculosFooterVenta : MonoBehaviour
{
    public Transform containerGO;

    private int unidadesTotales;
    private double subtotalesTotales;
    private double descuentosUnitariosTotales;
    private double descuentosGlobalesTotales;
    private double totalesTotales;

    private Text unidadesTexto;
    private Text subtotalText;
    private Text descuentosUnitariosText;
    private Text descuentosGlobalesText;
    private Text totalesText;

    public void ObtenerCalculos()
    {
        try
        {
            if(containerGO.childCount>0)
            {
                for(int i=0;i<containerGO.childCount;i++)
                {
                    Transform child=containerGO.GetChild(i);

                    if(child.name=="Venta")
                    {
                        // Children 3 to 7 of a Venta row are the cells MostrarCaja filled with an
                        // integer and four "0.00" numbers. A cell that fails to parse throws, and
                        // the catch then ends the whole pass.
                        int unidades=int.Parse(child.GetChild(3).GetComponent<Text>().text);
                        double subtotal=double.Parse(child.GetChild(4).GetComponent<Text>().text);
                        double descuentoUnitario=double.Parse(child.GetChild(5).GetComponent<Text>().text);
                        double descuentoGlobal=double.Parse(child.GetChild(6).GetComponent<Text>().text);
                        double total=double.Parse(child.GetChild(7).GetComponent<Text>().text);

                        unidadesTotales+=unidades;
                        subtotalesTotales+=subtotal;
                        descuentosUnitariosTotales+=descuentoUnitario;
                        descuentosGlobalesTotales+=descuentoGlobal;
                        totalesTotales+=total;
                    }
                    else if(child.name=="Calculos")
                    {
                        // Trace with the children Calculos A, Detalles, Venta 2 units, Venta 3
                        // units, Calculos B, Venta 1 unit. At B, 5 goes into A's text, the sums
                        // reset and B's texts are taken; after the loop B gets 1. The null check
                        // skips the write at the first Calculos row, when no texts are held yet.
                        if(unidadesTexto!=null)
                        {
                            unidadesTexto.text=unidadesTotales.ToString();
                            subtotalText.text=subtotalesTotales.ToString("0.00");
                            descuentosUnitariosText.text=descuentosUnitariosTotales.ToString("0.00");
                            descuentosGlobalesText.text=descuentosGlobalesTotales.ToString("0.00");
                            totalesText.text=totalesTotales.ToString("0.00");
                        }
                        
                        // Sums restart at zero so each Calculos row shows only the Venta rows
                        // between it and the next Calculos row.
                        unidadesTotales=0;
                        subtotalesTotales=0;
                        descuentosUnitariosTotales=0;
                        descuentosGlobalesTotales=0;
                        totalesTotales=0;

                        unidadesTexto=child.GetChild(0).GetComponent<Text>();
                        subtotalText=child.GetChild(1).GetComponent<Text>();
                        descuentosUnitariosText=child.GetChild(2).GetComponent<Text>();
                        descuentosGlobalesText=child.GetChild(3).GetComponent<Text>();
                        totalesText=child.GetChild(4).GetComponent<Text>();
                    }
                }
            }

            // Writes the last sale's sums into the last Calculos row taken. With no Calculos child
            // and no texts held from before, unidadesTexto is null here, and the exception this
            // raises is only logged by the catch.
            unidadesTexto.text=unidadesTotales.ToString();
            subtotalText.text=subtotalesTotales.ToString("0.00");
            descuentosUnitariosText.text=descuentosUnitariosTotales.ToString("0.00");
            descuentosGlobalesText.text=descuentosGlobalesTotales.ToString("0.00");
            totalesText.text=totalesTotales.ToString("0.00");
        }
        catch(System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }
}
