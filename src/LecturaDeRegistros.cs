/*
 * Shows the Registros rows that belong to the active scene. The scene name picks a 'donde' value,
 * each matching row becomes a prefab instance in a container, and scene objects are hidden while
 * the list is displayed. CerrarRegistros reverses this by showing the scene objects again and
 * destroying the instances; it also runs after a read error.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LecturaDeRegistros : MonoBehaviour
{
    public ConexionDB DBScript;

    // Para instanciar el registro de esta escena.
    public GameObject registroEscenaContainer; // Container donde se guardan los registros específicos de la escena.
    public GameObject registrosContainer; // Container donde se instancian los registros.
    public GameObject prefabRegistro; // Prefab a instanciar.
    public GameObject[] objetosAOcultar; // Objetos de la escena actual a ocultar.
    public GameObject[] objetosAMostrar; // Objetos de la escena actual a mostrar.

    public void LeerRegistros()
    {
        try
        {
            string escenaActual = SceneManager.GetActiveScene().name; // Obtener el nombre de la escena activa.
            // Maps scene names to stored 'donde' labels. 'Fichaje' reads the 'Cajas' entries,
            // 'Mercaderia' maps to the accented 'Mercadería', and an unlisted scene leaves donde
            // null, which string.Format renders as an empty value.
            string donde = null;

            // Seleccionar registros de la escena actual.
            switch (escenaActual)
            {
                case "Mercaderia":
                    donde = "Mercadería";
                    break;
                case "MediosDePago":
                    donde = "MediosDePago";
                    break;
                case "Fichaje":
                    donde = "Cajas";
                    break;
                case "Empleados":
                    donde = "Empleados";
                    break;
                case "Cajas":
                    donde = "Cajas";
                    break;
                case "Mayoristas":
                    donde = "Mayoristas";
                    break;
            }

            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = string.Format("SELECT * FROM Registros WHERE donde = \"{0}\"", donde);
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            // Scene objects are hidden only after the query has executed, so a query error leaves
            // them as they were.
            this.OcultarObjetosEscena();

            // Columns 1 to 4 are read as persona, accion, objetivo and cuando, following the
            // column order of SELECT *; column 0 is not read.
            while (DBScript.dataReader.Read())
            {
                string persona = DBScript.dataReader.GetString(1);
                string accion = DBScript.dataReader.GetString(2);
                string objetivo = DBScript.dataReader.GetString(3);
                string cuando = DBScript.dataReader.GetString(4);
                string registroEntero = "";

                // Si "persona" es nula, concatenar strings.
                if (persona == "-")
                {
                    // A persona of '-' marks an entry with no actor, so the line starts at the
                    // action. For example, '-', 'abrió' and 'caja 2' give 'abrió caja 2'.
                    registroEntero = accion + " " + objetivo;
                }
                else
                {
                    registroEntero = persona + " " + accion + " " + objetivo;
                }

                this.InstanciarRegistro(registroEntero, cuando);
            }

            DBScript.CerrarDB();

            // Mostrar registro.
            registroEscenaContainer.SetActive(true);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            DBScript.CerrarDB();
            // Volver a mostrar los objetos de la escena ocultados antes del error.
            CerrarRegistros();
        }
    }

    private void OcultarObjetosEscena()
    {
        // Ocultar objetos de la escena actual.
        foreach (GameObject objeto in objetosAOcultar)
        {
            objeto.SetActive(false);
        }
    }

    /// <summary>
    /// The row is created without a parent and then re-parented with worldPositionStays false, so
    /// it takes the container's layout. Child 0 receives the time and child 1 the sentence.
    /// </summary>
    private void InstanciarRegistro(string registroEntero, string cuando)
    {
        GameObject registro = Instantiate(prefabRegistro);

        // Establecer el padre del registro a instanciar.
        registro.transform.SetParent(this.registrosContainer.transform, false);

        // Cuando.
        registro.transform.GetChild(0).GetComponent<Text>().text = cuando;

        // Persona.
        registro.transform.GetChild(1).GetComponent<Text>().text = registroEntero;
    }

    /// <summary>
    /// Also runs from the error handler, possibly before any row exists. Destroy takes effect at
    /// the end of the frame, so removing children inside this loop does not disturb the iteration.
    /// </summary>
    public void CerrarRegistros()
    {
        // Ocultar registro específico de la escena.
        registroEscenaContainer.SetActive(false);

        // Mostrar objetos asociados a esta escena.
        foreach (GameObject objeto in objetosAMostrar)
        {
            objeto.SetActive(true);
        }

        // Eliminar registros asociados a esta escena.
        foreach (Transform registro in this.registrosContainer.transform)
        {
            Destroy(registro.gameObject);
        }
    }
}
