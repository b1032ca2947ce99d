/*
 * Lists Registros rows from all scenes, each showing the time, the sentence and its origin. On
 * Awake it loads every row and wires the two date buttons to reload everything sorted by cuando.
 * FiltrarRegistrosGenerales narrows the list to one 'donde' value, orders it by the direction read
 * from the ASC button's interactable state, and rebuilds it. It then rewires both date buttons so
 * later sorts keep that filter. ReiniciarFiltros returns to the initial state by reloading the
 * scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LecturaRegistrosGenerales : MonoBehaviour
{
    public ConexionDB DBScript;

    // Para instanciar el registro de esta escena.
    public GameObject registrosContainer; // Container donde se guardan los registros específicos de la escena.
    public GameObject prefabRegistroGeneral; // Prefab a instanciar.

    // Filtros.
    public Button fechaASCBtn;
    /// <summary>
    /// Listeners on both buttons are replaced as filters change, and fechaASCBtn's interactable
    /// flag is also read by the filter as the sort direction.
    /// </summary>
    public Button fechaDESCBtn;

    /// <summary>
    /// Loading in Awake fills the list before the first frame and also registers the initial
    /// date-button listeners.
    /// </summary>
    private void Awake()
    {
        // Obtener registros generales al iniciar la escena.
        this.LeerRegistrosGenerales();
    }

    /// <summary>
    /// Reads rows in table order with no sorting. Listeners are added here, not replaced, so a
    /// second call would give each date button a second listener.
    /// </summary>
    public void LeerRegistrosGenerales()
    {
        try
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "SELECT * FROM Registros";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            while (DBScript.dataReader.Read())
            {
                string persona = DBScript.dataReader.GetString(1);
                string accion = DBScript.dataReader.GetString(2);
                string objetivo = DBScript.dataReader.GetString(3);
                string cuando = DBScript.dataReader.GetString(4);
                string donde = DBScript.dataReader.GetString(5);
                string registroEntero = "";

                // Si "persona" es nula, concatenar strings.
                if (persona == "-")
                {
                    // Same '-' rule as the per-scene view: with no actor, the sentence is just the
                    // action and its target.
                    registroEntero = accion + " " + objetivo;
                }
                else
                {
                    registroEntero = persona + " " + accion + " " + objetivo;
                }

                this.InstanciarRegistro(registroEntero, cuando, donde);
            }

            // Filtrando por fecha ASC y DESC.
            fechaASCBtn.onClick.AddListener(() => this.FiltrarPorFechaAlIniciar("ASC"));
            fechaDESCBtn.onClick.AddListener(() => this.FiltrarPorFechaAlIniciar("DESC"));

            DBScript.CerrarDB();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }



    /// <summary>
    /// Same layout as the per-scene rows, plus child 2 showing the origin label.
    /// </summary>
    private void InstanciarRegistro(string registroEntero, string cuando, string donde)
    {
        GameObject registro = Instantiate(prefabRegistroGeneral);

        // Establecer el padre del registro a instanciar.
        registro.transform.SetParent(this.registrosContainer.transform, false);

        // Cuando.
        registro.transform.GetChild(0).GetComponent<Text>().text = cuando;

        // Persona.
        registro.transform.GetChild(1).GetComponent<Text>().text = registroEntero;

        // Donde.
        registro.transform.GetChild(2).GetComponent<Text>().text = donde;
    }

    /// <summary>
    /// nombreBtn maps to a stored 'donde' label, with 'Mercaderia' becoming 'Mercadería' and
    /// 'Opciones' also listed; an unknown name leaves donde null, rendered as empty. An
    /// interactable ASC button gives '... ORDER BY cuando ASC', otherwise DESC. After the list is
    /// rebuilt, the query without its direction is captured for both date buttons, so pressing DESC
    /// reruns the same filter in descending order.
    /// </summary>
    public void FiltrarRegistrosGenerales(string nombreBtn)
    {
        try
        {
            string donde = null;

            switch (nombreBtn)
            {
                case "MediosDePago":
                    donde = "MediosDePago";
                    break;
                case "Mercaderia":
                    donde = "Mercadería";
                    break;
                case "Cajas":
                    donde = "Cajas";
                    break;
                case "Empleados":
                    donde = "Empleados";
                    break;
                case "Mayoristas":
                    donde = "Mayoristas";
                    break;
                case "Opciones":
                    donde = "Opciones";
                    break;
            }
            string orden = "";

            if (fechaASCBtn.interactable)
            {
                orden = "ASC";
            }
            else
            {
                orden = "DESC";
            }

            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = string.Format("SELECT * FROM Registros WHERE donde = \"{0}\" ORDER BY cuando {1}", donde, orden);
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            // Old rows are destroyed only after the query has executed, so a failing query leaves
            // the previous list on screen.
            foreach (Transform registro in this.registrosContainer.transform)
            {
                Destroy(registro.gameObject);
            }

            while (DBScript.dataReader.Read())
            {
                string persona = DBScript.dataReader.GetString(1);
                string accion = DBScript.dataReader.GetString(2);
                string objetivo = DBScript.dataReader.GetString(3);
                string cuando = DBScript.dataReader.GetString(4);
                string donde2 = DBScript.dataReader.GetString(5);
                string registroEntero = "";

                // Si "persona" es nula, concatenar strings.
                if (persona == "-")
                {
                    registroEntero = accion + " " + objetivo;
                }
                else
                {
                    registroEntero = persona + " " + accion + " " + objetivo;
                }

                this.InstanciarRegistro(registroEntero, cuando, donde2);
            }

            DBScript.CerrarDB();

            // Captured from the query just run, so the closures below reuse its exact WHERE
            // clause.
            string queryRecortada = RecortarString(sqlQuery);

            // Eliminar listeners anteriores.
            fechaASCBtn.onClick.RemoveAllListeners();
            fechaDESCBtn.onClick.RemoveAllListeners();

            // Ordenar por fecha ASC y DESC.
            fechaASCBtn.onClick.AddListener(() => this.CambiarFiltroFechas(queryRecortada, donde, "ASC"));
            fechaDESCBtn.onClick.AddListener(() => this.CambiarFiltroFechas(queryRecortada, donde, "DESC"));

        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }


    // Función para recortar el string SQL.
    private string RecortarString(string sqlQuery)
    {
        // Definir el patrón de búsqueda.
        string keyword = "ORDER BY";

        // Encontrar la última ocurrencia de "ORDER BY" en el string.
        int indexOfOrderBy = sqlQuery.LastIndexOf(keyword);

        // Cuts right after the last 'ORDER BY' plus ' cuando', which drops the direction. For
        // example, '... WHERE donde = "Cajas" ORDER BY cuando DESC' becomes '... ORDER BY cuando'.
        // If 'ORDER BY' is absent, the index is -1 and only the first 14 characters are kept.
        return sqlQuery.Substring(0, (indexOfOrderBy + "ORDER BY cuando".Length)).Trim();
    }

    /// <summary>
    /// Appends the chosen direction to the stored filtered query, for example '... ORDER BY cuando'
    /// plus ' ASC', and rebuilds the list. The filter stays fixed until another filter call rewires
    /// the buttons.
    /// </summary>
    private void CambiarFiltroFechas(string queryRecortada, string donde, string orden)
    {
        try
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = queryRecortada + " " + orden;
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            foreach (Transform registro in this.registrosContainer.transform)
            {
                Destroy(registro.gameObject);
            }

            while (DBScript.dataReader.Read())
            {
                string persona = DBScript.dataReader.GetString(1);
                string accion = DBScript.dataReader.GetString(2);
                string objetivo = DBScript.dataReader.GetString(3);
                string cuando = DBScript.dataReader.GetString(4);
                string donde2 = DBScript.dataReader.GetString(5);
                string registroEntero = "";

                // Si "persona" es nula, concatenar strings.
                if (persona == "-")
                {
                    registroEntero = accion + " " + objetivo;
                }
                else
                {
                    registroEntero = persona + " " + accion + " " + objetivo;
                }

                this.InstanciarRegistro(registroEntero, cuando, donde2);
            }

            DBScript.CerrarDB();
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Sorts the whole table by cuando in the given direction, with no filter. These are the
    /// listeners installed on load, before any filter is chosen.
    /// </summary>
    private void FiltrarPorFechaAlIniciar(string orden)
    {
        try
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "SELECT * FROM Registros" + " " + "ORDER BY cuando" + " " + orden;
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            foreach (Transform registro in this.registrosContainer.transform)
            {
                Destroy(registro.gameObject);
            }

            while (DBScript.dataReader.Read())
            {
                string persona = DBScript.dataReader.GetString(1);
                string accion = DBScript.dataReader.GetString(2);
                string objetivo = DBScript.dataReader.GetString(3);
                string cuando = DBScript.dataReader.GetString(4);
                string donde = DBScript.dataReader.GetString(5);
                string registroEntero = "";

                // Si "persona" es nula, concatenar strings.
                if (persona == "-")
                {
                    registroEntero = accion + " " + objetivo;
                }
                else
                {
                    registroEntero = persona + " " + accion + " " + objetivo;
                }

                this.InstanciarRegistro(registroEntero, cuando, donde);
            }

            DBScript.dataReader.Close();
            DBScript.CerrarDB();
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Reloading the scene discards every row and listener, and Awake then reads everything again
    /// unsorted.
    /// </summary>
    public void ReiniciarFiltros()
    {
        SceneManager.LoadScene("Registros");
    }
}
