/*
 * Lists every caja table, both the closed CAJA snapshots and the live VentasDelDia, as summary
 * rows, and a row's button shows that table's sales in a detail panel. Start opens the shared
 * connection, and BuscarCajas reads the table names and calls InvocarCaja for each one to sum its
 * columns and build the row. MostrarCaja lays out each sale as a Calculos row, a Detalles row and
 * its Venta rows. It then lets CalculosFooterVenta fill the totals and wires the statistics button
 * to EstadisticasCaja, and CambiarObjetosEscena switches from the list to the detail panel.
 */
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;

public class MostrarCajas : MonoBehaviour
{
    public ConexionDB DBScript;
    public FooterToggle FTooggleScript;
    public MenuNavegacion MenuNavegacionScript;
    public CalculosFooterVenta CalculosFooterScript;
    public EstadisticasCaja EstadisticasCajaScript;  
    public GameObject cajasContainer;
    public GameObject prefabCaja;
    public GameObject[] objetosAOcultar;
    public GameObject[] objetosAMostrar;           
    public GameObject panelCajaMostrada;
    public GameObject detallesCajaContainer;
    public GameObject prefabFilaCaja;
    public GameObject prefabFooterCaja;
    public GameObject prefabCalculosCaja;
    public ScrollRect cajasScrollRect;
    public Scrollbar cajasScrollbar;
    public Button mostrarEstadisticasBtn;
    public Button verRegistrosBtn;
 
    private void Start()
    {
        // The connection opened here stays open; InvocarCaja and later clicks on the caja buttons
        // build their commands on it.
        DBScript.AbrirDB();
        BuscarCajas();
    }

