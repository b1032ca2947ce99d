using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Seller, payment method and instalments of the sale being registered. CierreDeVenta reads the
/// chosen option texts and the instalment field when the sale is confirmed.
/// </summary>
public class InformacionDeVenta : MonoBehaviour
{
    public ConexionDB DBScript;
    public MultiplesMediosdepago MultiplesMdpagoScript;
    public CierreDeVenta CierreDeVentaScript;

    public Dropdown vendedoresDropdown;
    public Dropdown mdPagoDropdown;
    public InputField cuotasIF;

    // One entry per enabled payment method, in dropdown order: whether it takes instalments.
    private List<bool> mdPagoConCuotas = new List<bool>();
    private const string opcionMultiplesMdpago = "Múltiples medios de pago";

    /// <summary>
    /// The change listener is added after the options are loaded, so filling the dropdown does not
    /// open the multi-payment panel.
    /// </summary>
    void Start()
    {
        ObtenerVendedores();
        ObtenerMediosDePago();

        mdPagoDropdown.onValueChanged.AddListener(MedioDePagoSeleccionado);
        ActualizarCuotas(mdPagoDropdown.value);
    }

    /// <summary>
    /// Every employee, as "nombre apellido". CierreDeVenta credits the sale to the last word of
    /// this text, taken as the surname.
    /// </summary>
    void ObtenerVendedores()
    {
        List<string> vendedores = new List<string>();
        try
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "SELECT nombre, apellido FROM Empleados ORDER BY id";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            while (DBScript.dataReader.Read())
            {
                vendedores.Add(DBScript.dataReader.GetString(0) + " " + DBScript.dataReader.GetString(1));
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        DBScript.CerrarDB();

        vendedoresDropdown.ClearOptions();
        vendedoresDropdown.AddOptions(vendedores);
        vendedoresDropdown.value = 0;
    }

    /// <summary>
    /// Only methods in state "Habilitado" are listed, by name; the last option opens the panel that
    /// splits the payment across several methods.
    /// </summary>
    void ObtenerMediosDePago()
    {
        List<string> mediosDePago = new List<string>();
        mdPagoConCuotas.Clear();
        try
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "SELECT medio, cuotas FROM MediosDePago WHERE estado = @estado ORDER BY id";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@estado", "Habilitado"));
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            while (DBScript.dataReader.Read())
            {
                mediosDePago.Add(DBScript.dataReader.GetString(0));
                // The cuotas column holds the option text of the payment-method forms, "Sí" or "No".
                mdPagoConCuotas.Add(DBScript.dataReader.GetString(1) == "Sí");
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        DBScript.CerrarDB();

        mediosDePago.Add(opcionMultiplesMdpago);

        mdPagoDropdown.ClearOptions();
        mdPagoDropdown.AddOptions(mediosDePago);
        mdPagoDropdown.value = 0;
    }

    bool EsOpcionMultiplesMdpago(int index)
    {
        return index >= mdPagoConCuotas.Count;
    }

    /// <summary>
    /// A single method cancels any split payment confirmed earlier, so CierreDeVenta stores the
    /// method chosen now. The multi-payment option opens its panel; closing that panel without
    /// confirming sets this dropdown back to index 0.
    /// </summary>
    void MedioDePagoSeleccionado(int index)
    {
        if (EsOpcionMultiplesMdpago(index))
        {
            ActualizarCuotas(index);
            MultiplesMdpagoScript.MostrarPanelMultiplesMdpago();
        }
        else
        {
            CierreDeVentaScript.multiplesMediosDePago = false;
            MultiplesMdpagoScript.cantidadMdpago = 0;
            ActualizarCuotas(index);
        }
    }

    /// <summary>
    /// The instalment field is editable only for a method that takes instalments; it restarts at 1
    /// on every change. While it is not editable, CierreDeVenta records a single payment.
    /// </summary>
    void ActualizarCuotas(int index)
    {
        cuotasIF.interactable = !EsOpcionMultiplesMdpago(index) && mdPagoConCuotas[index];
        cuotasIF.text = "1";
    }
}
