using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;


/// <summary>
/// Script que se encarga de gestionar el panel de registro de los datos de la tienda
/// </summary>
public class RegistroDeTienda : MonoBehaviour
{
    //REFERENCIA A DEMAS SCRIPTS
    public NavegacionPaneles NavegacionPanelesScript;
    public ConexionDB DBScript;
    public EstadoIntroduccion EstadoIntroduccionScript;

    //REFERENCIA A OBJETOS
    public GameObject panelTienda;
    public InputField nombreTiendaIF;
    public Dropdown razonSocialDropdown;
    public InputField domicilioIF;
    public InputField tipoActividadesIF;
    public InputField inicioActividadesIF;
    public InputField cuitIF;
    public Button siguienteBtn;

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
        inicioActividadesIF.text = System.DateTime.Now.ToString("dd/MM/yyyy");
        // A name saved on an earlier run is restored, so an interrupted setup resumes with it.
        nombreTiendaIF.text = PlayerPrefs.HasKey("nombreTienda") ? PlayerPrefs.GetString("nombreTienda") : null;
    }

    //Metodos que se ejecutan de manera constante
    private void Update()
    {
        //El boton "Siguiente" se activa cuando se llena campo de texto "Nombre"
        siguienteBtn.interactable = !string.IsNullOrEmpty(nombreTiendaIF.text);

        //Lineas que activan la posibilidad de navegar entre los campos de llenados de datos con la tecla TAB
        if (panelTienda.activeSelf && Input.GetKeyDown(KeyCode.Tab))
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
    public void RegistrarTienda()
    { 
        //Opcionales:
        if (string.IsNullOrEmpty(razonSocialDropdown.options[razonSocialDropdown.value].text))
        {
            // The insert below reads the caption, so the empty option is stored as "-" like the
            // other blank fields.
            razonSocialDropdown.captionText.text = "-";
        }
        if (string.IsNullOrEmpty(domicilioIF.text))
        {
            domicilioIF.text = "-";
        }
        if (string.IsNullOrEmpty(tipoActividadesIF.text))
        {
            tipoActividadesIF.text = "-";
        }
        if (string.IsNullOrEmpty(inicioActividadesIF.text))
        {
            // Unlike the other panels, an empty start date becomes "-" rather than today's date.
            inicioActividadesIF.text = "-";
        }
        if (string.IsNullOrEmpty(cuitIF.text))
        {
            cuitIF.text = "-";
        }

        try
        {
            //Se abre la DB
            DBScript.AbrirDB();

            //Se preparan los comandos para la ejecución
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            //Eliminar todos los registros de la tabla antes de insertar el nuevo dato
            string deleteString = "DELETE FROM DatosTienda";

            //Definir el texto del comando
            DBScript.dbCommand.CommandText = deleteString;

            //Ejecutar la instrucción para eliminar registros
            DBScript.dbCommand.ExecuteNonQuery();

            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            //Define el comando con parámetros
            string insertString = "INSERT INTO DatosTienda (nombre, 'razon social', domicilio, 'tipo de actividades', 'inicio de actividades', cuit)" +
                " VALUES (@nombre, @razonSocial, @domicilio, @tipoActividades, @inicioActividades, @cuit)";

            //Define el texto del comando
            DBScript.dbCommand.CommandText = insertString;

            //Guarda los valores para los parametros
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombre", nombreTiendaIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@razonSocial", razonSocialDropdown.captionText.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@domicilio", domicilioIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@tipoActividades", tipoActividadesIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@inicioActividades", inicioActividadesIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@cuit", cuitIF.text));


            //Ejecuta la instrucción
            DBScript.dbCommand.ExecuteNonQuery();

            //Lineas para indicar al sistema que el juego ya no es primera vez
            PlayerPrefs.SetString("nombreTienda", nombreTiendaIF.text);

            EstadoIntroduccionScript.SetEstadoIntroduccion("introduccion", "dueno"); //Guarda el estado de la introduccion, que indica hasta que panel completó la vez anterior

            // The panel index must match the order that NavegacionPaneles uses.
            NavegacionPanelesScript.AbrirPanel(2); //Abre el proximo panel (AGREGAR INFO DEL DUEÑO)

            //Liberar recursos y cerrar la conexión
            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;
            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;
        }
        catch (Exception ex) { //Si ocurre un error
            Debug.Log("ERROR: " + ex);
            DBScript.CerrarDB();
        }
    }
}
