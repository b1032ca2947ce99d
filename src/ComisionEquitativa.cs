/*
 * Works out a seller's commission as a percentage of a sale, using either one shared rate stored
 * in PlayerPrefs or the seller's own rate from the Empleados table.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ComisionEquitativa : MonoBehaviour
{
    public ConexionDB DBScript;
    public void Comisionar(double porcentajeComision)
    {
        PlayerPrefs.SetString("VALOR_COMISION", porcentajeComision.ToString());
    }
    public double CalcularComisionVendedor(double totalVenta, int idVendedor)
    {
        double valorPorcentajeComision = 0;
        double comision = 0;

        try
        {
            // Mode 1 selects the shared rate. Any other value, including the 0 that GetInt returns
            // for a missing key, reads the seller's own rate, which needs DBScript.dbConnection
            // already open because this method never opens it.
            if (PlayerPrefs.GetInt("MODO_COMISION_ESTADO") == 1)
            {
                valorPorcentajeComision = double.Parse(PlayerPrefs.GetString("VALOR_COMISION"));
            }
            else
            {
                DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

                string selectVendedor = "SELECT comision FROM Empleados WHERE id = @idVendedor";
                DBScript.dbCommand.CommandText = selectVendedor;
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@idVendedor", idVendedor));
                DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

                if (DBScript.dataReader.Read())
                {
                    valorPorcentajeComision = DBScript.dataReader.GetDouble(0);                
                }
                else
                {
                    Debug.Log("No se encontró al vendedor");
                }

            }

            // Rates are percentages: a rate of 5 on a 2000 sale gives 5 * 2000 / 100 = 100. An
            // unknown seller or any exception returns 0.
            comision = valorPorcentajeComision * totalVenta / 100;

        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        return comision;
    }
}
