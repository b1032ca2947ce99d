using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Setup step that registers the owner in the Empleados table.
/// </summary>
public class RegistroDeDueno : MonoBehaviour
{
    public NavegacionPaneles NavegacionPanelesScript;
    public ConexionDB DBScript;
    public EstadoIntroduccion EstadoIntroduccionScript;
    public HasheoDeContrasena HasheoContrasenaScript;
    public VisibilidadContrasena VisibilidadContrasenaScript;
    public CambioSpriteContrasena CambioSpriteContrasenaScript;

    public GameObject panelDueno;

    public InputField nombreDuenoIF;
    public InputField apellidoDuenoIF;
    public InputField emailDuenoIF;
    public InputField contrasenaDuenoIF;
    public InputField comisionDuenoIF;
    public InputField ventaHistoricaDuenoIF;
    public InputField fechaIngresoDuenoIF;
    public InputField dniDuenoIF;
    public InputField telefonoDuenoIF;

    public Image ojoContrasenaImg;
    public Button siguienteBtn;

    public List<Selectable> selectables; //lista de componentes seleccionables con tecla Tab
    private int currentSelectionIndex = 0; //indice de la lista de componentes

    /// <summary>
    /// The next button requires name, surname, email, password and commission. The other fields get
    /// defaults when the owner is registered.
    /// </summary>
    void Update()
    {
        //si almenos existe texto en los campos nombre, apellido, email, contraseña y comision el boton siguiente estara habilitado
        if (string.IsNullOrEmpty(nombreDuenoIF.text) || string.IsNullOrEmpty(apellidoDuenoIF.text) || string.IsNullOrEmpty(emailDuenoIF.text)
            || string.IsNullOrEmpty(contrasenaDuenoIF.text) || string.IsNullOrEmpty(comisionDuenoIF.text))
        {
            siguienteBtn.interactable = false;
        }
        else
        {
            siguienteBtn.interactable = true;
        }

        //Cambia el foco de las casillas con tecla TAB
        if (panelDueno.activeSelf)
        {
            // Tab cycles through the selectables list and wraps from the last back to the first. A
            // dropdown is closed when focus leaves it and opened when focus reaches it.
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // The index is only advanced by Tab, so clicking a field with the mouse does not
                // move it. The next Tab continues from the last tabbed item.
                Selectable currentSelected = selectables[currentSelectionIndex]; //selectable actual

                //si es selectable tipo dropdown esconder items
                if (currentSelected is Dropdown)
                {
                    ((Dropdown)currentSelected).Hide();
                }

                currentSelectionIndex++; //siguiente item

                if (currentSelectionIndex >= selectables.Count) //si es el ultimo selectable, devolver al primero
                {
                    currentSelectionIndex = 0;
                }

                //al siguiente selectable
                selectables[currentSelectionIndex].Select();

                //si el siguente selectable es dropdown mostrar items 
                Selectable nextSelect = selectables[currentSelectionIndex];
                if (nextSelect is Dropdown)
                {
                    ((Dropdown)nextSelect).Show();
                }
            }
        }
    }

    void Start()
    {
        //selectionar el primer selectable 
        if (selectables.Count > 0)
        {
            selectables[currentSelectionIndex].Select();
        }

        // Prefills today's date, e.g. "07/02/2025". The user can still edit it.
        fechaIngresoDuenoIF.text = DateTime.Now.ToString("dd/MM/yyyy"); //la fecha de ingreso se actualiza solo
    }

    //Método para crear al nuevo dueño
    public void RegistrarDueno()
    {
        try
        {
            //si se encuentran nulos algunos campos se les asigna un valor por defecto para evitar problemas
            if (string.IsNullOrEmpty(ventaHistoricaDuenoIF.text))
            {
                ventaHistoricaDuenoIF.text = "0";
            }

            if (string.IsNullOrEmpty(fechaIngresoDuenoIF.text))
            {
                fechaIngresoDuenoIF.text = DateTime.Now.ToString("dd/MM/yyyy");
            }

            if (string.IsNullOrEmpty(dniDuenoIF.text))
            {
                dniDuenoIF.text = "-";
            }

            if (string.IsNullOrEmpty(telefonoDuenoIF.text))
            {
                telefonoDuenoIF.text = "-";
            }

            // Parsed before the old owner is deleted, so text that is not a number, such as a
            // commission of "abc", leaves the stored owner.
            double ventaHistorica = double.Parse(ventaHistoricaDuenoIF.text);
            double comision = double.Parse(comisionDuenoIF.text);

            DBScript.AbrirDB();

            //eliminar dueño existente por si acaso
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            // Only one owner row should exist, so any earlier owner is removed before inserting.
            // Repeating this step replaces the owner instead of duplicating it.
            string eliminarDueno = "DELETE FROM Empleados WHERE puesto = 'Dueñ@'";
            DBScript.dbCommand.CommandText = eliminarDueno;
            DBScript.dbCommand.ExecuteNonQuery();

            DBScript.dbCommand.Dispose();
            //registrar dueño en DB
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            // The column names with spaces are quoted so SQLite accepts them. Values go in as
            // parameters, so the input text is never spliced into the SQL.
            string query = "INSERT INTO Empleados (nombre, apellido, puesto, 'venta historica', 'fecha de ingreso', dni, email, telefono, contrasena, comision) " +
                "VALUES (@nombre, @apellido, @puesto, @ventaHistorica, @fechaIngreso, @dni, @email, @telefono, @contrasena, @comision)";
            DBScript.dbCommand.CommandText = query;
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@nombre", nombreDuenoIF.text));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@apellido", apellidoDuenoIF.text));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@puesto", "Dueñ@"));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@ventaHistorica", ventaHistorica));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@fechaIngreso", fechaIngresoDuenoIF.text));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@dni", dniDuenoIF.text));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@email", emailDuenoIF.text));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@telefono", telefonoDuenoIF.text));
            // Only the hash of the password is stored, never the plain text.
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@contrasena", HasheoContrasenaScript.HashearContrasena(contrasenaDuenoIF.text)));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@comision", comision));
            DBScript.dbCommand.ExecuteNonQuery();

            // Setup advances only after the insert has succeeded.
            EstadoIntroduccionScript.SetEstadoIntroduccion("introduccion", "empleado");
            NavegacionPanelesScript.AbrirPanel(3);

            // These cleanup steps run only on success. On an exception the catch closes the
            // connection.
            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;
            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;
        }
        catch (Exception e)
        {
            Debug.Log("ERROR: " + e);
            DBScript.CerrarDB();
        }
    }

    //metodo para ocultar / mostrar texto en input de contraseña y cambiar sprite del ojo
    public void ToggleVisibilidadContrasena()
    {
        VisibilidadContrasenaScript.OcultarMostrarContrasena(contrasenaDuenoIF);
        CambioSpriteContrasenaScript.ToggleSpriteContrasena(ojoContrasenaImg);
    }
}
