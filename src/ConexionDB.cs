using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Shared SQLite access for the scripts of a scene. Callers open with AbrirDB, put their command
/// and reader in dbCommand and dataReader, and release all three with CerrarDB (some close
/// dbConnection by hand instead).
/// </summary>
public class ConexionDB : MonoBehaviour
{
    public IDbConnection dbConnection;
    public IDbCommand dbCommand;
    public IDataReader dataReader;

    // The database lives in the user's data folder; the schema ships in StreamingAssets.
    private const string nombreBaseDeDatos = "TiendaDB.db";
    private const string nombreEsquema = "TiendaDB.sql";

    /// <summary>
    /// Leaves a new open connection in dbConnection. Whatever an earlier call left open on this
    /// object is released first, so a forgotten reader cannot keep the file locked. The first time,
    /// when the file does not exist yet, the tables are created from the schema.
    /// </summary>
    public void AbrirDB()
    {
        CerrarDB();
        Directory.CreateDirectory(Application.persistentDataPath);
        string rutaBaseDeDatos = Path.Combine(Application.persistentDataPath, nombreBaseDeDatos);
        bool crearTablas = !File.Exists(rutaBaseDeDatos);

        SqliteConnection conexion = new SqliteConnection("URI=file:" + rutaBaseDeDatos);
        conexion.Open();
        dbConnection = conexion;

        if (crearTablas)
        {
            using (IDbCommand comando = dbConnection.CreateCommand())
            {
                comando.CommandText = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, nombreEsquema));
                comando.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Closes and clears reader, command and connection, whichever is there.
    /// </summary>
    public void CerrarDB()
    {
        if (dataReader != null)
        {
            dataReader.Close();
            dataReader = null;
        }

        if (dbCommand != null)
        {
            dbCommand.Dispose();
            dbCommand = null;
        }

        if (dbConnection != null)
        {
            dbConnection.Close();
            dbConnection = null;
        }
    }
}
