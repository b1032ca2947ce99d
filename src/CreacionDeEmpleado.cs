using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Form that registers a new employee. The Create button only becomes clickable once the required
/// fields are filled. Password and email are required only for "Encargad@" or "Dueñ@". On success
/// it stores the employee, logs who made the change and reloads the "Empleados" scene.
/// </summary>
public class CreacionDeEmpleado : MonoBehaviour
{
    // Referencias a otros scripts

    public ConexionDB DBScript;

    public OpcionesGeneralesEmpleados OpcionesGeneralesEmpleadosScript;
    public HasheoDeContrasena HasheoContrasenaScript;
    public VisibilidadContrasena VisibilidadContrasenaScript;
    public CreacionDeRegistros CreacionDeRegistrosScript;
    public ErrorDuplicados ErrorDuplicadosScript;

    // Componentes de la interfaz

    public GameObject panelCrearEmpleado;

    public InputField nombreIF, apellidoIF;
    public Dropdown puestoDropdown;

    public InputField contrasenaIF;
    public InputField ventaHistoricaIF, fechaDeIngresoIF, dniIF, emailIF, telefonoIF;
    public InputField comisionIF;
    public Button crearEmpleadoBtn;

    public Text errorTxt;

    // Este bool determina que el campo de "contraseña" es obligatorio si se crea un encargado/dueño
    bool contrasenaRequerida = false;
    bool emailRequerido = false;

    // Selección secuencial de campos

    public List<Selectable> selectables;

    int currentSelectionIndex = 0;

    void Start()
    {
        if (selectables.Count > 0)
        {
            selectables[currentSelectionIndex].Select();
        }
    }

    void Update()
    {
        // Verifica si los campos obligatorios tienen información...

        // Nombre y Apellido son campos obligatorios,
        // Puesto es necesario pues algunos campos son requeridos en ciertos puestos

        bool nomApeValida = !string.IsNullOrEmpty(nombreIF.text) && !string.IsNullOrEmpty(apellidoIF.text);
        // Throws if the dropdown has no options, since options[value] is read every frame.
        bool puestoValido = !string.IsNullOrEmpty(puestoDropdown.options[puestoDropdown.value].text);

        // Contraseña y email son obligatorios si el Puesto está en "Encargado/ Dueño"; la comisión siempre
        bool contrasenaValida = contrasenaRequerida ? !string.IsNullOrEmpty(contrasenaIF.text) : true;
        bool emailValido = emailRequerido ? !string.IsNullOrEmpty(emailIF.text) : true;
        bool comisionValida = !string.IsNullOrEmpty(comisionIF.text);

        // Verificar el puesto del empleado para determinar si la contraseña y el email son obligatorios
        if (puestoDropdown.options[puestoDropdown.value].text == "Encargad@" || puestoDropdown.options[puestoDropdown.value].text == "Dueñ@")
        {
            contrasenaRequerida = true;
            emailRequerido = true;
            emailIF.placeholder.GetComponent<Text>().text = "Campo obligatorio...";
            // Shows the whole container of the password field, not just the field. For other roles
            // the password field is hidden, but any text typed earlier is still hashed and saved.
            contrasenaIF.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            contrasenaRequerida = false;
            emailRequerido = false;
            emailIF.placeholder.GetComponent<Text>().text = "...";
            contrasenaIF.transform.parent.gameObject.SetActive(false);
        }

        // Habilita el btn si cumple con todos los campos obligatorios
        crearEmpleadoBtn.interactable = nomApeValida && puestoValido && contrasenaValida && emailValido && comisionValida;

        // Entrada del TAB

        if (panelCrearEmpleado.activeSelf && Input.GetKeyDown(KeyCode.Tab))
        {
            // Si el campo seleccionado es un Dropdown,
            // ocultar el menú desplegable antes de ir al siguiente campo
            if (selectables[currentSelectionIndex] is Dropdown)
            {
                (selectables[currentSelectionIndex] as Dropdown).Hide();
            }

            // Avanza al siguiente campo
            currentSelectionIndex++;

            // Vuelve al inicio si llega al final de la lista de campos
            if (currentSelectionIndex >= selectables.Count)
            {
                // Wraps around, so Tab cycles through the list forever.
                currentSelectionIndex = 0;
            }

            // Selecciona el siguiente campo
            selectables[currentSelectionIndex].Select();

            // Opens a dropdown as soon as it gets focus. The previous step hides it again when the
            // next Tab moves on.
            if (selectables[currentSelectionIndex] is Dropdown)
            {
                (selectables[currentSelectionIndex] as Dropdown).Show();
            }
        }
    }

