/*
 * Handles the actions for one merchandise row: an options panel leading to edit or delete, an edit
 * form pre-filled from the row's Text children, and SQLite UPDATE and DELETE statements run
 * through the shared ConexionDB connection and command. After a successful change it writes an
 * entry through CreacionDeRegistros and reloads the "Mercaderia" scene, rebuilding the list from
 * the database. While the edit panel is open, Tab cycles focus through the selectables list.
 */
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System.Collections.Generic;
using System;

public class OpcionesPorMercaderia : MonoBehaviour
{
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public CreacionDeRegistros CreacionDeRegistrosScript;
    public Dolarizacion DolarizacionScript;
    public ErrorDuplicados ErrorDuplicadosScript;

    /// <summary>
    /// List order defines the Tab order in the edit panel.
    /// </summary>
    public List<Selectable> selectables;
    /// <summary>
    /// Starts at 0 and is kept between openings of the edit panel, so Tab continues from the last
    /// focused control.
    /// </summary>
    private int currentSelectionIndex;

    public GameObject panelOpcionesMercaderia;
    public GameObject panelEditarMercaderia;
    public Button confirmarEdicionBtn;

    /// <summary>
    /// Looked up again on every opening of the edit form; the validation method and the confirm
    /// closure read their current text.
    /// </summary>
    InputField codigoIF, nombreIF, precioIF, stockIF, promocionIF, uVendidasIF, fabricanteIF, proveedorIF, fechaIF;

    public GameObject panelEliminarMercaderia;

