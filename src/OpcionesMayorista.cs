/*
 * Handles the per-row options of a wholesale customer list: contact details, sales history,
 * editing and deletion. A customer's data is read from the row's UI prefab by child position (0
 * name, 1 discount, 2 registration date, 3 last sale, 6 email, 7 phone, 8 address). The customer's
 * sales live in a separate table named "MAYORISTA: " plus the customer name.
 * AbrirPanelOpcionesMayorista binds the row's id, prefab and name into the option buttons. Editing
 * updates the Mayoristas row and renames the sales table when the name changes, while deletion
 * removes the row and drops that table. All database work goes through the shared connection,
 * command and reader fields of ConexionDB, and each change is logged through CreacionDeRegistros
 * before the Mayoristas scene is reloaded.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OpcionesMayorista : MonoBehaviour
{
    [SerializeField]
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public CreacionDeRegistros CreacionDeRegistrosScript;
    public FooterToggle FToggleScript;
    public CalculosFooterVenta CalculosFooterScript;
    public ErrorDuplicados ErrorDuplicadosScript;
    /// <summary>
    /// Focus order for Tab in the edit panel; currentSelectionIndex points into it and starts at
    /// the first entry.
    /// </summary>
    public List<Selectable> selectables;
    private int currentSelectionIndex = 0;

    public GameObject panelOpcionesMayorista;

    public GameObject panelEditarMayorista;
    /// <summary>
    /// Rebound on each AbrirPanelEditarMayorista call. They are read on every value change and
    /// again when the confirm button is clicked.
    /// </summary>
    private InputField nombreIF, descuentoIF, fechaRegistroIF, emailIF, telefonoIF, domicilioIF;
    public Button confirmarEdicionBtn;

    public GameObject panelError;
    public GameObject panelContactoMayorista;

    public GameObject prefabCaja;

    /// <summary>
    /// Templates for a sale line, the details footer of a sale and its calculations block, all
    /// placed under detallesCajaContainer.
    /// </summary>
    public GameObject prefabFilaCaja, prefabFooterCaja, prefabCalculosCaja;
    public GameObject detallesCajaContainer;
    public GameObject panelCajaMostrada;
    /// <summary>
    /// Swapped by CambiarObjetosEscena to move from the customer list to the sales view.
    /// </summary>
    public GameObject[] objetosAOcultar;
    public GameObject[] objetosAMostrar;
    public ScrollRect mayoristasScrollRect;

    public GameObject panelEliminarMayorista;

    private void Start()
    {
        if (selectables.Count > 0)
        {
            selectables[currentSelectionIndex].Select();
        }
    }

    private void Update()
    {
        // Only while the edit panel is shown, Tab closes a dropdown that loses focus, opens one
        // that gains it, and wraps from the last entry back to index 0.
        if (panelEditarMayorista.activeSelf)
        {
            if (Input.GetKeyDown(KeyCode.Tab))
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
    }

    /// <summary>
    /// The lambdas below capture this row's id, prefab and name, so each button acts on this row
    /// until the panel is opened for another one.
    /// </summary>
    public void AbrirPanelOpcionesMayorista(int id, GameObject prefab, string nombreMayorista)
    {
        // The buttons are found by fixed child positions 3 to 7, so reordering the panel's
        // children changes which action each button runs.
        Button cerrar = panelOpcionesMayorista.transform.GetChild(3).GetComponent<Button>(),
               contacto = panelOpcionesMayorista.transform.GetChild(4).GetComponent<Button>(),
               ventasMayorista = panelOpcionesMayorista.transform.GetChild(5).GetComponent<Button>(),
               editarMayorista = panelOpcionesMayorista.transform.GetChild(6).GetComponent<Button>(),
               eliminarMayorista = panelOpcionesMayorista.transform.GetChild(7).GetComponent<Button>();

        // Old listeners still hold the previously chosen row; clearing them keeps a click from
        // acting on that row as well.
        cerrar.onClick.RemoveAllListeners();
        contacto.onClick.RemoveAllListeners();
        ventasMayorista.onClick.RemoveAllListeners();
        editarMayorista.onClick.RemoveAllListeners();
        eliminarMayorista.onClick.RemoveAllListeners();

        cerrar.onClick.AddListener(CerrarPanelOpcionesMayorista);
        // The int id is passed on as a string and bound that way in the SQL parameters.
        contacto.onClick.AddListener(() => { AbrirPanelContactoMayorista(id.ToString(), prefab); });
        ventasMayorista.onClick.AddListener(() => { MostrarVentasMayorista(nombreMayorista); });
        editarMayorista.onClick.AddListener(() => { AbrirPanelEditarMayorista(id.ToString(), prefab); });
        eliminarMayorista.onClick.AddListener(() => { AbrirPanelEliminarMayorista(id.ToString(), prefab); });


        panelOpcionesMayorista.SetActive(true);

    }

    private void CerrarPanelOpcionesMayorista()
    {
        panelOpcionesMayorista.SetActive(false);
    }



    public void AbrirPanelEditarMayorista(string id, GameObject prefab)
    {
        CerrarPanelOpcionesMayorista();
        Button cerrar = panelEditarMayorista.transform.GetChild(2).GetComponent<Button>();
        cerrar.onClick.RemoveAllListeners();
        cerrar.onClick.AddListener(CerrarPanelEditarMayorista);

        Transform datosTransform = panelEditarMayorista.transform.GetChild(3);

        // The name shown on the row before editing. AplicarEdicion compares it with the new name
        // to decide whether the sales table must be renamed.
        string nombreAnteriorMayorista = prefab.transform.GetChild(0).GetComponent<Text>().text;

        // Each field is the first child of a slot under the panel's fourth child, in the order
        // name, email, phone, address, discount, date. This order differs from the order of the
        // row's children.
        nombreIF = datosTransform.GetChild(0).GetChild(0).GetComponent<InputField>();
        emailIF = datosTransform.GetChild(1).GetChild(0).GetComponent<InputField>();
        telefonoIF = datosTransform.GetChild(2).GetChild(0).GetComponent<InputField>();
        domicilioIF = datosTransform.GetChild(3).GetChild(0).GetComponent<InputField>();
        descuentoIF = datosTransform.GetChild(4).GetChild(0).GetComponent<InputField>();
        fechaRegistroIF = datosTransform.GetChild(5).GetChild(0).GetComponent<InputField>();

        nombreIF.text = prefab.transform.GetChild(0).GetComponent<Text>().text;
        descuentoIF.text = prefab.transform.GetChild(1).GetComponent<Text>().text;
        fechaRegistroIF.text = prefab.transform.GetChild(2).GetComponent<Text>().text;
        // The last-sale text is not shown in the form; it is only carried along to AplicarEdicion.
        string ultimaVenta = prefab.transform.GetChild(3).GetComponent<Text>().text;
        emailIF.text = prefab.transform.GetChild(6).GetComponent<Text>().text;
        telefonoIF.text = prefab.transform.GetChild(7).GetComponent<Text>().text;
        domicilioIF.text = prefab.transform.GetChild(8).GetComponent<Text>().text;

        // Every change to any field reevaluates whether the confirm button is usable.
        nombreIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        descuentoIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        fechaRegistroIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        emailIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        telefonoIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        domicilioIF.onValueChanged.AddListener(ActualizarInteractividadBoton);

        // Sets the button state for the values just loaded, before any edit is made.
        ActualizarInteractividadBoton(null);

        confirmarEdicionBtn.onClick.RemoveAllListeners();
        // The lambda reads the fields at click time, so it saves what the user typed. The id and
        // the previous name stay fixed from this call.
        confirmarEdicionBtn.onClick.AddListener(() => { AplicarEdicion(nombreIF.text, descuentoIF.text, fechaRegistroIF.text, ultimaVenta, emailIF.text, telefonoIF.text, domicilioIF.text, id, nombreAnteriorMayorista); });


        panelEditarMayorista.SetActive(true);
    }

    private void ActualizarInteractividadBoton(string text)
    {
        // The text argument is ignored. The button is enabled only when all six fields are
        // non-empty, so clearing any one of them, such as email, disables saving.
        bool interactable = !string.IsNullOrEmpty(nombreIF.text) &&
                            !string.IsNullOrEmpty(descuentoIF.text) &&
                            !string.IsNullOrEmpty(fechaRegistroIF.text) &&
                            !string.IsNullOrEmpty(emailIF.text) &&
                            !string.IsNullOrEmpty(telefonoIF.text) &&
                            !string.IsNullOrEmpty(domicilioIF.text);

        confirmarEdicionBtn.interactable = interactable;
    }

    //EDITAR MAYORISTA
    private void AplicarEdicion(string nombre, string descuento, string fechaRegistro, string ultimaVenta, string email, string telefono, string domicilio, string id, string nombreAnteriorMayorista)
    {
        try
        {
            //RENOMBRAR TABLA
            if (nombreAnteriorMayorista != nombre)
            {
                // Only a changed name reaches this lookup, which asks sqlite_master whether a
                // table already uses the new name. Renaming "Perez" to "Gomez" with no "MAYORISTA:
                // Gomez" table leads to a rename. If such a table exists, it belongs to another
                // customer and the edit stops. Renaming "Perez" to "PEREZ" finds "MAYORISTA:
                // Perez" itself and skips the rename.
                DBScript.AbrirDB();
                // SQLite compares table names without regard to ASCII case, and so does this check.
                string sqliteQuery = "SELECT name FROM sqlite_master WHERE type='table' AND name=@nombreTabla COLLATE NOCASE";

                DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
                DBScript.dbCommand.CommandText = sqliteQuery;
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombreTabla", "MAYORISTA: " + nombre));
                object result = DBScript.dbCommand.ExecuteScalar();

                if (result == null || result == DBNull.Value)
                {
                    // Runs on the connection opened above, before that connection is closed.
                    RenombrarTabla(nombreAnteriorMayorista, nombre);
                }
                // A change of case alone finds the customer's own table, which keeps its name and
                // is still found under the new one.
                else if (!string.Equals((string)result, "MAYORISTA: " + nombreAnteriorMayorista, StringComparison.OrdinalIgnoreCase))
                {
                    ErrorDuplicadosScript.MostrarErrorDuplicado(
                        "Mayorista duplicado",
                        "Estás queriendo renombrar a '" + nombreAnteriorMayorista + "' a '" + nombre + "'. Sin embargo, ya existe un mayorista con ese nombre.",
                        panelEditarMayorista
                    );
                    // The early return skips the Mayoristas update; the connection opened above is
                    // closed first.
                    DBScript.CerrarDB();
                    return;
                }

                // The command and connection used for the lookup are released before the update
                // opens its own.
                DBScript.dbCommand.Dispose();
                DBScript.dbCommand = null;

                DBScript.dbConnection.Close();
                DBScript.dbConnection = null;
            }

            //GUARDAR CAMBIOS EN BDD
            string nombreUsuario = PlayerPrefs.GetString("sesionIniciada-nombre");
            string nombreUsuarioRegistro = string.IsNullOrEmpty(nombreUsuario) ? "Anónimo" : nombreUsuario;

            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            // The row is matched by id, so the name itself can change. The parameters are bound by
            // name, so the order in which they are added does not matter.
            string query = "UPDATE Mayoristas SET nombre = @nombre, descuento = @descuento, registro = @fechaRegistro, email = @email, telefono = @telefono, domicilio = @domicilio WHERE id = @id";
            DBScript.dbCommand.CommandText = query;

            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombre", nombre));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@email", email));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@telefono", telefono));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@domicilio", domicilio));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@descuento", descuento));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fechaRegistro", fechaRegistro));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@id", id));

            DBScript.dbCommand.ExecuteNonQuery();

            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;

            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;

            // Reached only after the update succeeded. The log timestamp uses a 12-hour clock with
            // an AM/PM marker.
            CerrarPanelEditarMayorista();
            CreacionDeRegistrosScript.CrearRegistro(nombreUsuarioRegistro, "editó al mayorista", "'" + nombre + "'", DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"), "Mayoristas");
            CambiarEscenaScript.CambiarEscenaA("Mayoristas");
        }
        catch (System.Exception error)
        {
            // Errors from the lookup, the rename or the update all land here. The connection is
            // closed, and the edit panel stays open.
            Debug.Log(error);
            DBScript.CerrarDB();
        }
    }

    private void RenombrarTabla(string anteriorNombre, string nuevoNombre)
    {
        try
        {
            // Each name is wrapped in single quotes with every embedded quote doubled, so a'b
            // becomes 'MAYORISTA: a''b'.
            string renameTableSQL = "ALTER TABLE " + 
                                    "'MAYORISTA: " + anteriorNombre.Replace("'", "''") + "'" + 
                                    " RENAME TO " +
                                    "'MAYORISTA: " + nuevoNombre.Replace("'", "''") + "'";
            // Uses the connection the caller opened; this method neither opens nor closes it.
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            DBScript.dbCommand.CommandText = renameTableSQL;
            DBScript.dbCommand.ExecuteNonQuery();
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            // A failed rename stops the edit, so the row keeps the name its table has.
            throw;
        }
    }

    public void CerrarPanelEditarMayorista()
    {
        panelEditarMayorista.SetActive(false);
    }

    private void AbrirPanelContactoMayorista(string id, GameObject prefab)
    {
        CerrarPanelOpcionesMayorista();
        Button cerrar = panelContactoMayorista.transform.GetChild(2).GetComponent<Button>();
        cerrar.onClick.RemoveAllListeners();
        cerrar.onClick.AddListener(CerrarPanelContactoMayorista);

        Transform datosTransform = panelContactoMayorista.transform.GetChild(3);

        // Name, email, phone and address come from the row prefab's children 0, 6, 7 and 8. They
        // fill the panel's text slots 0 to 3 in that order.
        string nombreMayorista = prefab.transform.GetChild(0).GetComponent<Text>().text;
        string email = prefab.transform.GetChild(6).GetComponent<Text>().text;
        string telefono = prefab.transform.GetChild(7).GetComponent<Text>().text;
        string domicilio= prefab.transform.GetChild(8).GetComponent<Text>().text;

        datosTransform.GetChild(0).GetComponent<Text>().text = nombreMayorista;
        datosTransform.GetChild(1).GetComponent<Text>().text = email;
        datosTransform.GetChild(2).GetComponent<Text>().text = telefono;
        datosTransform.GetChild(3).GetComponent<Text>().text = domicilio;

        panelContactoMayorista.SetActive(true);
    }

    private void CerrarPanelContactoMayorista()
    {
        panelContactoMayorista.SetActive(false);
    }

    private void MostrarVentasMayorista(string nombreMayorista)
    {
        CerrarPanelOpcionesMayorista();

        // Sale dates that already have a footer. The lines of one sale share the value of column
        // 11, so only the first of them adds the footer and calculations blocks.
        List<string> footersMostrados = new List<string>();
        string ventaActual = "";
        int indiceInstancia = 0;

        try
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            // The customer name is used as stored, with embedded double quotes doubled, so the
            // whole table name is read as one quoted identifier.
            string query = $"SELECT * FROM \"{("MAYORISTA: " + nombreMayorista).Replace("\"", "\"\"")}\"";
            DBScript.dbCommand.CommandText = query;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();
            // The title shows the name in upper case, while the query above uses it unchanged.
            panelCajaMostrada.transform.GetChild(0).GetComponent<Text>().text = "MAYORISTA: " + nombreMayorista.ToUpper();

            while (DBScript.dataReader.Read())
            {
                //GUARDAR PREFAB
                var prefab = Instantiate(prefabFilaCaja);
                // Columns are read by position. Columns 0 to 7 fill the line: code and product as
                // text, quantity as an integer, and cost, discount, average price, profit and
                // subtotal with two decimals. Columns 8 to 10 hold the seller, payment method and
                // notes, and column 11 holds the sale date that groups lines into one sale.
                prefab.transform.SetParent(detallesCajaContainer.transform, false);
                prefab.gameObject.name = "Venta";

                //CODIGO
                prefab.transform.GetChild(0).GetComponent<Text>().text = DBScript.dataReader.GetString(0);

                //PRODUCTO
                prefab.transform.GetChild(1).GetComponent<Text>().text = DBScript.dataReader.GetString(1);

                //PRECIO COSTO
                prefab.transform.GetChild(2).GetComponent<Text>().text = DBScript.dataReader.GetDouble(2).ToString("0.00");

                //CANTIDAD
                prefab.transform.GetChild(3).GetComponent<Text>().text = DBScript.dataReader.GetInt32(3).ToString();

                //DESCUENTO
                prefab.transform.GetChild(4).GetComponent<Text>().text = DBScript.dataReader.GetDouble(4).ToString("0.00");

                //PRECIO PROMEDIO
                prefab.transform.GetChild(5).GetComponent<Text>().text = DBScript.dataReader.GetDouble(5).ToString("0.00");

                //GANANCIA
                prefab.transform.GetChild(6).GetComponent<Text>().text = DBScript.dataReader.GetDouble(6).ToString("0.00");

                //SUBTOTAL 
                prefab.transform.GetChild(7).GetComponent<Text>().text = DBScript.dataReader.GetDouble(7).ToString("0.00");

                //INFORMACION DUPLICADA
                ventaActual = DBScript.dataReader.GetString(11);

                if (!footersMostrados.Contains(ventaActual))
                {
                    // Both blocks are inserted at the new line's position. If the line sits at
                    // index 4, the footer takes index 4 and pushes the line to 5; the calculations
                    // block then takes 4, which gives the order Calculos, Detalles, Venta. Later
                    // lines of the same sale are appended below.
                    indiceInstancia = prefab.transform.GetSiblingIndex();
                    var prefabFooter = Instantiate(prefabFooterCaja);
                    prefabFooter.transform.SetParent(detallesCajaContainer.transform, false);
                    prefabFooter.transform.SetSiblingIndex(indiceInstancia);
                    prefabFooter.gameObject.name = "Detalles";

                    //VENDEDOR(A)
                    prefabFooter.transform.GetChild(0).GetComponent<Text>().text = "VENDEDOR(A): " + DBScript.dataReader.GetString(8);

                    //MEDIO DE PAGO
                    prefabFooter.transform.GetChild(1).GetComponent<Text>().text = "MEDIO DE PAGO: " + DBScript.dataReader.GetString(9);

                    //OBSERVACIONES
                    prefabFooter.transform.GetChild(2).GetComponent<Text>().text = "OBSERVACIONES: " + DBScript.dataReader.GetString(10);

                    //FECHA
                    prefabFooter.transform.GetChild(3).GetComponent<Text>().text = "VENDIDO EL: " + DBScript.dataReader.GetString(11);

                    footersMostrados.Add(ventaActual);

                    var prefabCalculos = Instantiate(prefabCalculosCaja);
                    prefabCalculos.transform.SetParent(detallesCajaContainer.transform, false);
                    prefabCalculos.transform.SetSiblingIndex(indiceInstancia);
                    prefabCalculos.gameObject.name = "Calculos";

                    // Each block has its own switch button. Both pass the same footer and
                    // calculations pair and differ only in the button they hand over.
                    Button calculosSwitchBtn = prefabCalculos.transform.GetChild(5).GetComponent<Button>();
                    calculosSwitchBtn.onClick.RemoveAllListeners();
                    calculosSwitchBtn.onClick.AddListener(() => { FToggleScript.MostrarOcultarFooters(prefabFooter, prefabCalculos, calculosSwitchBtn); });

                    Button footerSwitchBtn = prefabFooter.transform.GetChild(4).GetComponent<Button>();
                    footerSwitchBtn.onClick.RemoveAllListeners();
                    footerSwitchBtn.onClick.AddListener(() => { FToggleScript.MostrarOcultarFooters(prefabFooter, prefabCalculos, footerSwitchBtn); });
                    
                }

            }

            // Totals are computed once, after every line and block exists.
            CalculosFooterScript.ObtenerCalculos();
            footersMostrados.Clear();

            DBScript.CerrarDB();
            CambiarObjetosEscena();
        }
        catch (System.Exception error)
        {
            // A failure stops filling the view. Blocks already added stay in the container, and
            // the customer list stays in view.
            Debug.Log(error.Message);
            DBScript.CerrarDB();
            
        }
        

    }

    private void CambiarObjetosEscena()
    {
        // Detaches the scrollbar from the customer list's scroll rect while the sales view is
        // shown.
        mayoristasScrollRect.verticalScrollbar = null;

        foreach (GameObject objeto in objetosAOcultar)
        {
            objeto.SetActive(false);
        }

        foreach (GameObject objeto in objetosAMostrar)
        {
            objeto.SetActive(true);
        }

        // GameObject.Find only returns active objects, so this lookup comes after objetosAMostrar
        // is activated. The back button reloads the Mayoristas scene.
        Button button = GameObject.Find("BotonVolverMayoristas").GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => { CambiarEscenaScript.CambiarEscenaA("Mayoristas"); });
    }

    public void AbrirPanelEliminarMayorista(string id, GameObject prefab)
    {
        CerrarPanelOpcionesMayorista();

        // This upper-cased name is used in the confirmation message; the table to drop is located
        // by the name as stored.
        string nombreMayorista = prefab.transform.GetChild(0).GetComponent<Text>().text.ToUpper();

        string mensaje = "¿Eliminar permanentemente al mayorista " + nombreMayorista + "?" +
                          "\nSe borrarán todos sus datos.";
        panelEliminarMayorista.transform.GetChild(2).GetComponent<Text>().text = mensaje;

        Button confimarEliminacion = panelEliminarMayorista.transform.GetChild(4).GetComponent<Button>();
        confimarEliminacion.onClick.RemoveAllListeners();
        // The name is read again from the row at click time, without upper-casing.
        confimarEliminacion.onClick.AddListener(() => { ConfirmarEliminacionDeMayorista(id, prefab.transform.GetChild(0).GetComponent<Text>().text); });

        Button cancelarEliminacion = panelEliminarMayorista.transform.GetChild(5).GetComponent<Button>();
        cancelarEliminacion.onClick.RemoveAllListeners();
        cancelarEliminacion.onClick.AddListener(CerrarPanelEliminarMayorista);

        panelEliminarMayorista.SetActive(true);
    }

    private void ConfirmarEliminacionDeMayorista(string id, string nombreMayorista)
    {
        try
        {
            string nombreUsuario = PlayerPrefs.GetString("sesionIniciada-nombre");
            string nombreUsuarioRegistro = string.IsNullOrEmpty(nombreUsuario) ? "Anónimo" : nombreUsuario;

            // Deletes the Mayoristas row. The connection stays open for EliminarTablaMayorista,
            // which closes it.
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string query = "DELETE FROM Mayoristas WHERE id = @id";
            DBScript.dbCommand.CommandText = query;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@id", id));
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            CerrarPanelEliminarMayorista();
            // The drop handles its own errors, so a failed drop still logs the deletion and
            // reloads the scene with the row gone.
            EliminarTablaMayorista(nombreMayorista);
            CreacionDeRegistrosScript.CrearRegistro(nombreUsuarioRegistro, "eliminó al mayorista", "'" + nombreMayorista + "'", DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"), "Mayoristas");
            CambiarEscenaScript.CambiarEscenaA("Mayoristas");
        }
        catch (System.Exception error)
        {
            // A failure before CerrarPanelEliminarMayorista runs leaves the confirmation panel
            // open.
            Debug.Log(error);
        }
    }

    private void EliminarTablaMayorista(string nombreMayorista)
    {
        try
        {
            // The name arrives as stored, the same one CreacionMayorista named the table with.
            string nombreTabla = "MAYORISTA: " + nombreMayorista;
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            // IF EXISTS makes a missing sales table a no-op. Embedded double quotes are doubled,
            // as in MostrarVentasMayorista.
            string query = $"DROP TABLE IF EXISTS \"{nombreTabla.Replace("\"", "\"\"")}\"";
            DBScript.dbCommand.CommandText = query;
            DBScript.dbCommand.ExecuteNonQuery();

            // Closes the connection that ConfirmarEliminacionDeMayorista opened.
            DBScript.CerrarDB();
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void CerrarPanelEliminarMayorista()
    {
        panelEliminarMayorista.SetActive(false);
    }
}
