/*
 * Builds the payment-method list when the scene starts. Each row of MediosDePago becomes an
 * instance of prefabMdpago under mdpagoContainer. That row's options button is bound to
 * OpcionesPorPrefab.AbrirPanelOpciones with the row's prefab and id.
 */
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;

public class MostrarMedios : MonoBehaviour
{
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public OpcionesPorPrefab OpcionesPrefabScript;
    public GameObject mdpagoContainer;
    public GameObject prefabMdpago;

    void Start() {
        DBScript.AbrirDB();
        InvocarMediosDePago();
    }

    void InvocarMediosDePago() {
        try {
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "SELECT * FROM MediosDePago";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();
            while (DBScript.dataReader.Read()) {
                GameObject prefab = Instantiate(prefabMdpago);
                // Passing false keeps the prefab's local layout rather than its world position, so
                // it lays out inside the container.
                prefab.transform.SetParent(mdpagoContainer.transform, false);
                int id = DBScript.dataReader.GetInt32(0);
                // Columns are placed out of order. Children 0 to 4 must stay name, cuotas, estado,
                // detail and date, because OpcionesPorPrefab reads them back in that order to fill
                // the edit form.
                prefab.transform.GetChild(0).GetComponent<Text>().text = DBScript.dataReader.GetString(1);
                prefab.transform.GetChild(1).GetComponent<Text>().text = DBScript.dataReader.GetString(5);
                prefab.transform.GetChild(2).GetComponent<Text>().text = DBScript.dataReader.GetString(3);
                prefab.transform.GetChild(3).GetComponent<Text>().text = DBScript.dataReader.GetString(2);
                prefab.transform.GetChild(4).GetComponent<Text>().text = DBScript.dataReader.GetString(4);
                prefab.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(() => OpcionesPrefabScript.AbrirPanelOpciones(prefab, id));
            }
        }
        catch (System.Exception e) {
            Debug.Log(e);
        }
    }
}
