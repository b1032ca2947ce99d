/*
 * Records a finished sale in a SQLite database. ConfirmarVenta gathers the seller, the payment
 * text, the observations and one timestamp. For each checkout row it copies the row's eight text
 * columns into the parallel lists and inserts them into VentasDelDia. It then lowers stock and
 * adds the row total to the seller's historic sales. With an active wholesaler discount it also
 * inserts into that wholesaler's own table and refreshes the wholesaler's last-sale date and
 * total. Every step shares DBScript's connection and its single dbCommand field, which each step
 * replaces with a new command, so the helpers only work between AbrirDB and CerrarDB.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System;

public class CierreDeVenta : MonoBehaviour
{
    /// <summary>
    /// These are parallel lists: index i in each one holds one column of checkout row i.
    /// ConfirmarVenta copies them from the row text, and the helpers read them back through the
    /// same index.
    /// </summary>
    public List<string> codigosArticulosLista = new List<string>();
    public List<string> nombresArticulosLista = new List<string>();
    public List<string> preciosunitariosArticulosLista = new List<string>();
    public List<string> cantidadesArticulosLista = new List<string>();
    public List<string> subtotalesArticulosLista = new List<string>();
    public List<string> descuentosUnitariosArticulosLista = new List<string>();
    public List<string> descuentosGlobalesArticulosLista = new List<string>();
    public List<string> totalesArticulosLista = new List<string>();

    public InformacionDeVenta infoVentaScript;
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public MultiplesMediosdepago MultiplesMdpagoScript;
    public SeleccionDeMayorista SeleccionDeMayoristaScript;
    public ComisionEquitativa ComisionEquitativaScript;

    public Text unidadesTxt;
    public Text subtotalTxt;
    public Text descuentoTxt;
    public Text totalTxt;

    public InputField observacionesIF;
    public GameObject fichadosContainer;
    public GameObject panelConfirmacionCierreVenta;
    /// <summary>
    /// When this is true, or when the multiple-payment script counts any method, the combined
    /// payment string from that script is stored instead of the dropdown choice.
    /// </summary>
    public bool multiplesMediosDePago;


    private void LimpiarListas()
    {
        codigosArticulosLista.Clear();
        nombresArticulosLista.Clear();
        preciosunitariosArticulosLista.Clear();
        cantidadesArticulosLista.Clear();
        subtotalesArticulosLista.Clear();
        descuentosUnitariosArticulosLista.Clear();
        descuentosGlobalesArticulosLista.Clear();
        totalesArticulosLista.Clear();
    }

    public void MostrarPanelConfirmacionVenta()
    {
        // Child 4 confirms the sale and child 5 only hides the panel. Listeners are cleared first,
        // so repeated openings bind one handler each.
        Button confirmarBtn = panelConfirmacionCierreVenta.transform.GetChild(4).GetComponent<Button>();
        confirmarBtn.onClick.RemoveAllListeners();
        confirmarBtn.onClick.AddListener(ConfirmarVenta);
        Button volverBtn = panelConfirmacionCierreVenta.transform.GetChild(5).GetComponent<Button>();
        volverBtn.onClick.RemoveAllListeners();
        volverBtn.onClick.AddListener(CerrarPanelConfirmacionVenta);

        panelConfirmacionCierreVenta.SetActive(true);
    }

    private void CerrarPanelConfirmacionVenta()
    {
        panelConfirmacionCierreVenta.SetActive(false);
    }

    public void ConfirmarVenta()
    {
        string vendedor = infoVentaScript.vendedoresDropdown.options[infoVentaScript.vendedoresDropdown.value].text;
        string cuotas;

        // Installments come from the field only while it is interactable; otherwise the sale is
        // recorded with 1.
        if (infoVentaScript.cuotasIF.interactable == true)
            cuotas = infoVentaScript.cuotasIF.text;
        else
            cuotas = "1";
        
        string mdpago = null;

        if (MultiplesMdpagoScript.cantidadMdpago == 0 && !multiplesMediosDePago)
        {
            // Builds the method text with the installments in parentheses, so option X with 3
            // gives "X (3)".
            mdpago = infoVentaScript.mdPagoDropdown.options[infoVentaScript.mdPagoDropdown.value].text + " (" + cuotas + ")";
        }
        else
        {
            mdpago = MultiplesMdpagoScript.mediosDePagoMultiplesString;
        }

        string observaciones = observacionesIF.text;
        // The timestamp is taken once and shared by every row of this sale. hh together with tt
        // gives a 12-hour clock with the culture's AM/PM marker.
        string fechaYHora = DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt");


        try
        {
            // The lists are emptied first so that list index i matches container child i on this
            // run.
            LimpiarListas();

            DBScript.AbrirDB();

            for (int i = 0; i < fichadosContainer.transform.childCount; i++)
            {
                // Each row starts on a fresh command because the helpers called below leave
                // dbCommand pointing at their own commands.
                DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

                codigosArticulosLista.Add(fichadosContainer.transform.GetChild(i).GetChild(0).GetComponent<Text>().text);
                nombresArticulosLista.Add(fichadosContainer.transform.GetChild(i).GetChild(1).GetComponent<Text>().text);
                preciosunitariosArticulosLista.Add(fichadosContainer.transform.GetChild(i).GetChild(2).GetComponent<Text>().text);
                cantidadesArticulosLista.Add(fichadosContainer.transform.GetChild(i).GetChild(3).GetComponent<Text>().text);
                subtotalesArticulosLista.Add(fichadosContainer.transform.GetChild(i).GetChild(4).GetComponent<Text>().text);
                descuentosUnitariosArticulosLista.Add(fichadosContainer.transform.GetChild(i).GetChild(5).GetComponent<Text>().text);
                descuentosGlobalesArticulosLista.Add(fichadosContainer.transform.GetChild(i).GetChild(6).GetComponent<Text>().text);
                totalesArticulosLista.Add(fichadosContainer.transform.GetChild(i).GetChild(7).GetComponent<Text>().text);

                // SQLite reads the single-quoted names in this column list as identifiers, so the
                // column names that contain spaces resolve.
                string construccionVentaDelDia = "INSERT INTO VentasDelDia (codigo, producto, 'precio unitario', cantidad, subtotal, 'descuento unitario', 'descuento global', total, vendedor, 'medio de pago', observaciones, 'fecha de venta') VALUES (@codigo, @producto, @precioUnitario, @cantidad, @subtotal, @descuentoUnitario, @descuentoGlobal, @total, @vendedor, @medioDePago, @observaciones, @fechaDeVenta)";

                DBScript.dbCommand.CommandText = construccionVentaDelDia;
                AgregarParametrosVenta(i, vendedor, mdpago, observaciones, fechaYHora);
                DBScript.dbCommand.ExecuteNonQuery();

                // Both helpers catch and log their own errors, so a failed stock or seller update
                // does not stop the remaining rows.
                RestarStock(i);
                SumarVentaHistoricaVendedor(i);

                if (SeleccionDeMayoristaScript.hayDescuentoPorMayorista == true && !string.IsNullOrEmpty(SeleccionDeMayoristaScript.mayoristaSeleccionado))
                {
                    string mayoristaTablaName = "MAYORISTA: " + SeleccionDeMayoristaScript.mayoristaSeleccionado;

                    // A table name can't be passed as a parameter, so it is formatted into the
                    // text. Each double quote is doubled so the name stays one quoted identifier.
                    string construccionMayoristasPanel = string.Format("INSERT INTO \"{0}\" (codigo, producto, 'precio unitario', cantidad, subtotal, 'descuento unitario', 'descuento global', total, vendedor, 'medio de pago', observaciones, 'fecha de venta') VALUES (@codigo, @producto, @precioUnitario, @cantidad, @subtotal, @descuentoUnitario, @descuentoGlobal, @total, @vendedor, @medioDePago, @observaciones, @fechaDeVenta)", mayoristaTablaName.Replace("\"", "\"\""));

                    DBScript.dbCommand.CommandText = construccionMayoristasPanel;
                    // The same twelve values are bound again; AgregarParametrosVenta first clears
                    // the old ones from this reused command.
                    AgregarParametrosVenta(i, vendedor, mdpago, observaciones, fechaYHora);
                    DBScript.dbCommand.ExecuteNonQuery();

                    // These run once per row, so with three rows the wholesaler's date and total
                    // are rewritten three times. The last pass counts every row inserted.
                    ActualizarFechaUltimaVentaMayorista();
                    ActualizarVentaHistoricaMayorista();
                }
            }

            DBScript.CerrarDB();
            // The scene changes only when every row went through without an exception escaping.
            CambiarEscenaScript.CambiarEscenaA("Fichaje");
        }
        catch (Exception e)
        {
            // On failure the scene stays and the connection is closed; rows already inserted in
            // this run are not removed by this code.
            Debug.Log(e.Message);
            DBScript.CerrarDB();
        }
    }

    /// <summary>
    /// Binds row i's twelve values. Price, subtotal and total are parsed and reformatted to two
    /// decimals, so "12.5" becomes "12.50", while quantity and both discounts go in as shown. A
    /// value that doesn't parse throws to ConfirmarVenta's handler.
    /// </summary>
    private void AgregarParametrosVenta(int i, string vendedor, string mdpago, string observaciones, string fechaYHora)
    {
        DBScript.dbCommand.Parameters.Clear();
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@codigo", codigosArticulosLista[i]));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@producto", nombresArticulosLista[i]));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@precioUnitario", double.Parse(preciosunitariosArticulosLista[i]).ToString("0.00")));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@cantidad", cantidadesArticulosLista[i]));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@subtotal", double.Parse(subtotalesArticulosLista[i]).ToString("0.00")));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@descuentoUnitario", descuentosUnitariosArticulosLista[i]));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@descuentoGlobal", descuentosGlobalesArticulosLista[i]));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@total", double.Parse(totalesArticulosLista[i]).ToString("0.00")));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@vendedor", vendedor));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@medioDePago", mdpago));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@observaciones", observaciones));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fechaDeVenta", fechaYHora));
    }

    private void ActualizarFechaUltimaVentaMayorista()
    {
        DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

        string actualizar = "UPDATE Mayoristas SET 'ultima venta' = @fechaActual WHERE nombre = @nombreMayorista";

        DBScript.dbCommand.CommandText = actualizar;

        // Only the date is stored here, unlike the sale rows, which carry the time as well.
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fechaActual", DateTime.Now.ToString("dd/MM/yyy")));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombreMayorista", SeleccionDeMayoristaScript.mayoristaSeleccionado));

        DBScript.dbCommand.ExecuteNonQuery();
    }

    private void ActualizarVentaHistoricaMayorista()
    {
        // The name is quoted the same way as for the insert, so the sum reads the table just
        // written to. That table is never empty at this point, so SUM does not return null.
        string mayoristasTablaConcat = "\"MAYORISTA: " + SeleccionDeMayoristaScript.mayoristaSeleccionado.Replace("\"", "\"\"") + "\"";

        DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

        string nuevoMonto = $"SELECT SUM(total) FROM {mayoristasTablaConcat}";

        DBScript.dbCommand.CommandText = nuevoMonto;

        double ventaHistorica = Convert.ToDouble(DBScript.dbCommand.ExecuteScalar());

        DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

        string actualizar = "UPDATE Mayoristas SET 'venta total' = @ventaHistorica WHERE nombre = @nombreMayorista";

        DBScript.dbCommand.CommandText = actualizar;

        // The recomputed sum replaces the stored total instead of being added to it, and it is
        // stored as two-decimal text.
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@ventaHistorica", ventaHistorica.ToString("0.00")));
        DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombreMayorista", SeleccionDeMayoristaScript.mayoristaSeleccionado));

        DBScript.dbCommand.ExecuteNonQuery();
    }

    private void RestarStock(int i)
    {
        // The quantity is parsed outside the try, so a non-numeric quantity escapes to
        // ConfirmarVenta's handler instead of being logged here.
        int cantidad = int.Parse(cantidadesArticulosLista[i]);
        string codigo = codigosArticulosLista[i];

        try
        {
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            // A code with no matching row updates nothing and raises no error.
            string actualizar = "UPDATE Mercaderia SET stock = stock - @cantidad WHERE codigo = @codigo";

            DBScript.dbCommand.CommandText = actualizar;

            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@cantidad", cantidad));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@codigo", codigo));

            DBScript.dbCommand.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    private void SumarVentaHistoricaVendedor(int i)
    {
        try
        {
            string vendedorNombreCompleto = infoVentaScript.vendedoresDropdown.options[infoVentaScript.vendedoresDropdown.value].text;
            // The last space-separated word is taken as the surname, so "A B C" gives "C". Every
            // employee with that surname is credited.
            string[] nombreApellido = vendedorNombreCompleto.Split(' ', System.StringSplitOptions.None);
            string vendedorApellido = nombreApellido[nombreApellido.Length - 1];
            // The amount added is the row's total after both discounts.
            double montoTotal = double.Parse(totalesArticulosLista[i]);

            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            string actualizar = "UPDATE Empleados SET [venta historica] = [venta historica] + @monto WHERE apellido = @vendedorApellido";

            DBScript.dbCommand.CommandText = actualizar;

            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@monto", montoTotal));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@vendedorApellido", vendedorApellido));

            DBScript.dbCommand.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }
}
