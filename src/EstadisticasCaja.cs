/*
 * Builds the statistics view for one caja table. Per seller it shows the count of distinct sale
 * dates, the summed total and a commission; per product, the summed quantity and total; per
 * payment method, the summed total, with mixed payments split by their parts. ObtenerData opens
 * the database, destroys rows from an earlier view, runs the three queries in that order, toggles
 * the scene objects and closes the database. All queries share DBScript's command and reader, so
 * the product and payment steps each close the reader left by the step before.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;

public class EstadisticasCaja : MonoBehaviour
{
    public ConexionDB DBScript;
    public MostrarCajas MostrarCajasScript;
    public ComisionEquitativa ComisionEquitativaScript;
    public GameObject panelEstadisticas;
    public GameObject[] objetosASwitchear;
    public GameObject mdPagoContainer;
    public GameObject prefabMdpago;
    public GameObject productoContainer;
    public GameObject prefabProducto;
    public GameObject vendedorContainer;
    public GameObject prefabVendedor;

    /// <summary>
    /// Keyed by upper-cased method name. It is cleared at the start of each payment pass, so totals
    /// from a caja shown earlier do not carry over.
    /// </summary>
    Dictionary<string,double> mediosDePago=new Dictionary<string, double>();

    public void ObtenerData(string nombreCaja)
    {
        // Doubles any double quote and wraps the name in quotes, so it can be spliced into the
        // FROM clauses as a quoted identifier.
        string nombreTabla="\""+nombreCaja.Replace("\"","\"\"")+"\"";

        DBScript.AbrirDB();
        EliminarObjetosExistentes();

        EstadisticasPorVendedor(nombreTabla);
        EstadisticasPorProducto(nombreTabla);
        EstadisticasPorMedioDePago(nombreTabla);

        SwitchearObjetosEscena(nombreCaja);

        DBScript.CerrarDB();
    }

    private void EstadisticasPorVendedor(string nombreTabla)
    {
        DBScript.dbCommand=DBScript.dbConnection.CreateCommand();
        // A sale spans several rows that share one sale date, so counting distinct dates per
        // seller counts sales rather than rows.
        string sqlQuery=string.Format("SELECT vendedor, COUNT(DISTINCT [fecha de venta]), SUM(total) FROM {0} GROUP BY vendedor",nombreTabla);
        DBScript.dbCommand.CommandText=sqlQuery;
        DBScript.dataReader=DBScript.dbCommand.ExecuteReader();

        // All seller rows are buffered before any lookup, because ObtenerIdVendedor closes and
        // replaces DBScript.dataReader. A lookup inside the read loop would end that loop after
        // the first seller.
        List<string> vendedoresNombres = new List<string>();
        List<int> cantVentasVendedores=new List<int>();
        List<double> sumaTotalVendedores=new List<double>();

        while(DBScript.dataReader.Read())
        {
            string vendedorNombre=DBScript.dataReader.GetString(0);
            int cantVentasVendedor=DBScript.dataReader.GetInt32(1);
            double sumaTotalVendedor=DBScript.dataReader.GetDouble(2);

            vendedoresNombres.Add(vendedorNombre);
            cantVentasVendedores.Add(cantVentasVendedor);
            sumaTotalVendedores.Add(sumaTotalVendedor);
        }

        for(int i=0;i<vendedoresNombres.Count;i++)
        {
            string vendedorNombre=vendedoresNombres[i];
            int cantVentas=cantVentasVendedores[i];
            double sumaTotal=sumaTotalVendedores[i];
            // ObtenerIdVendedor gives 0 when the name has one word, matches nobody or the lookup
            // fails, and that 0 is passed on to the commission call.
            int idVendedor=ObtenerIdVendedor(vendedorNombre);
            double comision=ComisionEquitativaScript.CalcularComisionVendedor(sumaTotal,idVendedor);

            GameObject vendedorClone=Instantiate(prefabVendedor);
            vendedorClone.transform.SetParent(vendedorContainer.transform,false);
            vendedorClone.transform.GetChild(0).GetComponent<Text>().text=vendedorNombre;
            vendedorClone.transform.GetChild(1).GetComponent<Text>().text=cantVentas.ToString();
            vendedorClone.transform.GetChild(2).GetComponent<Text>().text=sumaTotal.ToString("0.00");
            vendedorClone.transform.GetChild(4).GetComponent<Text>().text=comision.ToString("0.00");
        }
    }

    private void EstadisticasPorProducto(string nombreTabla)
    {
        DBScript.dbCommand=DBScript.dbConnection.CreateCommand();
        string sqlQuery=string.Format("SELECT producto, SUM(cantidad), SUM(total) FROM {0} GROUP BY producto",nombreTabla);
        DBScript.dbCommand.CommandText=sqlQuery;
        // Closes the reader still held in the shared field before replacing it: the last seller
        // lookup's reader or, with no sellers, the seller query's.
        DBScript.dataReader.Close();
        DBScript.dataReader=DBScript.dbCommand.ExecuteReader();

        while(DBScript.dataReader.Read())
        {
            string productoNombre=DBScript.dataReader.GetString(0);
            int cantVendidos=DBScript.dataReader.GetInt32(1);
            double sumaTotalPorProducto=DBScript.dataReader.GetDouble(2);
            
            GameObject productoClone=Instantiate(prefabProducto);
            productoClone.transform.SetParent(productoContainer.transform,false);
            productoClone.transform.GetChild(0).GetComponent<Text>().text=productoNombre;
            productoClone.transform.GetChild(1).GetComponent<Text>().text=cantVendidos.ToString();
            productoClone.transform.GetChild(2).GetComponent<Text>().text=sumaTotalPorProducto.ToString("0.00");
        }
    }

    private void EstadisticasPorMedioDePago(string nombreTabla)
    {
        try
        {
            mediosDePago.Clear();
            DBScript.dbCommand=DBScript.dbConnection.CreateCommand();
            string sqlQuery=string.Format("SELECT [medio de pago], [total] FROM {0}",nombreTabla);
            DBScript.dbCommand.CommandText=sqlQuery;
            DBScript.dataReader.Close();
            DBScript.dataReader=DBScript.dbCommand.ExecuteReader();
            
            while(DBScript.dataReader.Read())
            {
                string mdPagoNombres=DBScript.dataReader.GetString(0);

                // Each part is parsed as "NAME (...|$AMOUNT)". Example: "Efectivo ( | $100),
                // Tarjeta ( | $50)" gives EFECTIVO 100 and TARJETA 50. Every row of the sale holds the
                // whole text, so each row adds its total's share of each part.
                if(mdPagoNombres.Contains(","))         //si el medio de pago es mas de 1 (pago mixto)
                {
                    string[] mdPagos=mdPagoNombres.Split(',');
                    double sumaPartes=0;
                    // Sums the amounts of all parts so each part can be scaled to its share of
                    // this row's total.
                    foreach(string mdPago in mdPagos) sumaPartes+=double.Parse(mdPago.Split('|')[1].Split(')')[0].Trim().Replace("$","").Trim());
                    foreach(string mdPago in mdPagos)
                    {
                        string mdPagoNombre=mdPago.Split('(')[0].Trim().ToUpper();
                        // Example: parts $100 and $50 with a row total of 30 give EFECTIVO
                        // 100*30/150 = 20 and TARJETA 50*30/150 = 10. A part without '|' throws
                        // here, and the catch below then skips the whole list, since rows are only
                        // created after the loop.
                        double valorSplit=double.Parse(mdPago.Split('|')[1].Split(')')[0].Trim().Replace("$","").Trim())*DBScript.dataReader.GetDouble(1)/sumaPartes;
                        
                        if(mediosDePago.ContainsKey(mdPagoNombre))
                        {
                            mediosDePago[mdPagoNombre]+=valorSplit;
                        }
                        else
                        {
                            mediosDePago[mdPagoNombre]=valorSplit;
                        }
                    }

                }
                else            //si el medio de pago es solo 1 (pago simple)
                {
                    // With a single method, the text before '(' is upper-cased, so "Efectivo ( |
                    // $100)" gives EFECTIVO, and that method receives the row's whole total.
                    string mdPagoNombre=mdPagoNombres.Split('(')[0].Trim().ToUpper();
                    double totalVenta=DBScript.dataReader.GetDouble(1);

                    if(mediosDePago.ContainsKey(mdPagoNombre))
                    {
                        mediosDePago[mdPagoNombre]+=totalVenta;
                    }
                    else
                    {
                        mediosDePago[mdPagoNombre]=totalVenta;
                    }
                }
            }

            // One row per method is instantiated only after every table row has been read.
            foreach(KeyValuePair<string,double> mdPago in mediosDePago)
            {
                GameObject mdPagoClone=Instantiate(prefabMdpago);
                mdPagoClone.transform.SetParent(mdPagoContainer.transform,false);
                mdPagoClone.transform.GetChild(0).GetComponent<Text>().text=mdPago.Key;
                mdPagoClone.transform.GetChild(1).GetComponent<Text>().text=mdPago.Value.ToString("0.00");
            }
        }
        catch(System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    private void EliminarObjetosExistentes()
    {
        // Destroy takes effect at the end of the frame, so the children can be walked while they
        // are marked, and they are removed before the frame is drawn.
        foreach(Transform child in mdPagoContainer.transform)
        {
            GameObject.Destroy(child.gameObject);
        }     
        
        foreach(Transform child in vendedorContainer.transform)
        {
            GameObject.Destroy(child.gameObject);
        }     
        
        foreach(Transform child in productoContainer.transform)
        {
            GameObject.Destroy(child.gameObject);
        }       
    }

    private void SwitchearObjetosEscena(string nombreCaja)
    {
        // Flips each object's active state rather than setting it, so a second call restores the
        // previous layout. Element 3 must carry a Text, which is used as the title.
        foreach(GameObject go in objetosASwitchear)
        {
            go.SetActive(!go.activeSelf);
        }
        // The live table's name is replaced by a fixed heading; any closed caja shows its table
        // name.
        objetosASwitchear[3].GetComponent<Text>().text=nombreCaja.Contains("VentasDelDia") ? "ESTADÍSTICAS DE ''CAJA ABIERTA ACTUAL''" : nombreCaja;
    }
    
    /// <summary>
    /// Takes the first and last words of the full name, so "A B C" gives A and C, and matches them
    /// as substrings with LIKE. The first matching employee's id wins.
    /// </summary>
    private int ObtenerIdVendedor(string vendedorNombreCompleto)
    {
        int vendedorID=0;
        try
        {
            // A fresh command on each call keeps parameters from an earlier lookup from piling up
            // on it.
            DBScript.dbCommand=DBScript.dbConnection.CreateCommand();

            string[] nombresSeparados=vendedorNombreCompleto.Split(' ');

            if(nombresSeparados.Length>=2)
            {
                string nombre=nombresSeparados[0];
                string apellido=nombresSeparados[nombresSeparados.Length-1];

                string sqlQuery="SELECT id FROM Empleados WHERE nombre LIKE @nombre AND apellido LIKE @apellido";               
                DBScript.dbCommand.CommandText=sqlQuery;
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@nombre","%"+nombre+"%"));
                DBScript.dbCommand.Parameters.Add(new SqliteParameter("@apellido","%"+apellido+"%"));

                // The reader left by the seller list or an earlier lookup is closed before it is replaced.
                DBScript.dataReader.Close();
                DBScript.dataReader=DBScript.dbCommand.ExecuteReader();

                if(DBScript.dataReader.Read())
                {
                    vendedorID=DBScript.dataReader.GetInt32(0);
                }
                else
                {
                    Debug.Log("No se encontro un vendedor con ese nombre y apellido");
                }              
            }
        }
        catch(System.Exception e)
        {
            Debug.Log(e.Message);
        }

        return vendedorID;
    }
}
