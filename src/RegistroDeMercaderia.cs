using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

/// <summary>
/// Script que se encarga de gestionar el panel de registro de los datos de la mercadería
/// </summary>
public class RegistroDeMercaderia : MonoBehaviour
{
    //REFERENCIA A DEMAS SCRIPTS
    public NavegacionPaneles NavegacionPanelesScript;
    public ConexionDB DBScript;
    public EstadoIntroduccion EstadoIntroduccionScript;

    //REFERENCIA A OBJETOS
    public GameObject panelMercaderia;
    public InputField codigoMercaderiaIF;
    public InputField nombreMercaderiaIF;
    public InputField precioUnitarioMercaderiaIF;
    public InputField promocionMercaderiaIF;
    public InputField stockMercaderiaIF;
    public InputField unidadesVendidasIF;
    public InputField fabricanteMercaderiaIF;
    public InputField proveedorMercaderiaIF;
    public InputField fechaCreacionMercaderiaIF;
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

        // Prefilled with a day-only date, whereas the empty-field fallback below adds the time, so
        // the stored format depends on the path taken.
        fechaCreacionMercaderiaIF.text = System.DateTime.Now.ToString("dd/MM/yyyy");
    }

    //Metodos que se ejecutan de manera constante
    private void Update()
    {
        //El boton "Siguiente" se activa cuando se cumplen TODAS las condiciones - De lo contrario se queda desactivado
        siguienteBtn.interactable = codigoMercaderiaIF.text.Length > 0 && nombreMercaderiaIF.text.Length > 0 && precioUnitarioMercaderiaIF.text.Length > 0 && stockMercaderiaIF.text.Length > 0;

        //Lineas que activan la posibilidad de navegar entre los campos de llenados de datos con la tecla TAB
        if (panelMercaderia.activeSelf && Input.GetKeyDown(KeyCode.Tab))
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
    public void RegistrarMercaderia()
    {
        //Opcionales:
        if (string.IsNullOrEmpty(promocionMercaderiaIF.text))
        {
            // Defaults to "0" because promotion is parsed with double.Parse; a typed non-numeric
            // value still throws.
            promocionMercaderiaIF.text = "0";
        }
        if (string.IsNullOrEmpty(unidadesVendidasIF.text))
        {
            unidadesVendidasIF.text = "0";
        }
        if (string.IsNullOrEmpty(fabricanteMercaderiaIF.text))
        {
            fabricanteMercaderiaIF.text = "-";
        }
        if (string.IsNullOrEmpty(proveedorMercaderiaIF.text))
        {
            proveedorMercaderiaIF.text = "-";
        }
        if (string.IsNullOrEmpty(fechaCreacionMercaderiaIF.text))
        {
            // "hh" with "tt" gives a 12-hour clock, for example "05/03/2024 - 02:07:09 PM" for
            // 14:07:09.
            fechaCreacionMercaderiaIF.text = System.DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt");
        }

        try
        {
            // Parsed before the table is emptied, so a non-numeric promotion leaves the stored articles.
            double promocion = double.Parse(promocionMercaderiaIF.text);

            //Se abre la DB
            DBScript.AbrirDB();

            //Se preparan los comandos para la ejecución
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            //Eliminar todos los registros de la tabla antes de insertar el nuevo dato
            string deleteString = "DELETE FROM Mercaderia";

            //Definir el texto del comando
            DBScript.dbCommand.CommandText = deleteString;

            //Ejecutar la instrucción para eliminar registros
            DBScript.dbCommand.ExecuteNonQuery();

            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            //Define el comando con parámetros
            string insertString = "INSERT INTO Mercaderia (codigo, producto, 'precio unitario', promocion, stock, 'unidades vendidas', fabricante, proveedor, 'fecha de creacion')" +
                " VALUES (@codigo, @producto, @precioUnitario, @promocion, @stock, @unidadesVendidas, @fabricante, @proveedor, @fecha)";

            //Define el texto del comando
            DBScript.dbCommand.CommandText = insertString;

            //Guarda los valores para los parametros
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@codigo", codigoMercaderiaIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@producto", nombreMercaderiaIF.text));
            // Price, stock and units sold are passed as raw text; the column type decides how
            // SQLite stores them.
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@precioUnitario", precioUnitarioMercaderiaIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@promocion", promocion));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@stock", stockMercaderiaIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@unidadesVendidas", unidadesVendidasIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fabricante", fabricanteMercaderiaIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@proveedor", proveedorMercaderiaIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fecha", fechaCreacionMercaderiaIF.text));

            //Ejecuta la instrucción
            DBScript.dbCommand.ExecuteNonQuery();

            EstadoIntroduccionScript.SetEstadoIntroduccion("introduccion", "mediodepago"); //Guarda el estado de la introduccion, que indica hasta que panel completó la vez anterior

            // The panel index must match the order that NavegacionPaneles uses.
            NavegacionPanelesScript.AbrirPanel(5); //Abre el proximo panel (AGREGAR MEDIO DE PAGO)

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