    private void BuscarCajas()
    {
        try
        {
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            // SQLite's LIKE ignores ASCII case, and 'CAJA%' matches the CAJA_CERRADA tables that
            // CierreDeCaja creates.
            string sqlQuery = "SELECT name FROM sqlite_master WHERE type='table'"+
                              "AND (name LIKE 'CAJA%' OR name LIKE 'VentasDelDia')";
            DBScript.dbCommand.CommandText=sqlQuery;
            DBScript.dataReader=DBScript.dbCommand.ExecuteReader();

            while(DBScript.dataReader.Read())
            {
                string nombreCaja=DBScript.dataReader.GetString(0);
                // InvocarCaja runs its own command and reader while this shared reader is still
                // open, so the table-name loop is not disturbed.
                InvocarCaja(nombreCaja);
            }

            DBScript.dataReader.Close();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

    }
    private void InvocarCaja(string nombreCaja)
    {
        string sqlQuery="";
        int cantVentas=0;
        double totalCaja=0;
        double totalDescuentos=0;
        double totalVendidos=0;
        
        try
        {
            // The query text is kept for the button's handler, so MostrarCaja reruns the same
            // SELECT *. Both read columns by position, expecting an integer at 3, numbers at 4 to
            // 7 and text at 8 to 11.
            sqlQuery=string.Format("SELECT * FROM \"{0}\"",nombreCaja.Replace("\"","\"\""));

            using(SqliteCommand cmdCajaAux= new SqliteCommand(sqlQuery,(SqliteConnection)DBScript.dbConnection))
            {
                using(SqliteDataReader readerCajaAux= cmdCajaAux.ExecuteReader())
                {
                    while(readerCajaAux.Read())
                    {
                        cantVentas+=readerCajaAux.GetInt32(3);
                        totalCaja+=readerCajaAux.GetDouble(4);
                        // Columns 5 and 6 are added together, so 2.00 and 1.50 add 3.50 to
                        // totalDescuentos.
                        totalDescuentos+=(readerCajaAux.GetDouble(5)+readerCajaAux.GetDouble(6));
                        totalVendidos+=readerCajaAux.GetDouble(7);
                    }

                    readerCajaAux.Close();
                }
            }

            GameObject cajaClone = Instantiate(prefabCaja);
            cajaClone.transform.SetParent(cajasContainer.transform, false);
            cajaClone.transform.GetChild(0).GetComponent<Text>().text=nombreCaja=="VentasDelDia" ? "CAJA ABIERTA ACTUAL" : nombreCaja;
            cajaClone.transform.GetChild(1).GetComponent<Text>().text=cantVentas.ToString();
            cajaClone.transform.GetChild(2).GetComponent<Text>().text=totalCaja.ToString("0.00");
            cajaClone.transform.GetChild(3).GetComponent<Text>().text=totalDescuentos.ToString("0.00");
            cajaClone.transform.GetChild(4).GetComponent<Text>().text=totalVendidos.ToString("0.00");
            cajaClone.transform.GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
            // sqlQuery and nombreCaja are locals of this call, so each row's handler keeps its own
            // table.
            cajaClone.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(()=>{MostrarCaja(sqlQuery,nombreCaja);});
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }
    private void MostrarCaja(string sqlQuery,string nombreCaja)
    {
        // Column 11 identifies a sale; only the first row with a new value creates that sale's
        // header rows.
        List<string> nroVentasList=new List<string>();
        string nroVenta="";
        int indiceFooter=0;
        try
        {
            using(SqliteCommand cmdCajaAux= new SqliteCommand(sqlQuery,(SqliteConnection)DBScript.dbConnection))
            {
                using(SqliteDataReader readerCajaAux= cmdCajaAux.ExecuteReader())
                {
                    panelCajaMostrada.transform.GetChild(0).GetComponent<Text>().text=nombreCaja=="VentasDelDia" ? "CAJA ABIERTA ACTUAL" : nombreCaja;
                    
                    while(readerCajaAux.Read())
                    {
                        GameObject fila=Instantiate(prefabFilaCaja);
                        fila.transform.SetParent(detallesCajaContainer.transform,false);
                        fila.gameObject.name="Venta";

                        fila.transform.GetChild(0).GetComponent<Text>().text=readerCajaAux.GetString(0);
                        fila.transform.GetChild(1).GetComponent<Text>().text=readerCajaAux.GetString(1);
                        fila.transform.GetChild(2).GetComponent<Text>().text=readerCajaAux.GetDouble(2).ToString("0.00");
                        fila.transform.GetChild(3).GetComponent<Text>().text=readerCajaAux.GetInt32(3).ToString();
                        fila.transform.GetChild(4).GetComponent<Text>().text=readerCajaAux.GetDouble(4).ToString("0.00");
                        fila.transform.GetChild(5).GetComponent<Text>().text=readerCajaAux.GetDouble(5).ToString("0.00");
                        fila.transform.GetChild(6).GetComponent<Text>().text=readerCajaAux.GetDouble(6).ToString("0.00");
                        fila.transform.GetChild(7).GetComponent<Text>().text=readerCajaAux.GetDouble(7).ToString("0.00");

                        nroVenta=readerCajaAux.GetString(11);

                        if(!nroVentasList.Contains(nroVenta))
                        {
                            // Trace in an empty container: the Venta row sits at 0, the footer is
                            // appended and moved to 0, then the totals row is appended and moved
                            // to 0, giving Calculos, Detalles, Venta. Further rows of the sale
                            // append after it. ObtenerCalculos relies on this order, which groups
                            // rows by sale only when a sale's rows arrive together.
                            indiceFooter=fila.transform.GetSiblingIndex();

                            GameObject prefabFooter=Instantiate(prefabFooterCaja);
                            prefabFooter.transform.SetParent(detallesCajaContainer.transform,false);
                            prefabFooter.transform.SetSiblingIndex(indiceFooter);
                            prefabFooter.gameObject.name="Detalles";

                            prefabFooter.transform.GetChild(0).GetComponent<Text>().text="VENDEDOR(A): "+readerCajaAux.GetString(8);
                            prefabFooter.transform.GetChild(1).GetComponent<Text>().text="MEDIO DE PAGO: "+readerCajaAux.GetString(9);
                            prefabFooter.transform.GetChild(2).GetComponent<Text>().text="OBSERVACIONES: "+readerCajaAux.GetString(10);
                            prefabFooter.transform.GetChild(3).GetComponent<Text>().text="VENDIDO EL: "+readerCajaAux.GetString(11);

                            nroVentasList.Add(nroVenta);

                            GameObject prefabCalculos=Instantiate(prefabCalculosCaja);
                            prefabCalculos.transform.SetParent(detallesCajaContainer.transform,false);
                            prefabCalculos.transform.SetSiblingIndex(indiceFooter);
                            prefabCalculos.gameObject.name="Calculos";


                            // Both buttons pass the same pair to MostrarOcultarFooters, so either
                            // one swaps the details and totals rows. The captured variables are
                            // declared inside this block, so each sale's buttons act on that
                            // sale's own rows.
                            Button calculosSwitchBtn=prefabCalculos.transform.GetChild(5).GetComponent<Button>();
                            calculosSwitchBtn.onClick.RemoveAllListeners();
             
                            calculosSwitchBtn.onClick.AddListener(()=>
                            {
                                FTooggleScript.MostrarOcultarFooters(prefabFooter,
                                                                     prefabCalculos,
                                                                     calculosSwitchBtn);
                            });     

                            Button footerSwitchBtn=prefabFooter.transform.GetChild(4).GetComponent<Button>();
                            footerSwitchBtn.onClick.RemoveAllListeners();

                            footerSwitchBtn.onClick.AddListener(()=>
                            {
                                FTooggleScript.MostrarOcultarFooters(prefabFooter,
                                                                     prefabCalculos,
                                                                     footerSwitchBtn);
                            });                        
                        }                
                    }

                    // Runs after every row exists, because it walks the container's children to
                    // compute each sale's totals.
                    CalculosFooterScript.ObtenerCalculos();

                    nroVentasList.Clear();
                    readerCajaAux.Close();
                }
            }

            CambiarObjetosEscena();

            mostrarEstadisticasBtn.onClick.RemoveAllListeners();
            // Rewired on each opening so the statistics follow the caja being shown.
            mostrarEstadisticasBtn.onClick.AddListener(()=>
            {
                        EstadisticasCajaScript.ObtenerData(nombreCaja);
            });
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    private void CambiarObjetosEscena()
    {
        cajasScrollRect.verticalScrollbar=null;
        verRegistrosBtn.interactable=!verRegistrosBtn.interactable;

        foreach(GameObject go in objetosAOcultar)
        {
            go.SetActive(false);
        }
        foreach(GameObject go in objetosAMostrar)
        {
            go.SetActive(true);
        }
        // GameObject.Find only sees active objects; running it after the activation loops lets a
        // button among objetosAMostrar be found.
        Button volverBtn=GameObject.Find("BotonVolverCajas").GetComponent<Button>();
        volverBtn.onClick.RemoveAllListeners();
        volverBtn.onClick.AddListener(()=>
        {
            // Going back reloads the Cajas scene, which rebuilds the list and discards the detail
            // rows instead of undoing each change.
            MenuNavegacionScript.CambiarEscenaScript.CambiarEscenaA("Cajas");
        });

       panelCajaMostrada.SetActive(true);
    }
}
