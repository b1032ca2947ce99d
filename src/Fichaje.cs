using System;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sales register. Each scanned code adds one row under bodyContainer whose children are read
/// by index elsewhere (CalculosTotales, DescuentoUnitario, DescuentoGlobal, CierreDeVenta): 0 code,
/// 1 name, 2 unit price, 3 quantity, 4 subtotal, 5 per-item discount, 6 whole-sale discount, 7 line
/// total, 8 the row's options button. Amounts are written with two decimals in the current
/// culture, because those scripts read them back with double.Parse.
/// </summary>
public class Fichaje : MonoBehaviour
{
    public ConexionDB DBScript;
    public CalculosTotales CalculosTotalesScript;
    public DescuentoUnitario DescuentoUnitarioScript;
    public DescuentoGlobal DescuentoGlobalScript;
    public PanelAdvertencia PanelAdvertenciaScript;

    public InputField codigoIF;
    public InputField cantidadIF;
    public GameObject bodyContainer;
    public GameObject prefabArticuloFichado;

    // Held here because GameObject.Find cannot find the panel while it is hidden.
    public GameObject panelOpcionesArtFichado;
    public Button descuentoArticuloBtn;

    void Start()
    {
        if (string.IsNullOrEmpty(cantidadIF.text))
        {
            cantidadIF.text = "1";
        }

        // Shows zeros in the totals bar before the first scan.
        CalculosTotalesScript.ActualizarCalculos();

        codigoIF.ActivateInputField();
    }

    /// <summary>
    /// Called by the code field's onEndEdit. An empty code is ignored, because onEndEdit also fires
    /// when the field just loses focus. A known code adds one row for the quantity typed in
    /// cantidadIF, and the saved whole-sale discount is applied again so it is spread over the new
    /// row too (that also recalculates the totals). An unknown code opens the warning panel.
    /// </summary>
    public void FicharArticulo(string codigo)
    {
        codigo = codigo == null ? "" : codigo.Trim();
        if (codigo.Length == 0)
        {
            return;
        }

        string producto;
        double precioUnitario;
        bool encontrado;

        try
        {
            encontrado = BuscarArticulo(codigo, out producto, out precioUnitario);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            return;
        }

        // The field is emptied either way, ready for the next scan.
        codigoIF.text = "";

        if (!encontrado)
        {
            MostrarAdvertenciaCodigoInexistente(codigo);
            return;
        }

        AgregarArticuloFichado(codigo, producto, precioUnitario, LeerCantidad());

        // The quantity applies to one scan only.
        cantidadIF.text = "1";

        DescuentoGlobalScript.AplicarDescuento(DescuentoGlobalScript.descuentoARestar, DescuentoGlobalScript.descuentoAMultiplicar);

        codigoIF.ActivateInputField();
    }

    public void CerrarPanel(GameObject panel)
    {
        // DescuentoUnitario passes the result of GameObject.Find, which is null when the panel is
        // not active.
        if (panel != null)
        {
            panel.SetActive(false);
        }
    }

    /// <summary>
    /// Returns false when no article has this code. Opens and closes its own connection.
    /// </summary>
    private bool BuscarArticulo(string codigo, out string producto, out double precioUnitario)
    {
        producto = null;
        precioUnitario = 0d;

        try
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "SELECT producto, [precio unitario] FROM Mercaderia WHERE codigo = @codigo";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@codigo", codigo));
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            if (!DBScript.dataReader.Read())
            {
                return false;
            }

            producto = DBScript.dataReader.GetString(0);
            // GetValue gives a number whether the price was stored as a real or an integer.
            precioUnitario = DBScript.dataReader.IsDBNull(1) ? 0d : Convert.ToDouble(DBScript.dataReader.GetValue(1));
            return true;
        }
        finally
        {
            DBScript.CerrarDB();
        }
    }

    /// <summary>
    /// An empty, non-numeric or smaller than one quantity counts as one unit.
    /// </summary>
    private int LeerCantidad()
    {
        int cantidad;
        if (int.TryParse(cantidadIF.text, out cantidad) && cantidad >= 1)
        {
            return cantidad;
        }
        return 1;
    }

    /// <summary>
    /// The unit price is rounded to cents first, so the subtotal shown is always the price shown
    /// times the quantity. Both discounts start at zero and the line total equals the subtotal.
    /// </summary>
    private void AgregarArticuloFichado(string codigo, string producto, double precioUnitario, int cantidad)
    {
        double precio = Math.Round(precioUnitario, 2, MidpointRounding.AwayFromZero);
        double subtotal = precio * cantidad;

        GameObject articuloFichado = Instantiate(prefabArticuloFichado);
        articuloFichado.transform.SetParent(bodyContainer.transform, false);

        articuloFichado.transform.GetChild(0).GetComponent<Text>().text = codigo;
        articuloFichado.transform.GetChild(1).GetComponent<Text>().text = producto;
        articuloFichado.transform.GetChild(2).GetComponent<Text>().text = precio.ToString("0.00");
        articuloFichado.transform.GetChild(3).GetComponent<Text>().text = cantidad.ToString();
        articuloFichado.transform.GetChild(4).GetComponent<Text>().text = subtotal.ToString("0.00");
        articuloFichado.transform.GetChild(5).GetComponent<Text>().text = 0d.ToString("0.00");
        articuloFichado.transform.GetChild(6).GetComponent<Text>().text = 0d.ToString("0.00");
        articuloFichado.transform.GetChild(7).GetComponent<Text>().text = subtotal.ToString("0.00");

        PrefabArticuloFichado datosArticulo = articuloFichado.GetComponent<PrefabArticuloFichado>();
        if (datosArticulo != null)
        {
            datosArticulo.subtotal = subtotal;
        }

        // articuloFichado is a new local on each call, so each row's button opens its own row.
        Button opcionesBtn = articuloFichado.transform.GetChild(8).GetComponent<Button>();
        opcionesBtn.onClick.RemoveAllListeners();
        opcionesBtn.onClick.AddListener(() => AbrirPanelOpcionesArticulo(articuloFichado));
    }

    /// <summary>
    /// The discount button is rebound on every opening, so it acts on the row clicked last.
    /// DescuentoUnitario closes this panel itself when its own panel opens.
    /// </summary>
    private void AbrirPanelOpcionesArticulo(GameObject articuloFichado)
    {
        descuentoArticuloBtn.onClick.RemoveAllListeners();
        descuentoArticuloBtn.onClick.AddListener(() => DescuentoUnitarioScript.MostrarPanelDescuentoIndividual(articuloFichado));

        panelOpcionesArtFichado.SetActive(true);
    }

    private void MostrarAdvertenciaCodigoInexistente(string codigo)
    {
        PanelAdvertenciaScript.tituloPanel.text = "Código inexistente";
        PanelAdvertenciaScript.descripcionPanel.text = "No hay ninguna mercadería registrada con el código '" + codigo + "'.";
        PanelAdvertenciaScript.AbrirPanelAdvertencia();
    }
}
