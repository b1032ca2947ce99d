using System;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;

/// <summary>
/// Builds one row per article in Mercaderia when the scene starts.
/// </summary>
public class MostrarMercaderia : MonoBehaviour
{
    public ConexionDB DBScript;
    public OpcionesPorMercaderia OpcionesPorMercaderiaScript;
    public GameObject mercaderiaContainer;
    public GameObject prefabMercaderia;

    void Start() {
        // The connection has to be open before the reader query below runs.
        DBScript.AbrirDB();
        InvocarMercaderia();
    }

    void InvocarMercaderia() {
        try {
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "SELECT codigo, producto, [precio unitario], promocion, stock, [unidades vendidas], fabricante, proveedor, [fecha de creacion] FROM Mercaderia";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();
            while (DBScript.dataReader.Read()) {
                GameObject prefab = Instantiate(prefabMercaderia);
                prefab.transform.SetParent(mercaderiaContainer.transform, false);
                string codigo = LeerTexto(0);
                prefab.transform.GetChild(0).GetComponent<Text>().text = codigo;
                prefab.transform.GetChild(1).GetComponent<Text>().text = LeerTexto(1);
                prefab.transform.GetChild(2).GetComponent<Text>().text = LeerNumero(2).ToString("0.00");
                prefab.transform.GetChild(3).GetComponent<Text>().text = LeerNumero(3).ToString();
                prefab.transform.GetChild(4).GetComponent<Text>().text = LeerNumero(4).ToString();
                prefab.transform.GetChild(5).GetComponent<Text>().text = LeerNumero(5).ToString();
                // The last three columns land on the row's children in reverse order (child 6 shows
                // the date, child 8 the maker). The edit panel reads them back by child index.
                prefab.transform.GetChild(6).GetComponent<Text>().text = LeerTexto(8);
                prefab.transform.GetChild(7).GetComponent<Text>().text = LeerTexto(7);
                prefab.transform.GetChild(8).GetComponent<Text>().text = LeerTexto(6);
                // codigo and prefab are new locals on each pass, so each row's button acts on its
                // own article; the code is the key the edit and delete queries match on.
                prefab.transform.GetChild(9).GetComponent<Button>().onClick.AddListener(() => OpcionesPorMercaderiaScript.AbrirPanelOpciones(prefab, codigo));
            }
            DBScript.CerrarDB();
        }
        catch (System.Exception e) {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// A NULL is shown as an empty text instead of stopping the list.
    /// </summary>
    string LeerTexto(int columna) {
        return DBScript.dataReader.IsDBNull(columna) ? "" : Convert.ToString(DBScript.dataReader.GetValue(columna));
    }

    /// <summary>
    /// Numeric columns may hold integers or reals (the wizard stores the typed text and the column
    /// affinity converts it); a NULL counts as 0.
    /// </summary>
    double LeerNumero(int columna) {
        return DBScript.dataReader.IsDBNull(columna) ? 0d : Convert.ToDouble(DBScript.dataReader.GetValue(columna));
    }
}