    // Mostrar el panel para crear un nuevo empleado

    public void MostrarPanelCrearEmpleado()
    {
        // Closes the general options panel first, so only one panel is open at a time.
        OpcionesGeneralesEmpleadosScript.CerrarPanelOpcionesGenerales();

        // Limpia el valor por defecto de la fecha de ingreso,
        // para poder poner la fecha actual simpre que se muestre el panel
        fechaDeIngresoIF.text = DateTime.Now.ToString("dd/MM/yyyy");
        
        panelCrearEmpleado.SetActive(true);

        // Al hacer clic en el botón, llama a la función correspondiente
        crearEmpleadoBtn.onClick.RemoveAllListeners();
        // Clearing the listeners before adding one keeps a single handler. Otherwise each opening
        // of the panel would add another, and one click would insert the employee several times.
        crearEmpleadoBtn.onClick.AddListener(CrearEmpleado);
    }

    // Agregar el empleado nuevo a la base de datos

    void CrearEmpleado()
    {
        // Si la venta histórica está vacía poner 0
        if (string.IsNullOrEmpty(ventaHistoricaIF.text)) { ventaHistoricaIF.text = "0"; }

        // Si algún otro campo (que no sea obligatorio) está vacío, poner un guión
        if (string.IsNullOrEmpty(fechaDeIngresoIF.text)) { fechaDeIngresoIF.text = "-"; }
        // These placeholders are written into the input fields themselves. If saving fails, the
        // form keeps showing them.
        if (string.IsNullOrEmpty(emailIF.text)) { emailIF.text = "-"; }
        if (string.IsNullOrEmpty(dniIF.text)) { dniIF.text = "-"; }
        if (string.IsNullOrEmpty(telefonoIF.text)) { telefonoIF.text = "-"; }

        // Si la comisión está vacía poner 0
        if (string.IsNullOrEmpty(comisionIF.text)) { comisionIF.text = "0"; }

        // Obtener el nombre del empleado que está creando el registro

        string sesionIniciadaNombre = PlayerPrefs.GetString("sesionIniciada-nombre");
        // The log falls back to "Anónimo" when no session name is stored.
        string operarioEmpleado = string.IsNullOrEmpty(sesionIniciadaNombre) ? "Anónimo" : sesionIniciadaNombre;

        try
        {
            // Verifica que los campos obligatorios se hayan llenado correctamente

            bool camposObligatoriosLlenos = new[]
            {
                nombreIF.text,
                apellidoIF.text,
                fechaDeIngresoIF.text,
                comisionIF.text
            }.All(x => x.Length > 0);

            if (!camposObligatoriosLlenos)
            {
                errorTxt.text = "¡Faltan campos obligatorios por llenar!";
                errorTxt.gameObject.SetActive(true);
            }

            else
            {
                // Abre la base de datos
                DBScript.AbrirDB();
                // A new command starts with no parameters. The insert later gets its own command,
                // so the @nombre and @apellido added here are not added twice.
                DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

                // Consulta SQL para verificar si ya existe algún empleado con el mismo nombre y apellido
                string query = "SELECT COUNT(*) FROM Empleados WHERE LOWER(nombre) = LOWER(@nombre) AND LOWER(apellido) = LOWER(@apellido)";
                DBScript.dbCommand.CommandText = query;

                // Parámetros para la consulta SQL
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombre", nombreIF.text.ToLower()));
                // Both sides are lowercased, so the duplicate check ignores case: "Ana Pérez"
                // matches "ANA PÉREZ".
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@apellido", apellidoIF.text.ToLower()));

                // Ejecuta la consulta y verifica si ya existe un empleado
                if (Convert.ToInt32(DBScript.dbCommand.ExecuteScalar()) > 0)
                {
                    ErrorDuplicadosScript.MostrarErrorDuplicado("Empleado duplicado", "Ya existe un empleado registrado con ese nombre y apellido.", panelCrearEmpleado);
                    DBScript.CerrarDB();
                    // Returns with the form still open, so the user can change the name.
                    return;
                }

                // Abre la base de datos
                DBScript.AbrirDB();
                DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

                // Determina si hay una contraseña, en ese caso creará un nueva CUENTA en el sist;
                // de lo contrario, solo creará el EMPLEADO sin cuenta en el sistema
                bool hayContrasena = !string.IsNullOrEmpty(contrasenaIF.text);
                // Stays null when there is no password. It is then stored as an empty string, not
                // NULL.
                string contrasenaHasheada = null;

                if (hayContrasena)
                {
                    contrasenaHasheada = HasheoContrasenaScript.HashearContrasena(contrasenaIF.text);
                }

                // Consulta SQL

                string createReg = "INSERT INTO Empleados (nombre, apellido, puesto, 'venta historica', 'fecha de ingreso', dni, email, telefono, contrasena, comision) VALUES (@nombre, @apellido, @puesto, @ventaHistorica, @fechaDeIngreso, @dni, @email, @telefono, @contrasena, @comision)";
                DBScript.dbCommand.CommandText = createReg;

                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombre", nombreIF.text));
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@apellido", apellidoIF.text));
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@puesto", puestoDropdown.options[puestoDropdown.value].text));
                // double.Parse follows the current culture and throws on text that is not a
                // number. The catch below then logs it, nothing is inserted and the panel stays
                // open.
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@ventaHistorica", double.Parse(ventaHistoricaIF.text)));
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fechaDeIngreso", fechaDeIngresoIF.text));
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@dni", dniIF.text));
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@email", emailIF.text));
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@telefono", telefonoIF.text));
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@contrasena", contrasenaHasheada ?? string.Empty));
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@comision", comisionIF.text));

                // Running the command through ExecuteReader is what performs the insert.
                DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

                DBScript.CerrarDB();

                // Cierra el panel (si no pasaba ningún error)

                panelCrearEmpleado.SetActive(false);

                // Crear el registro del empleado creado

                string empleadoInvolucrado = nombreIF.text + " " + apellidoIF.text;

                CreacionDeRegistrosScript.CrearRegistro(
                operarioEmpleado,
                "registró al empleado",
                $"'{empleadoInvolucrado}'",
                DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"),
                "Empleados");

                // Recarga la escena actual
                OpcionesGeneralesEmpleadosScript.CambiarEscenaScript.CambiarEscenaA("Empleados");
            }
        }

        catch (Exception e)
        {
            // Any failure is written to the Unity console and shown in the form's error text.
            Debug.Log(e);
            DBScript.CerrarDB();
            errorTxt.text = "¡No se pudo registrar al empleado!";
            errorTxt.gameObject.SetActive(true);
        }
    }