    void Start()
    {
        // Guards against an empty list, since Select on index 0 would otherwise throw.
        if (selectables.Count > 0)
        {
            selectables[currentSelectionIndex].Select();
        }
    }
    void Update()
    {
        if (panelEditarMercaderia.activeSelf && Input.GetKeyDown(KeyCode.Tab))
        {
            // Closes an open dropdown list before focus leaves it.
            if (selectables[currentSelectionIndex] is Dropdown)
            {
                (selectables[currentSelectionIndex] as Dropdown).Hide();
            }

            currentSelectionIndex++;
            // Wraps around: with three selectables, index 2 advances to 3 and is reset to 0.
            if (currentSelectionIndex >= selectables.Count)
            {
                currentSelectionIndex = 0;
            }

            selectables[currentSelectionIndex].Select();

            // Opens a dropdown as soon as it gains focus through Tab.
            if (selectables[currentSelectionIndex] is Dropdown)
            {
                (selectables[currentSelectionIndex] as Dropdown).Show();
            }
        }
    }
    /// <summary>
    /// Rebinds children 3 to 5 on every call so the edit and delete buttons capture this row's
    /// prefab and code. Clearing listeners first stops closures from rows opened earlier from also
    /// firing.
    /// </summary>
    public void AbrirPanelOpciones(GameObject prefab, string codigo)
    {
        panelOpcionesMercaderia.transform.GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
        panelOpcionesMercaderia.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(CerrarPanelOpciones);

        panelOpcionesMercaderia.transform.GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
        panelOpcionesMercaderia.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(()=>MostrarPanelEditarMercaderia(prefab, codigo));

        panelOpcionesMercaderia.transform.GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
        panelOpcionesMercaderia.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(()=>AbrirPanelEliminarMercaderia(prefab, codigo));

        panelOpcionesMercaderia.SetActive(true);
    }
    public void CerrarPanelOpciones()
    {
        panelOpcionesMercaderia.SetActive(false);
    }
    public void MostrarPanelEditarMercaderia(GameObject prefab, string id)
    {
        CerrarPanelOpciones();

        // Child 3 of the edit panel holds nine rows, each with its InputField as first child, in
        // the order codigo, nombre, precio, stock, promocion, unidades vendidas, fabricante,
        // proveedor, fecha.
        Transform inputFields = panelEditarMercaderia.transform.GetChild(3);
        codigoIF = inputFields.GetChild(0).GetChild(0).GetComponent<InputField>();
        nombreIF = inputFields.GetChild(1).GetChild(0).GetComponent<InputField>();
        precioIF = inputFields.GetChild(2).GetChild(0).GetComponent<InputField>();
        stockIF = inputFields.GetChild(3).GetChild(0).GetComponent<InputField>();
        promocionIF = inputFields.GetChild(4).GetChild(0).GetComponent<InputField>();
        uVendidasIF = inputFields.GetChild(5).GetChild(0).GetComponent<InputField>();
        fabricanteIF = inputFields.GetChild(6).GetChild(0).GetComponent<InputField>();
        proveedorIF = inputFields.GetChild(7).GetChild(0).GetComponent<InputField>();
        fechaIF = inputFields.GetChild(8).GetChild(0).GetComponent<InputField>();

        // The row prefab orders its Text children differently from the form. Stock is child 4 and
        // promocion child 3, while fabricante, proveedor and fecha are children 8, 7 and 6. Both
        // index lists must change together if either layout changes.
        codigoIF.text = prefab.transform.GetChild(0).GetComponent<Text>().text;
        nombreIF.text = prefab.transform.GetChild(1).GetComponent<Text>().text;
        precioIF.text = prefab.transform.GetChild(2).GetComponent<Text>().text;
        stockIF.text = prefab.transform.GetChild(4).GetComponent<Text>().text;
        promocionIF.text = prefab.transform.GetChild(3).GetComponent<Text>().text;
        uVendidasIF.text = prefab.transform.GetChild(5).GetComponent<Text>().text;
        fabricanteIF.text = prefab.transform.GetChild(8).GetComponent<Text>().text;
        proveedorIF.text = prefab.transform.GetChild(7).GetComponent<Text>().text;
        fechaIF.text = prefab.transform.GetChild(6).GetComponent<Text>().text;


        // Added on each opening without removal; repeats only rerun the same check, whose result
        // depends solely on the current field text.
        codigoIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        nombreIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        precioIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        stockIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        promocionIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        uVendidasIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        fabricanteIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        proveedorIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        fechaIF.onValueChanged.AddListener(ActualizarInteractividadBoton);

        // Sets the button state for the pre-filled values; the argument is ignored.
        ActualizarInteractividadBoton(null);


        confirmarEdicionBtn.onClick.RemoveAllListeners();
        // The lambda reads the fields when clicked, so edits made in the form are included. id
        // stays the row's original code and selects the row in the WHERE clause, which lets the
        // code itself be changed.
        confirmarEdicionBtn.onClick.AddListener(()=>AplicarEdicion(codigoIF.text, nombreIF.text, precioIF.text, stockIF.text, promocionIF.text, uVendidasIF.text, fabricanteIF.text, proveedorIF.text, fechaIF.text, id));

        panelEditarMercaderia.SetActive(true);
    }
    /// <summary>
    /// Only codigo, nombre, precio and stock must be non-empty; the other five fields get defaults
    /// in AplicarEdicion.
    /// </summary>
    void ActualizarInteractividadBoton(string text)
    {
        bool campoCodigoValido = !string.IsNullOrEmpty(codigoIF.text);
        bool campoNombreValido = !string.IsNullOrEmpty(nombreIF.text);
        bool campoPrecioValido = !string.IsNullOrEmpty(precioIF.text);
        bool campoStockValido = !string.IsNullOrEmpty(stockIF.text);

        confirmarEdicionBtn.interactable = campoCodigoValido && campoNombreValido && campoPrecioValido && campoStockValido;
    }
    void AplicarEdicion(string codigo, string nombreMercaderia, string precio, string stock, string promocion, string uvendidas, string fabricante, string proveedor, string fecha, string id)
    {
        try
        {
            // The signed-in name from PlayerPrefs names the author of the record, falling back to
            // "Anónimo" when missing or empty.
            string nombreUsuario = PlayerPrefs.GetString("sesionIniciada-nombre");
            string nombreFinal = string.IsNullOrEmpty(nombreUsuario) ? "Anónimo" : nombreUsuario;

            // Empty optional fields get defaults: promocion and unidades vendidas "0", fabricante
            // and proveedor "-", and fecha today's date as two-digit day, two-digit month and
            // four-digit year.
            if (string.IsNullOrEmpty(promocion)){promocion="0";}
            if (string.IsNullOrEmpty(uvendidas)){uvendidas="0";}

            if (string.IsNullOrEmpty(fabricante)){fabricante="-";}
            if (string.IsNullOrEmpty(proveedor)){proveedor="-";}
            if (string.IsNullOrEmpty(fecha)){fecha=DateTime.Now.ToString("dd/MM/yyyy");}
            

            DBScript.AbrirDB();
            // The command is stored in the shared field so the cleanup below and in the catch
            // block can dispose it.
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            // Column names with spaces need brackets; SET codigo takes the new code while WHERE
            // matches the old one passed as @id.
            string queryString = "UPDATE Mercaderia SET codigo = @codigo, producto = @nombre, [precio unitario] = @precio, promocion = @promocion, stock = @stock, [unidades vendidas] = @uvendidas, fabricante = @fabricante, proveedor = @proveedor, [fecha de creacion] = @fecha WHERE codigo = @id";
            DBScript.dbCommand.CommandText = queryString;

            // Every value is bound as the string typed in the form; any conversion to numbers is
            // left to SQLite.
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@codigo", codigo));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombre", nombreMercaderia));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@precio", precio));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@stock", stock));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@promocion", promocion));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@uvendidas", uvendidas));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fabricante", fabricante));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@proveedor", proveedor));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fecha", fecha));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@id", id));


            DBScript.dbCommand.ExecuteNonQuery();

            // Command and connection are released before the panel closes, the record is written
            // and the scene changes.
            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;
            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;

            CerrarPanelEditarMercaderia();    
            
            // The record is written only after the update succeeded, with the new name in single
            // quotes and a 12-hour timestamp with an AM/PM marker.
            CreacionDeRegistrosScript.CrearRegistro(nombreFinal, "editó la mercadería", "'"+nombreMercaderia+"'", DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"), "Mercadería");

            // Reloading the scene rebuilds the merchandise list with the edited values.
            CambiarEscenaScript.CambiarEscenaA("Mercaderia"); 
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);

            // A unique-constraint violation is recognised by its message text. It shows the
            // duplicate error tied to the edit panel and releases the command and connection; any
            // other exception is only logged.
            if (e.Message.Contains("UNIQUE"))
            {
                ErrorDuplicadosScript.MostrarErrorDuplicado("Producto duplicado", "Estás queriendo cambiar el nombre o código de un producto a unos valores que ya están siendo utilizados por otra mercadería.", panelEditarMercaderia);


                DBScript.dbCommand.Dispose();
                DBScript.dbCommand = null;
                DBScript.dbConnection.Close();
                DBScript.dbConnection = null;
            }
        }
    }

    /// <summary>
    /// Returns the name only when a row with exactly that name exists, otherwise null; errors are
    /// logged and also give null. ExecuteScalar returns the first column of the first row, and the
    /// as cast gives null for non-string values.
    /// </summary>
    string ObtenerNombreActual(string producto)
    {
        string resultado = null;

        try 
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            string queryString = "SELECT producto FROM Mercaderia WHERE producto = @producto";
            DBScript.dbCommand.CommandText = queryString;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@producto", producto));

            resultado = DBScript.dbCommand.ExecuteScalar() as string;

            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;
            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        return resultado;
    }
    /// <summary>
    /// Same lookup as ObtenerNombreActual, but matching on codigo: returns the code when a row has
    /// it, and null when none exists, on error, or for a non-string value.
    /// </summary>
    string ObtenerCodigoActual(string codigo)
    {
        string resultado = null;

        try 
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            string queryString = "SELECT codigo FROM Mercaderia WHERE codigo = @codigo";
            DBScript.dbCommand.CommandText = queryString;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@codigo", codigo));

            resultado = DBScript.dbCommand.ExecuteScalar() as string;

            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;
            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        return resultado;
    }
    public void CerrarPanelEditarMercaderia()
    {
        panelEditarMercaderia.SetActive(false);
    } 
    public void AbrirPanelEliminarMercaderia(GameObject prefab, string id){
        CerrarPanelOpciones();
        
        // The upper-cased name is used both in the warning text and in the record written after
        // deletion.
        string nombreMercaderia = prefab.transform.GetChild(1).GetComponent<Text>().text.ToUpper();

        string alerta = "¿Eliminar permanentemente la mercadería "+ nombreMercaderia+"?\nSe borrarán todos sus datos.";

        panelEliminarMercaderia.transform.GetChild(2).GetComponent<Text>().text = alerta;

        panelEliminarMercaderia.transform.GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
        // Captures this row's code and name so the confirm button deletes exactly the row the
        // panel was opened for.
        panelEliminarMercaderia.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(()=>ConfirmarEliminacionDeMercaderia(id, nombreMercaderia));

        panelEliminarMercaderia.transform.GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
        panelEliminarMercaderia.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(CerrarPanelEliminarMercaderia);

        panelEliminarMercaderia.SetActive(true);
    }
    void ConfirmarEliminacionDeMercaderia(string id, string nombreMercaderia){
        try{
            // Same author fallback as in AplicarEdicion: "Anónimo" when no name is stored.
            string nombreUsuario = PlayerPrefs.GetString("sesionIniciada-nombre");
            string nombreFinal = string.IsNullOrEmpty(nombreUsuario) ? "Anónimo" : nombreUsuario;

            
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string queryString = "DELETE FROM Mercaderia WHERE codigo = @id";

            DBScript.dbCommand.CommandText = queryString;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@id", id));
            // The delete runs through ExecuteReader; CerrarDB then releases the reader, command and
            // connection.
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();
            DBScript.CerrarDB();

            // The panel closes and the record is written only after CerrarDB returns without
            // throwing.
            CerrarPanelEliminarMercaderia();
            
            CreacionDeRegistrosScript.CrearRegistro(nombreFinal, "eliminó la mercadería", "'" + nombreMercaderia+ "'", DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"), "Mercadería");

            // Reloading the scene removes the deleted row from the displayed list.
            CambiarEscenaScript.CambiarEscenaA("Mercaderia");
            

        }catch(Exception e){
            // Errors are only logged; if one is thrown before CerrarPanelEliminarMercaderia, the
            // confirmation panel stays open.
            Debug.Log(e);
        }
    }
    public void CerrarPanelEliminarMercaderia()
    {
        panelEliminarMercaderia.SetActive(false);
    }    
}
