using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

/// <summary>
/// Script que se encarga de gestionar el panel de registro de los datos del empleado
/// </summary>
public class RegistroDeEmpleado : MonoBehaviour
{
    //REFERENCIA A DEMAS SCRIPTS
    public NavegacionPaneles NavegacionPanelesScript;
    public ConexionDB DBScript;
    public EstadoIntroduccion EstadoIntroduccionScript;
    public HasheoDeContrasena HasheoContrasenaScript;
    public VisibilidadContrasena VisibilidadContrasenaScript;
    public CambioSpriteContrasena CambioSpriteContrasenaScript;

    //REFERENCIA A OBJETOS
    public GameObject panelEmpleado;
    public InputField nombreEmpleadoIF;
    public InputField apellidoEmpleadoIF;
    public InputField dniEmpleadoIF;
    public Dropdown puestoDropdown;
    public InputField contrasenaEmpleadoIF;
    public InputField ventaHistoricaIF;
    public InputField emailEmpleadoIF;
    public InputField telefonoEmpleadoIF;
    public InputField fechaIngresoEmpleadoIF;
    public InputField comisionEmpleadoIF;
    public Image ojoContrasenaImg;
    public Button siguienteBtn;

    //RESTRICCIONES DE LLENADO OBLIGATORIO DE CAMPOS
    private bool contrasenaRequerida = false;
    private bool emailRequerido = false;

    //TABULADO DE INPUTFIELD
    public List<Selectable> selectables;
    private int currentSelectionIndex = 0;

    #region METODOS UNITY
    //Metodos al iniciar el script

    private void Start()
    {
        // Seleccionar el primer elemento al inicio
        if (selectables.Count > 0)
        {
            selectables[currentSelectionIndex].Select();
        }

        // The join date is prefilled so that the date check in RegistrarEmpleado only fires if the
        // user clears the field.
        fechaIngresoEmpleadoIF.text = System.DateTime.Now.ToString("dd/MM/yyyy");
    }

    //Metodos que se ejecutan de manera constante

    private void Update()
    {
        //Lineas que activan o desactivan el boton "Siguiente"
        bool estaNombreLleno = nombreEmpleadoIF.text.Length > 2 && apellidoEmpleadoIF.text.Length > 2; //Se obliga a llenar nombre y apellido del empleado
        // An empty option text counts as no role chosen, so the first option of the dropdown can
        // act as a blank placeholder.
        bool estaPuestoSeleccionado = puestoDropdown.options[puestoDropdown.value].text.Length > 0; //Se obliga a seleccionar el puesto que tendrá el empleado

        //Lineas que verifican el llenado de campos "contraseña" e "email", si son requeridos para el rol del empleado seleccionado
        bool estaContrasenaLlena = contrasenaRequerida ? contrasenaEmpleadoIF.text.Length > 3 : true;
        bool estaEmailLleno = emailRequerido ? emailEmpleadoIF.text.Length > 5 : true;

        // Commission is the only field that must parse as a number here; an empty field fails
        // TryParse and keeps the button disabled.
        bool estaComisionLleno = double.TryParse(comisionEmpleadoIF.text, out double comision) && comision >= 0;

        //Lineas que habilitan o deshabilitan campos de llenado de acuerdo a la de seleccion de puestos de los empleados
        if (puestoDropdown.options[puestoDropdown.value].text == "Encargad@")
        {
            // The role flags are recomputed every frame from the dropdown text, so changing the
            // role updates the required fields at once.
            contrasenaRequerida = true;
            emailRequerido = true;
            contrasenaEmpleadoIF.gameObject.SetActive(true); //Se muestra el campo de llenado de "contraseña"
            emailEmpleadoIF.placeholder.GetComponent<Text>().text = "Campo obligatorio..."; //Se establece como campo obligatorio el llenado del "email"
        }
        else
        {
            contrasenaRequerida = false;
            emailRequerido = false;
            emailEmpleadoIF.placeholder.GetComponent<Text>().text = ""; //Se establece como campo NO obligatorio el llenado del EMAIL, dependiendo del rol del empleado
            contrasenaEmpleadoIF.gameObject.SetActive(false); //Se oculta el llenado de la CONTRASEÑA, dependiendo del rol del empleado
        }

        //Lineas que activan o desactivan la posibilidad de navegar entre los campos de llenados de datos con la tecla TAB
        if (panelEmpleado.activeSelf && Input.GetKeyDown(KeyCode.Tab))
        {
            // Ocultar el dropdown actual si se sale de foco con TAB
            if (selectables[currentSelectionIndex] is Dropdown dropdown)
            {
                // An open dropdown list would otherwise stay open after focus moves on.
                dropdown.Hide();
            }

            // Mover al siguiente elemento en la lista
            currentSelectionIndex++;

            //Si es mayor a la cantidad de elementos en la lista, vuelve a ser 0
            if (currentSelectionIndex >= selectables.Count)
            {
                currentSelectionIndex = 0; // Volver al inicio de la lista
            }

            // Buscar el próximo elemento disponible (recorriendo la lista)
            while (!selectables[currentSelectionIndex].gameObject.activeInHierarchy)
            {
                // Skips hidden entries such as the password field for roles other than
                // "Encargad@". If no entry is active in the hierarchy this loop never ends.
                currentSelectionIndex++;
                if (currentSelectionIndex >= selectables.Count)
                {
                    currentSelectionIndex = 0;
                }
            }

            // Seleccionar el siguiente elemento activo
            selectables[currentSelectionIndex].Select();

            // Mostrar el dropdown si es el nuevo elemento
            if (selectables[currentSelectionIndex] is Dropdown nextDropdown)
            {
                nextDropdown.Show();
            }
        }

        //El boton "Siguiente" se activa cuando se cumplen TODAS las condiciones - De lo contrario se queda desactivado
        siguienteBtn.interactable = estaNombreLleno && estaPuestoSeleccionado && estaContrasenaLlena && estaEmailLleno && estaComisionLleno;
    }
    #endregion

