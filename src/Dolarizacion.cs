/*
 * Reprices all goods when the dollar rate changes. Dolarizar compares the new rate with the one
 * stored in PlayerPrefs, and ActualizarPreciosEnPesos multiplies every unit price in Mercaderia by
 * the matching factor.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Dolarizacion : MonoBehaviour
{
    public ConexionDB DBScript;
    public void Dolarizar(double nuevoValorDolar)
    {
        try
        {
            
            double valorDolarActual = double.Parse(PlayerPrefs.GetString("VALOR_DOLAR"));
            double diferenciaVal = nuevoValorDolar - valorDolarActual;
            // Example: a stored rate of 200 and a new rate of 250 give a difference of 50, and 50
            // / 200 * 100 = 25 percent; a lower new rate gives a negative percentage.
            double diferenciaPorcentual = diferenciaVal / valorDolarActual * 100;

            ActualizarPreciosEnPesos(diferenciaPorcentual);

            // The new rate is saved only after repricing, so a failed parse of the stored rate or a
            // failed price update leaves both prices and the rate unchanged.
            PlayerPrefs.SetString("VALOR_DOLAR", nuevoValorDolar.ToString());
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    private void ActualizarPreciosEnPesos(double diferenciaPorcentual)
    {
        try
        {
            DBScript.AbrirDB();

            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            string updatePrecios = "UPDATE Mercaderia SET [precio unitario] = [precio unitario] * @diferenciaPorcentual";
            DBScript.dbCommand.CommandText = updatePrecios;
            // The percentage is turned back into a factor, 1 + 25 / 100 = 1.25, so a price of 400
            // becomes 500. With no WHERE clause, every row changes.
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@diferenciaPorcentual", 1 + diferenciaPorcentual / 100));

            DBScript.dbCommand.ExecuteNonQuery();

            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;

            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;

        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            // Rethrowing hands the failure to Dolarizar's catch. In either case the finally block
            // disposes and clears the shared command and connection.
            throw;
        }
        finally
        {
            DBScript.dbCommand?.Dispose();
            DBScript.dbConnection?.Close();

            DBScript.dbCommand = null;
            DBScript.dbConnection = null;
        }
    }
}