    // Cierra el panel con el formulario (generalmente se pulsa en el botón de "Cerrar")

    public void CerrarPanelCrearEmpleado()
    {
        panelCrearEmpleado.SetActive(false);
        
        // Clearing only happens when the panel is closed. After a successful save the scene reload
        // resets the form instead.
        ReiniciarFormulario();
    }

    // Reiniciar todos los valores de los campos y el dropdown

    void ReiniciarFormulario()
    {
        nombreIF.text = null;
        apellidoIF.text = null;
        puestoDropdown.value = 0;
        contrasenaIF.text = null;
        ventaHistoricaIF.text = null;
        // The date is filled again instead of cleared, matching what MostrarPanelCrearEmpleado
        // writes.
        fechaDeIngresoIF.text = DateTime.Now.ToString("dd/MM/yyyy"); // Volver a poner la fecha por defecto
        dniIF.text = null;
        emailIF.text = null;
        telefonoIF.text = null;
        comisionIF.text = null;

        // Ocultar el aviso de campos obligatorios (si hubiera salido)
        errorTxt.gameObject.SetActive(false);
    }

    // Ocultar o mostrar la contraseña mientras el usuario la escribe

    public void ToggleMostrarContrasena()
    {
        VisibilidadContrasenaScript.OcultarMostrarContrasena(contrasenaIF);
    }
}
