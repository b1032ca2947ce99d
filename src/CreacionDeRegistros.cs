/*
 * Appends one row to the Registros table from up to five text values, using DBScript's shared
 * connection, command and reader fields. Other scripts call it after an action to log who did
 * what, to what, when and where.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreacionDeRegistros : MonoBehaviour
{
    public ConexionDB DBScript;

    /// <summary>
    /// Null arguments are stored as empty strings, so no column gets SQL NULL from this method. A
    /// failure is only logged, so callers cannot tell whether the row was written.
    /// </summary>
    public void CrearRegistro(string persona = null, string accion = null, string objetivo = null, string cuando = null, string donde = null)
    {
        try
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "INSERT INTO Registros (persona, accion, objetivo, cuando, donde) VALUES (@persona, @accion, @objetivo, @cuando, @donde)";
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@persona", persona ?? ""));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@accion", accion ?? ""));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@objetivo", objetivo ?? ""));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@cuando", cuando ?? ""));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@donde", donde ?? ""));
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();
            DBScript.CerrarDB();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }
}
