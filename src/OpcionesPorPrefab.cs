/*
 * Handles the per-row actions of the payment-method list. AbrirPanelOpciones receives a row's
 * prefab and database id and rebinds the options panel's close, edit and delete buttons to that
 * row. Editing copies the row's displayed texts into the edit form, and AplicarEdicion refuses a
 * name used by another row before running the UPDATE. Deleting asks for confirmation and then
 * removes the row by id. Each successful change writes an activity record and changes to the
 * MediosDePago scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;

public class OpcionesPorPrefab : MonoBehaviour
{
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public CreacionDeRegistros CreacionDeRegistrosScript;
    public ErrorDuplicados ErrorDuplicadosScript;
    
    /// <summary>
    /// Controls visited by Tab, in list order, while the edit panel is active; Start focuses the
    /// first one when the list is not empty.
    /// </summary>
    public List<Selectable> selectables;
    private int currentSelectionIndex = 0;

    public GameObject panelOpcionesMdpago;
    public GameObject panelEditarMedioDePago;
    /// <summary>
    /// The edit form's controls are looked up under panelEditarMedioDePago each time the edit panel
    /// opens, not assigned in the inspector.
    /// </summary>
    private InputField nombreIF;
    private Dropdown cuotasDropdown;
    private Dropdown estadoDropdown;
    private InputField detalleIF;
    private InputField fechaCreacionIF;
    public Button confirmarEdicionBtn;
    public GameObject panelEliminarMedioDePago;


    private void Start() {
        if (selectables.Count > 0) {
            selectables[currentSelectionIndex].Select();
        }
    }

    private void Update() {
        // Same wrap-around as the goods form: after the last selectable the index returns to 0,
        // collapsing a dropdown being left and expanding one being entered.
        if (panelEditarMedioDePago.activeSelf && Input.GetKeyDown(KeyCode.Tab)) {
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

    public void AbrirPanelOpciones(GameObject prefab, int id) {

        // One panel serves every row, so each opening removes the previous row's handlers before
        // binding closures that capture this prefab and id; otherwise a click could act on several
        // rows.
        Button btnCerrar = panelOpcionesMdpago.transform.GetChild(3).GetComponent<Button>();
        btnCerrar.onClick.RemoveAllListeners();
        btnCerrar.onClick.AddListener(CerrarPanelOpciones);

        Button btnEditar = panelOpcionesMdpago.transform.GetChild(4).GetComponent<Button>();
        btnEditar.onClick.RemoveAllListeners();
        btnEditar.onClick.AddListener(() => MostrarPanelEditarMedioDePago(prefab, id));

        Button btnEliminar = panelOpcionesMdpago.transform.GetChild(5).GetComponent<Button>();
        btnEliminar.onClick.RemoveAllListeners();
        btnEliminar.onClick.AddListener(() => AbrirPanelEliminarMdpago(prefab, id.ToString()));

        panelOpcionesMdpago.SetActive(true);
    }

    public void CerrarPanelOpciones() {
        panelOpcionesMdpago.SetActive(false);
    }

    public void MostrarPanelEditarMedioDePago(GameObject prefab, int id) {
        CerrarPanelOpciones();

        // Child 3 of the edit panel holds five rows, each with its control as first child: name,
        // cuotas, estado, detail and creation date.
        Transform fullPanelEditarMedioDePago = panelEditarMedioDePago.transform.GetChild(3);
        nombreIF = fullPanelEditarMedioDePago.GetChild(0).GetChild(0).GetComponent<InputField>();
        cuotasDropdown = fullPanelEditarMedioDePago.GetChild(1).GetChild(0).GetComponent<Dropdown>();
        estadoDropdown = fullPanelEditarMedioDePago.GetChild(2).GetChild(0).GetComponent<Dropdown>();
        detalleIF = fullPanelEditarMedioDePago.GetChild(3).GetChild(0).GetComponent<InputField>();
        fechaCreacionIF = fullPanelEditarMedioDePago.GetChild(4).GetChild(0).GetComponent<InputField>();

        nombreIF.text = prefab.transform.GetChild(0).GetComponent<Text>().text;
        // The option chosen is the one whose text exactly equals the row's displayed text;
        // FindIndex yields -1 when none matches.
        cuotasDropdown.value = cuotasDropdown.options.FindIndex(option => option.text == prefab.transform.GetChild(1).GetComponent<Text>().text);
        estadoDropdown.value = estadoDropdown.options.FindIndex(option => option.text == prefab.transform.GetChild(2).GetComponent<Text>().text);
        detalleIF.text = prefab.transform.GetChild(3).GetComponent<Text>().text;
        fechaCreacionIF.text = prefab.transform.GetChild(4).GetComponent<Text>().text;

        // The handler ignores its argument and rereads nombreIF, so only the name decides the
        // button even when detail or date change.
        nombreIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        detalleIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        fechaCreacionIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        
        // The listeners are attached after the fields were filled, so this call sets the initial
        // button state for the loaded name; null is fine since the argument is unused.
        ActualizarInteractividadBoton(null);

        confirmarEdicionBtn.onClick.RemoveAllListeners();
        // The lambda reads the fields at click time, not at binding, so edits made in the form are
        // what get saved; only id is fixed here.
        confirmarEdicionBtn.onClick.AddListener(() => AplicarEdicion(
            nombreIF.text, 
            cuotasDropdown.options[cuotasDropdown.value].text, 
            estadoDropdown.options[estadoDropdown.value].text,
            detalleIF.text,
            fechaCreacionIF.text,
            id 
        ));
        panelEditarMedioDePago.SetActive(true);
    }

    private void ActualizarInteractividadBoton(string text) {
        bool nameNotEmpty = !string.IsNullOrEmpty(nombreIF.text);
        confirmarEdicionBtn.interactable = nameNotEmpty;
    }
    
    /// <summary>
    /// Reads the stored name, checks for a clash only if the name changed, defaults the optional
    /// texts, updates, logs and changes scene. Any exception is only logged and the edit panel
    /// stays open.
    /// </summary>
    private void AplicarEdicion(string nombreMdpago, string cuotas, string estado, string detalle, string fechadecreacion, int id) {
        try {
            string currentName = ObtenerNombreActual(id);
            string newName = nombreMdpago;

            // Case-sensitive ordinal comparison, so an unchanged name skips the query. A null from
            // ObtenerNombreActual differs from any name, so the check still runs then.
            if (currentName != newName) {
                DBScript.AbrirDB();
                
                DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
                // LOWER on both sides makes the match ignore case, so "Efectivo" collides with
                // "efectivo". The record itself is left out, so a change of case alone is kept.
                string checkSql = "SELECT COUNT(*) FROM MediosDePago WHERE (LOWER(medio) = LOWER(@medio)) AND id != @id";
                DBScript.dbCommand.CommandText = checkSql;
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@medio", nombreMdpago.ToLower()));
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@id", id));
            
                int count = System.Convert.ToInt32(DBScript.dbCommand.ExecuteScalar());
                // On a clash the error is shown over the edit panel and the method releases the
                // command and connection, then returns before any update.
                if (count > 0) {
                    ErrorDuplicadosScript.MostrarErrorDuplicado("Medio duplicado", "Estás queriendo cambiar el nombre de un medio de pago a un nombre que ya está siento utilizado.", panelEditarMedioDePago);
                    
                    DBScript.dbCommand.Dispose();
                    DBScript.dbCommand = null;
                    DBScript.dbConnection.Close();
                    DBScript.dbConnection = null;
                    return;
                }
            }

            // An empty detail or date is stored as a dash instead of an empty string.
            if (string.IsNullOrEmpty(detalle)) {
                detalle = "-";
            }
            if (string.IsNullOrEmpty(fechadecreacion)) {
                fechadecreacion = "-";
            }

            string sesionIniciada = PlayerPrefs.GetString("sesionIniciada-nombre");
            string persona = string.IsNullOrEmpty(sesionIniciada) ? "Anónimo" : sesionIniciada;

            // Reopened because ObtenerNombreActual closes the connection and sets it to null;
            // AbrirDB also releases what the duplicate check left open.
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            // The brackets around fecha de creacion are needed because the column name contains
            // spaces.
            string sqlQuery = "UPDATE MediosDePago SET medio = @nombre, cuotas = @cuotas, descripcion = @detalle, estado = @estado, [fecha de creacion] = @fecha WHERE id = @id";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombre", nombreMdpago));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@cuotas", cuotas));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@estado", estado));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@detalle", detalle));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fecha", fechadecreacion));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@id", id));
            DBScript.dbCommand.ExecuteNonQuery();
            
            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;
            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;

            // The panel closes and the record is written only after ExecuteNonQuery returned; the
            // record carries the new name.
            CerrarPanelEditarMedioDePago();

            CreacionDeRegistrosScript.CrearRegistro(
                persona,
                "editó el medio de pago",
                "'" + nombreMdpago + "'",
                System.DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"),
                "MediosDePago"
            );
            CambiarEscenaScript.CambiarEscenaA("MediosDePago");
        }
        catch (System.Exception e) {
            Debug.Log(e);
        }
    }
    
    /// <summary>
    /// Returns the stored medio for id through ExecuteScalar. The result is null when no row
    /// matches, when the value is not a string, or when an exception occurs, which is logged by
    /// message only.
    /// </summary>
    private string ObtenerNombreActual(int id) {
        string currentName = null;
        try {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "SELECT medio FROM MediosDePago WHERE id = @id";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@id", id));
        
            currentName = DBScript.dbCommand.ExecuteScalar() as string;
            
            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;
            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;
        }
        catch (System.Exception e) {
            Debug.Log(e.Message);
        }
        return currentName;
    }

    public void CerrarPanelEditarMedioDePago() {
        panelEditarMedioDePago.SetActive(false);
    }

    public void AbrirPanelEliminarMdpago(GameObject prefab, string id) {
        CerrarPanelOpciones();

        // The name is uppercased once and used both in the confirmation text and in the activity
        // record written after deletion.
        string nombreMdpago = (prefab.transform.GetChild(0).GetComponent<Text>().text).ToUpper();
        string mensaje = "¿Eliminar permanentemente al medio de pago " + nombreMdpago + "?\nSe borrarán todos sus datos.";
        panelEliminarMedioDePago.transform.GetChild(2).GetComponent<Text>().text = mensaje;

        Button btnEliminar = panelEliminarMedioDePago.transform.GetChild(4).GetComponent<Button>();
        btnEliminar.onClick.RemoveAllListeners();
        // Rebound on every opening so the confirm button deletes only the row this panel was
        // opened for.
        btnEliminar.onClick.AddListener(() => ConfirmarEliminacionDeMedioDePago(id, nombreMdpago));

        Button btnCerrar = panelEliminarMedioDePago.transform.GetChild(5).GetComponent<Button>();
        btnCerrar.onClick.RemoveAllListeners();
        btnCerrar.onClick.AddListener(CerrarPanelEliminarMedioDePago);

        panelEliminarMedioDePago.SetActive(true);
    }

    /// <summary>
    /// The panel closes and the record is written right after the DELETE command runs. Any
    /// exception is only logged, and the panel stays open.
    /// </summary>
    private void ConfirmarEliminacionDeMedioDePago(string id, string nombreMdpago) {
        try {
            string sesionIniciada = PlayerPrefs.GetString("sesionIniciada-nombre");
            string persona = string.IsNullOrEmpty(sesionIniciada) ? "Anónimo" : sesionIniciada;

            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "DELETE FROM MediosDePago WHERE id = @id";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@id", id));
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            CerrarPanelEliminarMedioDePago();

            CreacionDeRegistrosScript.CrearRegistro(
                persona,
                "eliminó el medio de pago",
                "'" + nombreMdpago + "'",
                System.DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"),
                "MediosDePago"
            );
            CambiarEscenaScript.CambiarEscenaA("MediosDePago");
        }
        catch (System.Exception e) {
            Debug.Log(e);
        }
    }

    public void CerrarPanelEliminarMedioDePago() {
        panelEliminarMedioDePago.SetActive(false);
    }
}
