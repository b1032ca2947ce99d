/*
 * Closes the open caja. It copies every row of VentasDelDia into a new table, empties
 * VentasDelDia, logs a record under Cajas, clears the stored caja name and returns to Inicio.
 * DuplicarTabla rethrows its errors, so a failed copy ends CerrarCaja before the delete runs.
 */
using System;
using UnityEngine;

public class CierreDeCaja : MonoBehaviour
{
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public CreacionDeRegistros CreacionDeRegistrosScript;

    public void CerrarCaja()
    {
        try
        {
            string fechaCierreCaja=DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt");
            // Takes the second space-separated word of the stored name, so "Caja 3" gives
            // "CAJA_CERRADA: 3 - " plus the timestamp. A name with no space throws here, and
            // nothing is closed. The CAJA prefix is what MostrarCajas matches when it lists closed
            // cajas.
            string nombreTabla="CAJA_CERRADA: "+PlayerPrefs.GetString("nombreCajaActual").Split(' ')[1]+" - "+fechaCierreCaja;
            
            DBScript.AbrirDB();
            DuplicarTabla(nombreTabla);
            VaciarTablaVentasDelDia();

            CreacionDeRegistrosScript.CrearRegistro("",
                                                    "Se cerró la caja",
                                                    "'"+PlayerPrefs.GetString("nombreCajaActual")+"'",
                                                    DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"),
                                                    "Cajas");

            PlayerPrefs.SetString("nombreCajaActual","");

            CambiarEscenaScript.CambiarEscenaA("Inicio");
        }
        catch(Exception e)
        {
            Debug.Log(e);
        }

    }

    private void DuplicarTabla(string nombreTabla)
    {
        try
        {
            DBScript.dbCommand=DBScript.dbConnection.CreateCommand();
            // Doubling any double quote keeps the name, with its spaces, colon and slashes, usable
            // as one quoted SQLite identifier.
            string sqlQuery=string.Format("CREATE TABLE \"{0}\" AS SELECT * FROM VentasDelDia",nombreTabla.Replace("\"","\"\""));
            DBScript.dbCommand.CommandText=sqlQuery;
            DBScript.dbCommand.ExecuteNonQuery();      
        }
        catch(Exception e)
        {
            Debug.Log(e);
            throw;
        }
    }

    /// <summary>
    /// Errors here are only logged, so the record and the scene change still follow.
    /// </summary>
    private void VaciarTablaVentasDelDia()
    {
        try
        {
            DBScript.dbCommand=DBScript.dbConnection.CreateCommand();
            string sqlQuery="DELETE FROM VentasDelDia";
            DBScript.dbCommand.CommandText=sqlQuery;
            DBScript.dbCommand.ExecuteNonQuery();          
        }
        catch(Exception e)
        {
            Debug.Log(e);
        }
    }  
}
