/*
 * Lists every row of the Empleados table as prefab rows and drives the per-employee panels:
 * options, contact details, edit and delete. InvocarEmpleados builds the rows once at Start and
 * stores each row's hidden fields (id, start date, contact data, stored password hash) in the row
 * button's closure. AbrirPanelOpciones passes those fields on to whichever panel the user picks.
 * Edits and deletions go through the shared ConexionDB command and connection, add an activity
 * record, then reload the Empleados scene so the list is rebuilt from the table. Update runs every
 * frame to move focus with Tab and to switch the form between seller and manager requirements.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Mono.Data.Sqlite;
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class MostrarEmpleados : MonoBehaviour
{
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public HasheoDeContrasena HasheoDeContrasenaScript;
    public CreacionDeRegistros CreacionDeRegistrosScript;
    public ErrorDuplicados ErrorDuplicadosScript;
    
    public GameObject empleadosContainer;
    public GameObject prefabEmpleado;

    /// <summary>
    /// Focus order for Tab navigation in the edit form. currentSelectionIndex is the position in
    /// this list and wraps to 0 after the last entry.
    /// </summary>
    public List<Selectable> selectables;
    private int currentSelectionIndex = 0;
    
    public GameObject panelOpcionesEmpleados;
    public GameObject panelContactoEmpleado;
    public GameObject panelEditarEmpleado;
    /// <summary>
    /// Edit form rows in a fixed order: children 0 to 9 are nombre, apellido, puesto, email,
    /// comision, contrasena, dni, venta historica, ingreso and telefono, each with its control as
    /// the row's first child.
    /// </summary>
    public Transform formularioEdicionContainer;
    public Button editarEmpleadoBtn;
    /// <summary>
    /// These references are replaced from formularioEdicionContainer each time the edit panel
    /// opens. Update reads nombreIF, apellidoIF, puestoDropdown and emailIF on every frame, so they
    /// must already be assigned before the first frame.
    /// </summary>
    public InputField nombreIF;
    public InputField apellidoIF;
    public Dropdown puestoDropdown;
    public InputField emailIF;
    public InputField comisionIF;
    public InputField contrasenaIF;
    public InputField dniIF;
    public InputField ventaHistoricaIF;
    public InputField ingresoIF;
    public InputField telefonoIF;
    /// <summary>
    /// Both flags are recomputed every frame by Update from the selected role.
    /// </summary>
    private bool contrasenaRequerida = false;
    private bool emailRequerido = false;

    public GameObject panelEliminarEmpleado;

    private Regex regex = new Regex("^[^@\\s]+@[^@\\s]+\\.[^@\\s]+$");
    
    void Start()
    {
        // The Count check avoids indexing an empty list. The first entry gets focus before the
        // employees are loaded.
        if (selectables.Count > 0)
        {
            selectables[currentSelectionIndex].Select();
        }
        
        InvocarEmpleados();
    }

    /// <summary>
    /// Tab handling runs only while the edit panel is shown. The role check at the end runs on
    /// every frame, so the password row and the email placeholder follow the dropdown as soon as it
    /// changes.
    /// </summary>
    void Update()
    {
        // Seleccionador de elementos con hotkeys - Editar empleado
        if (panelEditarEmpleado.activeSelf && Input.GetKeyDown(KeyCode.Tab))
        {
            // Ocultar el dropdown actual
            if (selectables[currentSelectionIndex] is Dropdown)
            {
                ((Dropdown)selectables[currentSelectionIndex]).Hide();
            }
            
            // Incrementar índice
            currentSelectionIndex++;
            
            // Wraps around: with 10 selectables, Tab on index 9 moves focus back to index 0.
            if (currentSelectionIndex >= selectables.Count)
            {
                currentSelectionIndex = 0;
            }
            
            // Seleccionar nuevo elemento
            selectables[currentSelectionIndex].Select();

            // Opening a dropdown when it gets focus lets the role be picked from the keyboard. It
            // is hidden again above when focus leaves it.
            if (selectables[currentSelectionIndex] is Dropdown)
            {
                ((Dropdown)selectables[currentSelectionIndex]).Show();
            }
        }

        string nombreEmpleado = formularioEdicionContainer.GetChild(0).GetChild(0).GetComponent<InputField>().text;
        string apellidoEmpleado = formularioEdicionContainer.GetChild(1).GetChild(0).GetComponent<InputField>().text;
        Dropdown puestoEmpleado = formularioEdicionContainer.GetChild(2).GetChild(0).GetComponent<Dropdown>();
        InputField emailEmpleado = formularioEdicionContainer.GetChild(3).GetChild(0).GetComponent<InputField>();
        Transform contrasenaPanel = formularioEdicionContainer.GetChild(5);
        InputField contrasenaEmpleado = contrasenaPanel.GetChild(0).GetComponent<InputField>();

        bool formularioCorrecto = !string.IsNullOrEmpty(nombreIF.text) && !string.IsNullOrEmpty(apellidoIF.text);
        string puesto = puestoDropdown.options[puestoDropdown.value].text;
        bool puestoValido = !string.IsNullOrEmpty(puesto);
        bool contrasenaValida = !contrasenaRequerida || !string.IsNullOrEmpty(contrasenaEmpleado.text);
        bool emailValido = !emailRequerido || !string.IsNullOrEmpty(emailIF.text);
        bool comisionValida = !string.IsNullOrEmpty(comisionIF.text);

        // Si se cambia a encargado/dueño, se requiere la contraseña y email
        if (puestoDropdown.options[puestoDropdown.value].text == "Encargad@" || puestoDropdown.options[puestoDropdown.value].text == "Dueñ@")
        {
            // The password row is the parent of the password field (form child 5). It is shown
            // only for the two manager roles.
            contrasenaRequerida = true;
            emailRequerido = true;
            emailIF.placeholder.GetComponent<Text>().text = "Campo obligatorio...";
            contrasenaEmpleado.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            // Any other role, including Vendedor@, drops both requirements and hides the password
            // row.
            contrasenaRequerida = false;
            emailRequerido = false;
            emailIF.placeholder.GetComponent<Text>().text = "...";
            contrasenaEmpleado.transform.parent.gameObject.SetActive(false);
        }
    }

    // Invocación de empleados y sus métodos según panel
    private void InvocarEmpleados()
    {
        // Exceptions are logged by message only, and the list keeps any rows already added.
        try
        {
            // Recorrido de tabla Empleados
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "SELECT * FROM Empleados";
            DBScript.dbCommand.CommandText = sqlQuery;

            // The reader is kept in DBScript.dataReader while the loop runs, so CerrarDB after the
            // loop can release it together with the command and connection.
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();
            while (DBScript.dataReader.Read())
            {
                // Each database row gets its own prefab instance. Passing false to SetParent keeps
                // the prefab's local layout instead of its world position.
                GameObject nuevoEmpleado = Instantiate(prefabEmpleado);
                nuevoEmpleado.transform.SetParent(empleadosContainer.transform, false);

                // Información del empleado
                string idEmpleado = DBScript.dataReader.GetInt32(0).ToString();
                // Ordinals follow the table's column order under SELECT *: 0 id, 1 nombre, 2
                // apellido, 3 puesto, 4 venta historica, 5 fecha de ingreso, 6 dni, 7 email, 8
                // telefono, 9 contrasena, 10 comision. Reordering the table's columns would shift
                // every read here.
                string nombreEmpleado = DBScript.dataReader.GetString(1);
                string apellidoEmpleado = DBScript.dataReader.GetString(2);
                string puestoEmpleado = DBScript.dataReader.GetString(3);
                // Venta historica is shown with two decimals, so 1234.5 becomes "1234.50". The
                // edit form later reads this text back and parses it. Comision keeps the default
                // double formatting.
                string ventaHistoricaEmpleado = DBScript.dataReader.GetDouble(4).ToString("0.00");
                string fechaIngresoEmpleado = DBScript.dataReader.GetString(5);
                string dniEmpleado = DBScript.dataReader.GetString(6);
                string emailEmpleado = DBScript.dataReader.GetString(7);
                string telefonoEmpleado = DBScript.dataReader.GetString(8);
                string contrasenaEmpleado = DBScript.dataReader.GetString(9);
                string comisionEmpleado = DBScript.dataReader.GetDouble(10).ToString();

                // The row prefab must hold Texts at children 0 to 4 (nombre, apellido, puesto,
                // venta historica, comision) and the info Button at child 5. Other panels read
                // names and values back from these same children.
                Transform nombreEmpleadoTransform = nuevoEmpleado.transform.GetChild(0);
                Transform apellidoEmpleadoTransform = nuevoEmpleado.transform.GetChild(1);
                Transform puestoEmpleadoTransform = nuevoEmpleado.transform.GetChild(2);
                Transform ventaHistoricaTransform = nuevoEmpleado.transform.GetChild(3);
                Transform comisionTransform = nuevoEmpleado.transform.GetChild(4);
                Button empleadoInfoBtn = nuevoEmpleado.transform.GetChild(5).GetComponent<Button>();

                nombreEmpleadoTransform.GetComponent<Text>().text = nombreEmpleado;
                apellidoEmpleadoTransform.GetComponent<Text>().text = apellidoEmpleado;
                puestoEmpleadoTransform.GetComponent<Text>().text = puestoEmpleado;
                ventaHistoricaTransform.GetComponent<Text>().text = ventaHistoricaEmpleado;
                comisionTransform.GetComponent<Text>().text = comisionEmpleado;

                // Boton - Informacion Empleado
                empleadoInfoBtn.onClick.AddListener(() => 
                {
                    // The lambda captures this iteration's locals, so each row's button opens the
                    // options for its own employee.
                    AbrirPanelOpciones(nuevoEmpleado, idEmpleado, fechaIngresoEmpleado, dniEmpleado, emailEmpleado, telefonoEmpleado, contrasenaEmpleado);
                });
            }

            DBScript.CerrarDB(); 
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    // Panel - Opciones Empleado
    private void AbrirPanelOpciones(GameObject nuevoEmpleado, string idEmpleado, string fechaRegistro, string dni, string email, string telefono, string contrasena)
    {
        // One options panel serves all rows. Every open replaces its buttons' listeners, so only
        // the most recently selected employee's closures remain and repeated clicks do not stack
        // handlers.
        panelOpcionesEmpleados.SetActive(true);

        // Boton - Datos Personales
        Button contactoEmpleadoBtn = panelOpcionesEmpleados.transform.GetChild(4).GetComponent<Button>();
        contactoEmpleadoBtn.onClick.RemoveAllListeners();
        contactoEmpleadoBtn.onClick.AddListener(() => MostrarDatosPersonales(nuevoEmpleado, fechaRegistro, dni, email, telefono));

        // Boton - Editar Empleado
        Button editarEmpleadoBtn = panelOpcionesEmpleados.transform.GetChild(5).GetComponent<Button>();
        editarEmpleadoBtn.onClick.RemoveAllListeners();
        editarEmpleadoBtn.onClick.AddListener(() => AbrirPanelEditarEmpleado(nuevoEmpleado, idEmpleado, fechaRegistro, dni, email, telefono, contrasena));

        // Boton - Eliminar Empleado
        Button eliminarEmpleadoBtn = panelOpcionesEmpleados.transform.GetChild(6).GetComponent<Button>();
        eliminarEmpleadoBtn.onClick.RemoveAllListeners();
        eliminarEmpleadoBtn.onClick.AddListener(() => AbrirPanelEliminarEmpleado(nuevoEmpleado, idEmpleado));
    }

    // Panel - Contacto Empleado / Datos Personales
    private void MostrarDatosPersonales(GameObject nuevoEmpleado, string fechaRegistro, string dni, string email, string telefono)
    {
        // Transforms de panel
        Transform nombreCompletoEmpleadoTransform = panelContactoEmpleado.transform.GetChild(1);
        Transform botonVolverPanel = panelContactoEmpleado.transform.GetChild(2);
        Transform datosEmpleadoTransform = panelContactoEmpleado.transform.GetChild(3);
        Transform fechaRegistroEmpleadoTransform = datosEmpleadoTransform.GetChild(0);
        Transform dniEmpleadoTransform = datosEmpleadoTransform.GetChild(1);
        // Email sits at data child 2 and telefono at child 3, even though they are fetched in the
        // opposite order here.
        Transform telefonoEmpleadoTransform = datosEmpleadoTransform.GetChild(3);
        Transform emailEmpleadoTransform = datosEmpleadoTransform.GetChild(2);
        
        // Texts
        Text nombre = nuevoEmpleado.transform.GetChild(0).GetComponent<Text>();
        Text apellido = nuevoEmpleado.transform.GetChild(1).GetComponent<Text>();
        Text nombreCompletoText = nombreCompletoEmpleadoTransform.GetComponent<Text>();
        Text fechaRegistroText = fechaRegistroEmpleadoTransform.GetComponent<Text>();
        Text dniText = dniEmpleadoTransform.GetComponent<Text>();
        Text emailText = emailEmpleadoTransform.GetComponent<Text>();
        Text telefonoText = telefonoEmpleadoTransform.GetComponent<Text>();

        // Boton - Volver
        Button volverPanelBtn = botonVolverPanel.GetComponent<Button>();
        volverPanelBtn.onClick.RemoveAllListeners();
        volverPanelBtn.onClick.AddListener(CerrarPanelContacto);

        // Cambio de texts
        string nombreCompletoEmpleado = (nombre.text + " " + apellido.text).ToUpper();
        nombreCompletoText.text = nombreCompletoEmpleado;
        fechaRegistroText.text = fechaRegistro;
        dniText.text = dni;
        emailText.text = email;
        telefonoText.text = telefono;

        panelOpcionesEmpleados.SetActive(false);
        panelContactoEmpleado.SetActive(true);
    }

    /// <summary>
    /// Going back from contact details also closes the options panel, returning straight to the
    /// list.
    /// </summary>
    private void CerrarPanelContacto()
    {     
        panelContactoEmpleado.SetActive(false);
        panelOpcionesEmpleados.SetActive(false);
    }

    public void CerrarPanelOpciones()
    {
        panelOpcionesEmpleados.SetActive(false);
    }

    // Panel - Editar empleado
    public void AbrirPanelEditarEmpleado(GameObject nuevoEmpleado, string idEmpleado, string fechaRegistro, string dni, string email, string telefono, string contrasena)
    {
        // The options panel is hidden before the form is filled, so only the edit panel stays on
        // screen.
        CerrarPanelOpciones();

        // Cargar campos formulario
        nombreIF = formularioEdicionContainer.transform.GetChild(0).GetChild(0).GetComponent<InputField>();
        apellidoIF = formularioEdicionContainer.transform.GetChild(1).GetChild(0).GetComponent<InputField>();
        puestoDropdown = formularioEdicionContainer.transform.GetChild(2).GetChild(0).GetComponent<Dropdown>();
        emailIF = formularioEdicionContainer.transform.GetChild(3).GetChild(0).GetComponent<InputField>();
        comisionIF = formularioEdicionContainer.transform.GetChild(4).GetChild(0).GetComponent<InputField>();
        contrasenaIF = formularioEdicionContainer.transform.GetChild(5).GetChild(0).GetComponent<InputField>();
        dniIF = formularioEdicionContainer.transform.GetChild(6).GetChild(0).GetComponent<InputField>();
        ventaHistoricaIF = formularioEdicionContainer.transform.GetChild(7).GetChild(0).GetComponent<InputField>();
        ingresoIF = formularioEdicionContainer.transform.GetChild(8).GetChild(0).GetComponent<InputField>();
        telefonoIF = formularioEdicionContainer.transform.GetChild(9).GetChild(0).GetComponent<InputField>();
        
        // Cargar datos empleado
        nombreIF.text = nuevoEmpleado.transform.GetChild(0).GetComponent<Text>().text;
        apellidoIF.text = nuevoEmpleado.transform.GetChild(1).GetComponent<Text>().text;
        // The role is restored by matching the row's puesto text to an option label, so the labels
        // must match the stored puesto values exactly.
        puestoDropdown.value = puestoDropdown.options.FindIndex(option => option.text == nuevoEmpleado.transform.GetChild(2).GetComponent<Text>().text);
        emailIF.text = email;
        // Comision and venta historica come from the row's displayed texts, so venta historica
        // arrives already rounded to two decimals, such as "1234.50".
        comisionIF.text = nuevoEmpleado.transform.GetChild(4).GetComponent<Text>().text;
        // The password field holds the stored hash. ConfirmarEdicionEmpleado compares the field
        // with that hash to tell whether a new password was typed.
        contrasenaIF.text = contrasena;
        dniIF.text = dni;
        ventaHistoricaIF.text = nuevoEmpleado.transform.GetChild(3).GetComponent<Text>().text;
        ingresoIF.text = fechaRegistro;
        telefonoIF.text = telefono;

        // Listeners observadores / validadores
        nombreIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        apellidoIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        emailIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        comisionIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        contrasenaIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        dniIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        ventaHistoricaIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        ingresoIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        telefonoIF.onValueChanged.AddListener(ActualizarInteractividadBoton);
        puestoDropdown.onValueChanged.AddListener(DropdownValueChanged);
        
        // Validar boton al abrir el panel
        ActualizarInteractividadBoton("");

        // Boton - Editar Empleado
        editarEmpleadoBtn.onClick.RemoveAllListeners();
        // The confirm button is cleared first, so it saves only the employee opened last, passing
        // that employee's id and stored hash.
        editarEmpleadoBtn.onClick.AddListener(() => ConfirmarEdicionEmpleado(idEmpleado, contrasena));
        
        // Mostrar panel
        panelEditarEmpleado.SetActive(true);
    }

    /// <summary>
    /// Adapts the dropdown's int event to the string-typed validator. The value is ignored because
    /// validation reads the dropdown directly.
    /// </summary>
    private void DropdownValueChanged(int value)
    {
        ActualizarInteractividadBoton("");
    }

    /// <summary>
    /// Enables the save button only when nombre and apellido have at least two characters each and
    /// comision is not empty. Any role other than "Vendedor@" also needs email and password of at
    /// least two characters. For example, nombre "A" disables the button, and so does a manager
    /// with an empty email. The text argument is ignored.
    /// </summary>
    private void ActualizarInteractividadBoton(string text)
    {
        bool formularioCorrecto = !string.IsNullOrEmpty(nombreIF.text) && nombreIF.text.Length > 1 && !string.IsNullOrEmpty(apellidoIF.text) && apellidoIF.text.Length > 1 && !string.IsNullOrEmpty(comisionIF.text);

        // If no option is labelled "Vendedor@", FindIndex returns -1 and no value matches, so
        // email and password are required for every role.
        if (puestoDropdown.value != puestoDropdown.options.FindIndex(option => option.text == "Vendedor@"))
        {
            formularioCorrecto = formularioCorrecto && !string.IsNullOrEmpty(emailIF.text) && emailIF.text.Length > 1 && !string.IsNullOrEmpty(contrasenaIF.text) && contrasenaIF.text.Length > 1;
        }
        
        editarEmpleadoBtn.interactable = formularioCorrecto;
    }
    
    /// <summary>
    /// Reads the form by position and fills empty optional fields with defaults. It stops on a name
    /// clash with another employee; otherwise it updates the row by id, adds an activity record and
    /// reloads the scene.
    /// </summary>
    private void ConfirmarEdicionEmpleado(string idEmpleado, string contrasenaGuardada)
    {
        try        
        {
            // Reemplazos de campos vacios
            string nombre = formularioEdicionContainer.GetChild(0).GetChild(0).GetComponent<InputField>().text;
            string apellido = formularioEdicionContainer.GetChild(1).GetChild(0).GetComponent<InputField>().text;
            // The stored role is the label of the selected option, not its index.
            string puesto = formularioEdicionContainer.GetChild(2).GetChild(0).GetComponent<Dropdown>().options[formularioEdicionContainer.GetChild(2).GetChild(0).GetComponent<Dropdown>().value].text;
            string email = formularioEdicionContainer.GetChild(3).GetChild(0).GetComponent<InputField>().text;
            string comision = formularioEdicionContainer.GetChild(4).GetChild(0).GetComponent<InputField>().text;
            // The field opens holding the stored hash: it is kept as is, and only a newly typed password is hashed.
            string contrasena = formularioEdicionContainer.GetChild(5).GetChild(0).GetComponent<InputField>().text;
            if (contrasena != contrasenaGuardada) {contrasena = HasheoDeContrasenaScript.HashearContrasena(contrasena); }
            string dni = formularioEdicionContainer.GetChild(6).GetChild(0).GetComponent<InputField>().text;
            string ventaHistorica = formularioEdicionContainer.GetChild(7).GetChild(0).GetComponent<InputField>().text;
            string ingreso = formularioEdicionContainer.GetChild(8).GetChild(0).GetComponent<InputField>().text;
            string telefono = formularioEdicionContainer.GetChild(9).GetChild(0).GetComponent<InputField>().text;
            
            // Empty fields get defaults: "-" for text fields, "0" for numbers and today's date as
            // dd/MM/yyyy for the start date. The "-" password default is applied after the hashing
            // step above.
            if (string.IsNullOrEmpty(email)) {email = "-"; }
            if (string.IsNullOrEmpty(comision)) {comision = "0"; }
            if (string.IsNullOrEmpty(contrasena)) {contrasena = "-"; }
            if (string.IsNullOrEmpty(ventaHistorica)) {ventaHistorica = "0"; }
            if (string.IsNullOrEmpty(ingreso)) {ingreso = DateTime.Now.ToString("dd/MM/yyyy"); }
            if (string.IsNullOrEmpty(dni)) {dni = "-"; }
            if (string.IsNullOrEmpty(telefono)) {telefono = "-"; }
            
            // Comprobar si ya existe otro empleado con mismo nombre y apellido
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            // The comparison ignores case on both columns and excludes the edited row, so saving
            // an employee under their own name passes. For example, editing id 3 to "ana pérez"
            // fails if id 5 is stored as "Ana Pérez".
            string sqlQuery2 = "SELECT COUNT(*) FROM Empleados WHERE LOWER(nombre) = LOWER(@nombre) AND LOWER(apellido) = LOWER(@apellido) AND id != @id";
            DBScript.dbCommand.CommandText = sqlQuery2;
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@nombre", nombre.ToLower()));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@apellido", apellido.ToLower()));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@id", idEmpleado));
            int count = Convert.ToInt32(DBScript.dbCommand.ExecuteScalar());
            // On a duplicate the edit panel is swapped for the error panel and nothing is written.
            // The connection opened above is closed first.
            if (count > 0) 
            {
                ErrorDuplicadosScript.MostrarErrorDuplicado("Empleado duplicado", "Ya existe un empleado registrado con ese nombre y apellido.", panelEditarEmpleado);
                DBScript.CerrarDB();
                return;
            }

            // Actualizar información de empleado
            string sesionIniciadaNombre = PlayerPrefs.GetString("sesionIniciada-nombre");
            string nombreSesionIniciada = string.IsNullOrEmpty(sesionIniciadaNombre) ? "Anónimo" : sesionIniciadaNombre;

            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "UPDATE Empleados SET nombre = @nombre, apellido = @apellido, puesto = @puesto, [venta historica] = @ventas, [fecha de ingreso] = @ingreso, dni = @dni, email = @email, comision = @comision, telefono = @telefono, contrasena = @contrasena WHERE id = @id";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@nombre", nombre));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@apellido", apellido));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@puesto", puesto));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@email", email));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@comision", comision));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@contrasena", contrasena));
            // Venta historica is stored as a number. Text that double.Parse cannot read, such as
            // "abc", throws before the update runs, and the catch below logs it and calls
            // CerrarDB.
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@ventas", double.Parse(ventaHistorica)));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@ingreso", ingreso));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@dni", dni));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@telefono", telefono));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@id", idEmpleado));
            DBScript.dbCommand.ExecuteNonQuery();
            // The command and connection are released directly and both shared references are
            // cleared, leaving ConexionDB with no open connection before the record is written.
            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;
            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;

            CerrarPanelEditarEmpleado();

            // Creación de nuevo registro
            string nombreCompletoEmpleado = nombre + " " + apellido;
            // The record names the session user, the action and the employee's new full name in
            // quotes. The timestamp uses a 12-hour clock with an AM/PM designator.
            CreacionDeRegistrosScript.CrearRegistro(nombreSesionIniciada, "editó al empleado", "'" + nombreCompletoEmpleado + "'", DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"), "Empleados");
            // Reloading the scene rebuilds the list from the table, so the edited row shows its
            // new values.
            CambiarEscenaScript.CambiarEscenaA("Empleados"); // Recargar escena
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            DBScript.CerrarDB();
        }
    }

    public void CerrarPanelEditarEmpleado()
    {
        panelEditarEmpleado.SetActive(false);
    }

    // Panel - Eliminar Empleado
    public void AbrirPanelEliminarEmpleado(GameObject nuevoEmpleado, string idEmpleado)
    {
        CerrarPanelOpciones();

        // Info empleado
        Text nombreEmpleado = nuevoEmpleado.transform.GetChild(0).GetComponent<Text>();
        Text apellidoEmpleado = nuevoEmpleado.transform.GetChild(1).GetComponent<Text>();
        // The uppercased full name is shown in the warning and also passed on for the activity
        // record.
        string nombreCompletoEmpleado = (nombreEmpleado.text + " " + apellidoEmpleado.text).ToUpper();

        // Cambiar texto panel - Confirmación de eliminar empleado
        string textoEliminacion = $"¿Eliminar permanentemente al empleado {nombreCompletoEmpleado}?\nSe borrarán todos sus datos del sistema.";
        // The delete panel must hold the warning Text at child 2, the confirm Button at child 4
        // and the cancel Button at child 5.
        Text textoAvisoEliminacion = panelEliminarEmpleado.transform.GetChild(2).GetComponent<Text>();
        textoAvisoEliminacion.text = textoEliminacion;

        // Boton - Confirmar Eliminación Empleado
        Button confirmarBtn = panelEliminarEmpleado.transform.GetChild(4).GetComponent<Button>();
        confirmarBtn.onClick.RemoveAllListeners();
        // Listeners are cleared first, so confirming deletes only the employee chosen last.
        confirmarBtn.onClick.AddListener(() => ConfirmarEliminacionDeEmpleado(idEmpleado, nombreCompletoEmpleado));

        // Boton - Cancelar Eliminación Empleado
        Button cancelarBtn = panelEliminarEmpleado.transform.GetChild(5).GetComponent<Button>();
        cancelarBtn.onClick.RemoveAllListeners();
        cancelarBtn.onClick.AddListener(CerrarPanelEliminarEmpleado);

        // Mostrar panel - Eliminar empleado
        panelEliminarEmpleado.SetActive(true);
    }

    // Confirmar ELiminar Empleado
    private void ConfirmarEliminacionDeEmpleado(string idEmpleado, string nombreCompletoEmpleado)
    {
        // Uses the same session fallback as the edit path: a missing name is logged as "Anónimo".
        string sesionIniciadaNombre = PlayerPrefs.GetString("sesionIniciada-nombre");
        string nombreSesionIniciada = string.IsNullOrEmpty(sesionIniciadaNombre) ? "Anónimo" : sesionIniciadaNombre;

        try
        {
            // Eliminación fila en tabla Empleados
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            // Deletion matches on id only. The name is used just for the activity record.
            string sqlQuery = "DELETE FROM Empleados WHERE id = @id";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@id", idEmpleado));
           
            // The DELETE runs through ExecuteReader; CerrarDB then releases the reader, command and
            // connection.
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();
            DBScript.CerrarDB();

            CerrarPanelEliminarEmpleado();

            // Creación de nuevo registro
            CreacionDeRegistrosScript.CrearRegistro(nombreSesionIniciada, "eliminó al empleado", "'" + nombreCompletoEmpleado +"'", DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"), "Empleados");
            // Reloading removes the deleted row from the rebuilt list.
            CambiarEscenaScript.CambiarEscenaA("Empleados"); // Recargar escena
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }
    }

    private void CerrarPanelEliminarEmpleado()
    {
        panelEliminarEmpleado.SetActive(false);
    }
}
