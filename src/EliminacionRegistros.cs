/*
 * Empties the Registros table, logs that deletion as the first new row, and then reloads the
 * Registros scene so the list shows the result.
 */
using System;
using UnityEngine;

public class EliminacionRegistros : MonoBehaviour
{
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public CreacionDeRegistros CreacionDeRegistrosScript;

    /// <summary>
    /// The user name comes from the value SesionActiva stores in PlayerPrefs; an empty or absent
    /// value is logged as 'Anónimo'. The delete runs and CerrarDB is called before CrearRegistro
    /// calls AbrirDB again, so the new entry is not removed by the delete.
    /// </summary>
    public void EliminarRegistros()
    {
        try
        {
            // Anónimo si no hay valor en nombre de usuario.
            string usuario = PlayerPrefs.GetString("sesionIniciada-nombre");
            string usuarioActivo = string.IsNullOrEmpty(usuario) ? "Anónimo" : usuario;

            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "DELETE FROM Registros";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dbCommand.ExecuteNonQuery();
            DBScript.CerrarDB();

            this.CreacionDeRegistrosScript.CrearRegistro(usuarioActivo, "eliminó todos los registros del sistema.", null, DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"), null);
            this.CambiarEscenaScript.CambiarEscenaA("Registros");

        }
        catch (Exception e)
        {
            Debug.Log(e);
            DBScript.CerrarDB();
        }

    }

}
