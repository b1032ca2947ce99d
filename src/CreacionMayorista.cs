/*
 * Runs the form for registering a new wholesaler. Each frame it enables the save button only while
 * all six fields hold text, and Tab moves focus through the listed controls. Opening the panel
 * stamps today's date and rewires the close and save buttons. Saving checks the name against
 * existing rows ignoring case, then inserts the row, creates an empty per-wholesaler sales table
 * shaped like VentasDelDia, writes a log entry and reloads the Mayoristas scene. The shared
 * command and connection on DBScript are reopened by each database step, so each step must close
 * them before the next one starts.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CreacionMayorista : MonoBehaviour
{
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public LecturaDeRegistros LecturaDeRegistrosScript;
    public OpcionesGeneralesMayoristas OpcionesGeneralesMayoristasScript;
    public CreacionDeRegistros CreacionDeRegistrosScript;
    public OpcionesMayorista OpcionesMayoristaScript;
    public ErrorDuplicados ErrorDuplicadosScript;

    public GameObject panelCrearMayorista;
    public Button CrearMayoristaBtn;
    public InputField nombreIF;
    public InputField emailIF;
    public InputField telefonoIF;
    public InputField domicilioIF;
    public InputField descuentoIF;
    public InputField fechaRegistroIF;
    public GameObject ifsContainer;

    /// <summary>
    /// Tab order for the form; currentSelectionIndex indexes into this list and wraps back to 0
    /// after the last entry.
    /// </summary>
    public List<Selectable> selectables;
    int currentSelectionIndex;

    void Start()
    {
        if (selectables.Count > 0)
        {
            selectables[currentSelectionIndex].Select();
        }
    }

    void Update()
    {
        CrearMayoristaBtn.interactable = camposCompletos();

        // Moving off a Dropdown hides its list, and landing on one opens it, so at most one list
        // is open at a time. With three entries and index 2, Tab gives index 3, which wraps to 0.
        if (panelCrearMayorista.activeSelf && Input.GetKeyDown(KeyCode.Tab))
        {
            if (selectables[currentSelectionIndex] is Dropdown)
            {
                ((Dropdown)selectables[currentSelectionIndex]).Hide();
            }
            currentSelectionIndex++;
            if (currentSelectionIndex >= selectables.Count)
            {
                currentSelectionIndex = 0;
            }
            selectables[currentSelectionIndex].Select();

            if (selectables[currentSelectionIndex] is Dropdown)
            {
                ((Dropdown)selectables[currentSelectionIndex]).Show();
            }
        }
    }


    /// <summary>
    /// Listeners are cleared before being added so that opening the panel several times never
    /// stacks handlers, which would otherwise run the save more than once per click. The close and
    /// save buttons are looked up by child position 2 and 5, so reordering the panel's children
    /// would wire the wrong controls.
    /// </summary>
    public void MostrarPanelCrearMayorista()
    {
        fechaRegistroIF.text = DateTime.Now.ToString("dd/MM/yyyy");

        Button BotonCerrar = panelCrearMayorista.transform.GetChild(2).GetComponent<Button>();
        BotonCerrar.onClick.RemoveAllListeners();
        BotonCerrar.onClick.AddListener(CerrarPanelCrearMayorista);

        Button BotonGuardar = panelCrearMayorista.transform.GetChild(5).GetComponent<Button>();
        BotonGuardar.onClick.RemoveAllListeners();
        // Field texts are read when the button is clicked, not when the panel opens.
        BotonGuardar.onClick.AddListener(() =>
        {
            CrearMayorista(nombreIF.text, emailIF.text, telefonoIF.text, domicilioIF.text, descuentoIF.text, fechaRegistroIF.text);
        });

        OpcionesGeneralesMayoristasScript.CerrarPanelOpcionesGenerales();
        panelCrearMayorista.SetActive(true);
    }

    void CerrarPanelCrearMayorista()
    {
        panelCrearMayorista.SetActive(false);
        ReiniciarFormulario();
    }

    /// <summary>
    /// Expects each child of ifsContainer to hold its InputField as its own first child. This also
    /// clears the date field, which is filled again on the next open.
    /// </summary>
    void ReiniciarFormulario()
    {
        foreach (Transform child in ifsContainer.transform)
        {
            child.GetChild(0).GetComponent<InputField>().text = null;
        }
    }


    void CrearMayorista(string nombre, string email, string telefono, string domicilio, string descuento, string fechaRegistro)
    {
        try
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            // LOWER on both sides makes the match case-insensitive, so "Juan" and "JUAN" count as
            // the same wholesaler.
            string query = "SELECT COUNT (*) FROM Mayoristas WHERE LOWER(nombre) = LOWER(@nombre)";
            DBScript.dbCommand.CommandText = query;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombre", nombre.ToLower()));

            int count = Convert.ToInt32(DBScript.dbCommand.ExecuteScalar());
            // On a duplicate the connection is closed and the panel stays up with the error
            // shown.
            if (count > 0)
            {
                ErrorDuplicadosScript.MostrarErrorDuplicado("Mayorista duplicado", "Ya existe un mayorista con el nombre que estás queriendo registrar.", panelCrearMayorista);
                DBScript.CerrarDB();
                return;
            }

            // PlayerPrefs.GetString returns an empty string when the key is missing, which falls
            // through to "Anónimo".
            string usuarioSesion = PlayerPrefs.GetString("sesionIniciada-nombre");
            string usuario = string.IsNullOrEmpty(usuarioSesion) ? "Anónimo" : usuarioSesion;

            string sqlQuery = "INSERT INTO Mayoristas (nombre, descuento, registro, 'ultima venta', 'venta total', email, telefono, domicilio) VALUES (@nombre, @descuento, @registro, @ultimaVenta, @ventaTotal, @email, @telefono, @domicilio)";
            DBScript.dbCommand.CommandText = sqlQuery;
            string ultimaVentaInicial = "-";
            string ventaTotalInicial = "0";

            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombre", nombre));
            // The discount is stored as text with two decimals and a percent sign: "10" becomes
            // "10.00%". Text that does not parse throws here, so the catch logs it, closes the
            // database and leaves the panel open.
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@descuento", double.Parse(descuento).ToString("0.00") + "%"));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@registro", fechaRegistro));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@ultimaVenta", ultimaVentaInicial));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@ventaTotal", ventaTotalInicial));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@email", email));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@telefono", telefono));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@domicilio", domicilio));
            DBScript.dbCommand.ExecuteNonQuery();
            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;
            // The connection is closed here because CrearTablaMayorista and the scene change both
            // run afterwards, and CrearTablaMayorista opens its own connection.
            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;

            CerrarPanelCrearMayorista();
            CrearTablaMayorista(nombre);
            // The timestamp uses a 12-hour clock with an AM/PM marker.
            CreacionDeRegistrosScript.CrearRegistro(usuario, "creó al mayorista", "'" + nombre + "'", DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"), "Mayoristas");
            OpcionesGeneralesMayoristasScript.CambiarEscenaScript.CambiarEscenaA("Mayoristas");
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            DBScript.CerrarDB();
        }
    }


    /// <summary>
    /// Save is allowed only when all six fields are non-empty. Content is not checked here, so a
    /// non-numeric discount is caught only when saving.
    /// </summary>
    bool camposCompletos()
    {
        bool IFnombre = !string.IsNullOrEmpty(nombreIF.text);
        bool IFemail = !string.IsNullOrEmpty(emailIF.text);
        bool IFtelefono = !string.IsNullOrEmpty(telefonoIF.text);
        bool IFdomicilio = !string.IsNullOrEmpty(domicilioIF.text);
        bool IFdescuento = !string.IsNullOrEmpty(descuentoIF.text);
        bool IFfechaRegistro = !string.IsNullOrEmpty(fechaRegistroIF.text);

        if (IFnombre & IFemail & IFtelefono & IFdomicilio & IFdescuento & IFfechaRegistro)
        {
            return true;
        }
        return false;
    }


    void CrearTablaMayorista(string nombreMayorista)
    {
        try
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string nombreTablaMayorista = "MAYORISTA: " + nombreMayorista;
            // Inner double quotes are doubled so the name stays one quoted identifier: Juan "J"
            // gives "MAYORISTA: Juan ""J""". WHERE 1=0 copies the columns of VentasDelDia but no
            // rows. If the table already exists, the exception is logged and nothing else happens.
            string query = $"CREATE TABLE \"{nombreTablaMayorista.Replace("\"", "\"\"")}\" AS SELECT * FROM VentasDelDia WHERE 1=0";
            DBScript.dbCommand.CommandText = query;
            DBScript.dbCommand.ExecuteNonQuery();
            DBScript.CerrarDB();
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            DBScript.CerrarDB();
        }
    }
}
