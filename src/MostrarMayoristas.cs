/*
 * Builds the wholesaler list when the object starts. It opens the database and then creates one
 * prefab row under the container for each row of Mayoristas. Text columns go into the prefab's
 * Text children by position, and the row's options button opens OpcionesMayorista with that row's
 * id, object and name.
 */
using Mono.Data.Sqlite;
using System;
using System.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MostrarMayoristas : MonoBehaviour
{
    public ConexionDB DBScript;
    public OpcionesMayorista OpcionesMayoristaScript;
    public GameObject mayoristasContainer;
    public GameObject prefabMayorista;

    void Start()
    {
        DBScript.AbrirDB();
        InvocarMayoristas();
    }


    void InvocarMayoristas()
    {
        try
        {
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string query = "SELECT * FROM Mayoristas";
            DBScript.dbCommand.CommandText = query;

            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();
            while (DBScript.dataReader.Read())
            {
                GameObject prefab = Instantiate(prefabMayorista);
                // Passing false keeps the prefab's local layout, so it fits the container's layout
                // rather than keeping its world position.
                prefab.transform.SetParent(mayoristasContainer.transform, false);

                // Column 0 is used as the id and is not shown. Columns 1 to 5 fill text children 0
                // to 4, and columns 6 to 8 fill children 6 to 8, because child 5 is the options
                // button.
                int id = DBScript.dataReader.GetInt32(0);

                string nombreMayorista = prefab.transform.GetChild(0).GetComponent<Text>().text = DBScript.dataReader.GetString(1);
                prefab.transform.GetChild(1).GetComponent<Text>().text = DBScript.dataReader.GetString(2);
                prefab.transform.GetChild(2).GetComponent<Text>().text = DBScript.dataReader.GetString(3);
                prefab.transform.GetChild(3).GetComponent<Text>().text = DBScript.dataReader.GetString(4);
                prefab.transform.GetChild(4).GetComponent<Text>().text = DBScript.dataReader.GetString(5);

                // id, prefab and nombreMayorista are declared inside the loop, so each button's
                // closure keeps the values of its own row.
                prefab.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(() =>
                {
                    OpcionesMayoristaScript.AbrirPanelOpcionesMayorista(id, prefab, nombreMayorista);
                });

                prefab.transform.GetChild(6).GetComponent<Text>().text = DBScript.dataReader.GetString(6);
                prefab.transform.GetChild(7).GetComponent<Text>().text = DBScript.dataReader.GetString(7);
                prefab.transform.GetChild(8).GetComponent<Text>().text = DBScript.dataReader.GetString(8);


            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }
    }
}