    /// <summary>
    /// Método que se activa al dar click en el boton "Siguiente"
    /// </summary>
    public void RegistrarEmpleado()
    {
        // Stays null for roles other than "Encargad@"; it is then stored as an empty string, not
        // NULL.
        string contrasenaHasheada = null;

        //Opcionales:
        if (puestoDropdown.options[puestoDropdown.value].text == "Encargad@") 
        {
            contrasenaHasheada = HasheoContrasenaScript.HashearContrasena(contrasenaEmpleadoIF.text);
        }
        // Blank optional fields are written back into the inputs themselves, so the placeholder
        // values also show on screen after the click.
        if (string.IsNullOrEmpty(dniEmpleadoIF.text))
        {
            dniEmpleadoIF.text = "-";
        }
        if (string.IsNullOrEmpty(ventaHistoricaIF.text))
        {
            // Defaults to "0" because double.Parse below throws on an empty string.
            ventaHistoricaIF.text = "0";
        }
        if (string.IsNullOrEmpty(emailEmpleadoIF.text))
        {
            emailEmpleadoIF.text = "-";
        }
        if (string.IsNullOrEmpty(telefonoEmpleadoIF.text))
        {
            telefonoEmpleadoIF.text = "-";
        }
        if (string.IsNullOrEmpty(fechaIngresoEmpleadoIF.text))
        {
            fechaIngresoEmpleadoIF.text = System.DateTime.Now.ToString("dd/MM/yyyy");
        }

        // Any exception below, including a failed double.Parse, is only logged; the wizard stays
        // on this panel and the catch closes the connection.
        try
        {
            // Parsed before the employees are deleted, so a non-numeric value leaves them stored.
            // Parsed with the current culture, so with a comma decimal separator "1.5" and "1,5"
            // read differently.
            double ventaHistorica = double.Parse(ventaHistoricaIF.text);

            //Se abre la DB
            DBScript.AbrirDB();

            //Se preparan los comandos para la ejecución
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            //Eliminar todos los registros de la tabla antes de insertar el nuevo dato
            string deleteString = "DELETE FROM Empleados WHERE puesto <> 'Dueñ@'";

            //Definir el texto del comando
            DBScript.dbCommand.CommandText = deleteString;

            //Ejecutar la instrucción para eliminar registros
            DBScript.dbCommand.ExecuteNonQuery();

            DBScript.dbCommand.Dispose();
            // A fresh command is created so the insert starts with an empty parameter list.
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            //Define el comando con parámetros
            string insertString = "INSERT INTO Empleados (nombre, apellido, puesto, 'venta historica', 'fecha de ingreso', dni, email, telefono, contrasena, comision)" +
                " VALUES (@nombre, @apellido, @puesto, @ventaHistorica, @fecha, @dni, @email, @telefono, @contrasena, @comision)";

            //Define el texto del comando
            DBScript.dbCommand.CommandText = insertString;

            //Guarda los valores para los parametros
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombre", nombreEmpleadoIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@apellido", apellidoEmpleadoIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@puesto", puestoDropdown.options[puestoDropdown.value].text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@ventaHistorica", ventaHistorica));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fecha", fechaIngresoEmpleadoIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@dni", dniEmpleadoIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@email", emailEmpleadoIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@telefono", telefonoEmpleadoIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@contrasena", contrasenaHasheada ?? string.Empty));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@comision", double.Parse(comisionEmpleadoIF.text)));

            //Ejecuta la instrucción
            DBScript.dbCommand.ExecuteNonQuery();

            // The saved state is set before the panel changes; both happen only when the insert
            // succeeded.
            EstadoIntroduccionScript.SetEstadoIntroduccion("introduccion", "mercaderia"); //Guarda el estado de la introduccion, que indica hasta que panel completó la vez anterior

            NavegacionPanelesScript.AbrirPanel(4); //Abre el proximo panel (AGREGAR MERCADERIA)
             
            //Liberar recursos y cerrar la conexión
            DBScript.dbCommand.Dispose();
            // Clearing the shared references lets the next panel's AbrirDB call start from a fresh
            // connection.
            DBScript.dbCommand = null;
            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;
        }
        catch (Exception ex) { //Si ocurre un error
            Debug.Log("ERROR: " + ex);
            DBScript.CerrarDB();
        } 
    }

    /// <summary>
    /// Método que se activa al dar click en el ojo de la contraseña - 
    /// Habilita a que los caracteres ingresados en Campo de Texto puedan o no ser visibles en pantalla.
    /// </summary>
    public void ToggleVisibilidadContrasena()
    {
        VisibilidadContrasenaScript.OcultarMostrarContrasena(contrasenaEmpleadoIF);
        CambioSpriteContrasenaScript.ToggleSpriteContrasena(ojoContrasenaImg);
    }
}
