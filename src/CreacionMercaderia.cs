/*
 * Adds a row to the Mercaderia table from an input form. MostrarPanelCrearMercaderia clears the
 * form, stamps today's date and binds the create button to CrearMercaderia. ValidarMercaderia
 * enables that button only when the required fields are filled. CrearMercaderia fills defaults,
 * rejects duplicates, inserts through the connection held by DBScript, writes an activity record
 * and then changes to the Mercaderia scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;

public class CreacionMercaderia : MonoBehaviour
{
    public ConexionDB DBScript;
    public OpcionesGeneralesMercaderia OpcionesGeneralesMercaderiaScript;
    public CreacionDeRegistros CreacionDeRegistrosScript;
    public ErrorDuplicados ErrorDuplicadosScript;

    public GameObject panelCrearMercaderia;
    public InputField codigoIF, nombreIF, precioIF, promocionIF, stockIF, uvendidasIF, fabricanteIF, proveedorIF, fechaIF;
    public Button crearMercaderiaBtn;
    public GameObject IFSContainer;
    public List<Selectable> selectables;
    /// <summary>
    /// Index into selectables of the focused control; it is kept between openings of the panel, so
    /// Tab resumes from the last focused control.
    /// </summary>
    private int currentSelectionIndex = 0;

    private void Start() {
        if (selectables.Count > 0) {
            selectables[currentSelectionIndex].Select();
        }
    }

    private void Update() {
        // Each Tab press moves focus one step and wraps: with three selectables, index 2 becomes 3
        // and is reset to 0. A dropdown being left is collapsed and one being entered is expanded.
        if (panelCrearMercaderia.activeSelf && Input.GetKeyDown(KeyCode.Tab)) {
            if (selectables[currentSelectionIndex] is Dropdown) {
                ((Dropdown)selectables[currentSelectionIndex]).Hide();
            }
            currentSelectionIndex++;
            if (currentSelectionIndex >= selectables.Count) {
                currentSelectionIndex = 0;
            }
            selectables[currentSelectionIndex].Select();
            if (selectables[currentSelectionIndex] is Dropdown) {
                ((Dropdown)selectables[currentSelectionIndex]).Show();
            }
        }
    }

    /// <summary>
    /// Only code, name, price and stock are required, because CrearMercaderia fills the other
    /// fields with defaults. Any character counts as filled, a single space included.
    /// </summary>
    public void ValidarMercaderia(){
        bool codigoValido = codigoIF.text.Length > 0;
        bool nombreValido = nombreIF.text.Length > 0;
        bool precioValido = precioIF.text.Length > 0;
        bool stockValido = stockIF.text.Length > 0;
        crearMercaderiaBtn.interactable = codigoValido && nombreValido && precioValido && stockValido;
    }

    public void MostrarPanelCrearMercaderia(){
        OpcionesGeneralesMercaderiaScript.CerrarPanelOpcionesGenerales();
        // Clearing runs before the date is set, so a date field under IFSContainer is not blanked
        // after it gets today's date in dd/MM/yyyy form.
        CerrarPanelCrearMercaderia();
        fechaIF.text = System.DateTime.Now.ToString("dd/MM/yyyy");
        panelCrearMercaderia.SetActive(true);

        // Old listeners are removed first; otherwise each opening would stack another handler and
        // one click would attempt the insert several times.
        crearMercaderiaBtn.onClick.RemoveAllListeners();
        crearMercaderiaBtn.onClick.AddListener(CrearMercaderia);
    }

    /// <summary>
    /// Defaults are written back into the inputs themselves, so the values sent are what the form
    /// shows: 0 for promotion and units sold, a dash for maker and supplier, and today's date.
    /// </summary>
    private void CrearMercaderia(){
        if(string.IsNullOrEmpty(promocionIF.text)){
            promocionIF.text = "0";
        }
        if(string.IsNullOrEmpty(uvendidasIF.text)){
            uvendidasIF.text = "0";
        }
        if(string.IsNullOrEmpty(fabricanteIF.text)){
            fabricanteIF.text = "-";
        }
        if(string.IsNullOrEmpty(proveedorIF.text)){
            proveedorIF.text = "-";
        }
        if(string.IsNullOrEmpty(fechaIF.text)){
            fechaIF.text = System.DateTime.Now.ToString("dd/MM/yyyy");
        }
        try {
            DBScript.AbrirDB();

            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            // Name matching ignores case through LOWER on both sides, so 'Arroz' and 'arroz'
            // collide; a row whose codigo equals the lowered code text also counts.
            string checkSql = "SELECT COUNT(*) FROM Mercaderia WHERE (LOWER(producto) = LOWER(@producto) OR codigo = @codigo)";
            DBScript.dbCommand.CommandText = checkSql;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@producto", nombreIF.text.ToLower()));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@codigo", codigoIF.text.ToLower()));
            
            int productCount = System.Convert.ToInt32(DBScript.dbCommand.ExecuteScalar());
            // On a duplicate the method returns before inserting, and the panel stays open with
            // the entered values.
            if (productCount > 0) {
                ErrorDuplicadosScript.MostrarErrorDuplicado("Producto duplicado", "Ya existe una mercadería con el código o nombre que estás queriendo registrar.", panelCrearMercaderia);
                return; 
            }

            string sesionIniciada = PlayerPrefs.GetString("sesionIniciada-nombre");
            // PlayerPrefs.GetString returns an empty string for a missing key, so with no session
            // the record names 'Anónimo'.
            string persona = string.IsNullOrEmpty(sesionIniciada) ? "Anónimo" : sesionIniciada;

            DBScript.AbrirDB();

            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "INSERT INTO Mercaderia (codigo, producto, 'precio unitario', promocion, stock, 'unidades vendidas', fabricante, proveedor, 'fecha de creacion') VALUES (@codigo, @producto, @precio, @promocion, @stock, @uvendidas, @fabricante, @proveedor, @fecha)";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@codigo", codigoIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@producto", nombreIF.text));
            // double.Parse follows the current culture's decimal separator; text that does not
            // parse throws, so the insert is skipped and the catch block runs.
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@precio", double.Parse(precioIF.text)));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@promocion", double.Parse(promocionIF.text)));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@stock", double.Parse(stockIF.text)));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@uvendidas", double.Parse(uvendidasIF.text)));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fabricante", fabricanteIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@proveedor", proveedorIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fecha", fechaIF.text));
            
            DBScript.dbCommand.ExecuteNonQuery();
            
            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;
            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;

            panelCrearMercaderia.SetActive(false);

            // The record is written only after the insert succeeded; its timestamp uses a 12-hour
            // clock with an AM/PM designator.
            CreacionDeRegistrosScript.CrearRegistro(
                persona,
                "creó la mercadería",
                "'" + nombreIF.text + "'",
                System.DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"),
                "Mercadería"
            );
            OpcionesGeneralesMercaderiaScript.CambiarEscenaScript.CambiarEscenaA("Mercaderia");
        }
        catch (System.Exception e) {
            // Failures from parsing or SQL are only logged, and the panel stays open.
            Debug.Log(e);
            DBScript.CerrarDB();
        }
    }

    public void CerrarPanelCrearMercaderia(){
        panelCrearMercaderia.SetActive(false);
        ReiniciarFormulario();
    }

    private void ReiniciarFormulario() {
        // Each direct child of IFSContainer must have at least one child, because GetChild(0)
        // throws otherwise; only children whose first child is an InputField are cleared.
        foreach (Transform IFTransform in IFSContainer.transform) {
            if (IFTransform.GetChild(0).GetComponent<InputField>()) {
                IFTransform.GetChild(0).GetComponent<InputField>().text = "";
            }
        }
    }
}
