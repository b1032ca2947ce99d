/*
 * On Start, reads the store name from the first row of DatosTienda and writes a greeting with it
 * into nombreTiendaTxt.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DatosIniciales : MonoBehaviour
{
    public ConexionDB DBScript;
    public Text nombreTiendaTxt;

    private void Start()
    {
        ObtenerNombreTienda();
    }

    private void ObtenerNombreTienda()
    {
        try
        {
            DBScript.AbrirDB();

            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            string selectTienda = "SELECT nombre FROM DatosTienda";
            DBScript.dbCommand.CommandText = selectTienda;

            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            // With no row, the greeting text stays as the scene set it.
            if (DBScript.dataReader.Read())
            {
                string nombreTienda = DBScript.dataReader.GetString(0);
                nombreTiendaTxt.text = "¡Hola, " + nombreTienda + "!";
            }

            DBScript.CerrarDB();
        }
        catch(Exception e)
        {
            // An exception is only logged, and the greeting stays unchanged.
            Debug.Log(e);
        }
    }
}
