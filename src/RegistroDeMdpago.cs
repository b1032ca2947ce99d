using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

/// <summary>
/// Script que se encarga de gestionar el panel de registro de los datos del medio de pago
/// </summary>
public class RegistroDeMdpago : MonoBehaviour
{
    //REFERENCIA A DEMAS SCRIPTS
    public NavegacionPaneles NavegacionPanelesScript;
    public ConexionDB DBScript;
    public EstadoIntroduccion EstadoIntroduccionScript;

    //REFERENCIA A OBJETOS
    public GameObject panelMdpago;
    public InputField nombreMdpagoIF;
    public Dropdown cuotasMdpagoDropdown;
    public InputField fechaCreacionMdpagoIF;
    public InputField detallesMdpagoIF;
    public Button siguienteBtn;

    //TABULADO DE INPUTFIELD
    public List<Selectable> selectables;
    private int currentSelectionIndex = 0;


    #region METODOS UNITY
    //Metodos al iniciar el script
    private void Start()
    {
        // The prefilled date is shown only; the insert stores the current date regardless of this
        // field.
        fechaCreacionMdpagoIF.text = System.DateTime.Now.ToString("dd/MM/yyyy");

        // Seleccionar el primer elemento al inicio
        if (selectables.Count > 0)
        {
            selectables[currentSelectionIndex].Select();
        }
    }

    //Metodos que se ejecutan de manera constante
    private void Update()
    {
        //El boton "Siguiente" se activa cuando se llena campo de texto "Nombre"
        siguienteBtn.interactable = !string.IsNullOrEmpty(nombreMdpagoIF.text);

        //Lineas que activan la posibilidad de navegar entre los campos de llenados de datos con la tecla TAB
        if (panelMdpago.activeSelf && Input.GetKeyDown(KeyCode.Tab))
        {
            // Ocultar el dropdown actual si se sale de foco con TAB
            if (selectables[currentSelectionIndex] is Dropdown dropdown)
            {
                dropdown.Hide();
            }

            // Mover al siguiente elemento en la lista
            currentSelectionIndex++;

            //Si es mayor a la cantidad de elementos en la lista, vuelve a ser 0
            if (currentSelectionIndex >= selectables.Count)
            {
                // Unlike the employee panel, inactive entries are not skipped, so the list should
                // hold only objects that stay active.
                currentSelectionIndex = 0; // Volver al inicio de la lista
            }

            // Seleccionar el siguiente elemento activo
            selectables[currentSelectionIndex].Select();

            // Mostrar el dropdown si es el nuevo elemento
            if (selectables[currentSelectionIndex] is Dropdown nextDropdown)
            {
                nextDropdown.Show();
            }
        }
    }
    #endregion

    /// <summary>
    /// Método que se activa al dar click en el boton "Siguiente"
    /// </summary>
    public void RegistrarMdepago()
    {
        //Opcionales:
        if (string.IsNullOrEmpty(fechaCreacionMdpagoIF.text))
        {
            // The date is only filled in on screen; the insert below does not read this field.
            fechaCreacionMdpagoIF.text = System.DateTime.Now.ToString("dd/MM/yyyy");
        }
        if (string.IsNullOrEmpty(detallesMdpagoIF.text))
        {
            detallesMdpagoIF.text = "-";
        }

        // Errors are only logged and the panel does not advance; the catch closes the command
        // and connection.
        try
        {
            //Se abre la DB
            DBScript.AbrirDB();

            //Se preparan los comandos para la ejecución
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            //Eliminar todos los registros de la tabla antes de insertar el nuevo dato
            string deleteString = "DELETE FROM MediosDePago";

            //Definir el texto del comando
            DBScript.dbCommand.CommandText = deleteString;

            //Ejecutar la instrucción para eliminar registros
            DBScript.dbCommand.ExecuteNonQuery();

            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            //Define el comando con parámetros
            string insertString = "INSERT INTO MediosDePago (medio, descripcion, estado, 'fecha de creacion', cuotas)" +
                " VALUES (@medio, @descripcion, @estado, @fecha, @cuotas)";

            //Define el texto del comando
            DBScript.dbCommand.CommandText = insertString;

            //Guarda los valores para los parametros
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@medio", nombreMdpagoIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@descripcion", detallesMdpagoIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@estado", "Habilitado"));
            // Always today's date, ignoring whatever the user typed in the creation date field.
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fecha", System.DateTime.Now.ToString("dd/MM/yyyy")));
            // The selected option's text is what gets stored, not its index.
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@cuotas", cuotasMdpagoDropdown.options[cuotasMdpagoDropdown.value].text));


            //Ejecuta la instrucción
            DBScript.dbCommand.ExecuteNonQuery();

            //Lineas para indicar al sistema que el juego ya no es primera vez
            EstadoIntroduccionScript.SetEstadoIntroduccion("introduccion", "dolarizacion"); //Guarda el estado de la introduccion, que indica hasta que panel completó la vez anterior

            // The panel index must match the order that NavegacionPaneles uses.
            NavegacionPanelesScript.AbrirPanel(6); //Abre el proximo panel (CIERRE DE INTRO)

            //Liberar recursos y cerrar la conexión
            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;
            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;
        }
        catch (Exception ex) { //Si ocurre un error
            Debug.Log(ex);
            DBScript.CerrarDB();
        }
    }
}
