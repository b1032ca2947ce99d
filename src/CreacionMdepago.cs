/*
 * Creates a payment method from a form panel. MostrarPanelCrearMedio resets and opens the form and
 * wires the create button. CrearMedio then checks the MediosDePago table for a name that differs
 * only in case, inserts the row through the shared ConexionDB connection and command, logs the
 * action and reloads the MediosDePago scene. While the panel is open, Update moves focus through
 * the selectables on Tab. Clearing the form goes through ReiniciarFormulario, which only touches
 * input fields under IFSContainer.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreacionMdepago : MonoBehaviour
{
    [SerializeField]
    public ConexionDB DBScript;
    public OpcionesGeneralesMdpago OpcionesGeneralesMdpagoScript;
    public CreacionDeRegistros CreacionDeRegistrosScript;
    public ErrorDuplicados ErrorDuplicadosScript;
    public GameObject panelCrearMedio;
    public InputField nombreIF, detallesIF;
    public Dropdown estadoDropdown, cuotasDropdown;
    public InputField fechaIF;
    public Button crearMedioBtn;
    public GameObject IFSContainer;

    /// <summary>
    /// Focus order for Tab; currentSelectionIndex points into this list and starts at its first
    /// entry.
    /// </summary>
    public List<Selectable> selectables;
    private int currentSelectionIndex = 0;

    private void Start()
    {
        // Only a non-empty list gets an initial focus.
        if (selectables.Count > 0)
        {
            selectables[currentSelectionIndex].Select();
        }
    }
    private void Update()
    {
        // Tab only cycles focus while the creation panel is shown.
        if (panelCrearMedio.activeSelf)
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // An open dropdown list is closed before focus leaves it, and the dropdown that
                // receives focus is opened, so only one list is expanded at a time.
                if (selectables[currentSelectionIndex] is Dropdown)
                {
                    ((Dropdown)selectables[currentSelectionIndex]).Hide();
                }

                currentSelectionIndex++;

                // Wraps past the end: with three selectables, index 2 becomes 3 and is then reset
                // to 0.
                if (currentSelectionIndex >= selectables.Count)
                {
                    currentSelectionIndex = 0;
                }

                selectables[currentSelectionIndex].Select();

                if (selectables[currentSelectionIndex] is Dropdown)
                {
                   ((Dropdown)selectables[currentSelectionIndex]).Show();
                }
            }
        }
    }

    public void ValidarNombre()
    {
        // The create button is usable only while the name has at least one character; a name of
        // only spaces still counts.
        crearMedioBtn.interactable = nombreIF.text.Length > 0;
    }

    public void MostrarPanelCrearMedio()
    {
        OpcionesGeneralesMdpagoScript.CerrarPanelOpcionesGenerales();
        // The reset runs before the date is written, so it cannot clear today's date, which is
        // filled as day/month/four-digit year.
        CerrarPanelCrearMedio();
        fechaIF.text = DateTime.Now.ToString("dd/MM/yyyy");
        panelCrearMedio.SetActive(true);
        // Listeners are cleared first, so opening the panel several times still runs CrearMedio
        // only once per click.
        crearMedioBtn.onClick.RemoveAllListeners();
        crearMedioBtn.onClick.AddListener(CrearMedio);
    }

    private void CrearMedio()
    {
        // Empty details or an empty date are stored as "-" instead of an empty string.
        if(detallesIF.text == "" || detallesIF.text == null)
        {
            detallesIF.text = "-";
        }

        if (fechaIF.text == "" || fechaIF.text == null)
        {
            fechaIF.text = "-";
        }

        try
        {
            DBScript.AbrirDB();

            //VERIFICAR SI YA EXISTE UN MEDIO DE PAGO CON EL MISMO NOMBRE
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            // Both sides are lower-cased, so "Efectivo" and "EFECTIVO" count as the same method. A
            // match shows the duplicate error over the panel, and nothing is inserted.
            string checkQuery = "SELECT COUNT(*) FROM MediosDePago WHERE LOWER(medio) = LOWER(@medio)";
            DBScript.dbCommand.CommandText = checkQuery;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@medio", nombreIF.text.ToLower()));
            int count = Convert.ToInt32(DBScript.dbCommand.ExecuteScalar());
            if (count > 0)
            {
                ErrorDuplicadosScript.MostrarErrorDuplicado(
                    "Medio duplicado", 
                    "Ya existe un medio de pago registrado con el nombre '" + nombreIF.text.ToLower() + "'.",
                    panelCrearMedio
                );
                return;
            }

            //GUARDAR CAMBIOS EN BDD
            string nombreUsuario = PlayerPrefs.GetString("sesionIniciada-nombre");
            // PlayerPrefs returns an empty string when the key is missing, so the log entry falls
            // back to "Anónimo".
            string nombreUsuarioRegistro = string.IsNullOrEmpty(nombreUsuario) ? "Anónimo" : nombreUsuario;

            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            string query = "INSERT INTO MediosDePago (medio, descripcion, estado, 'fecha de creacion', cuotas) VALUES (@medio, @descripcion, @estado, @fecha, @cuotas)";
            DBScript.dbCommand.CommandText = query;
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@medio", nombreIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@descripcion", detallesIF.text));
            // Estado and cuotas are stored as the visible text of the chosen dropdown option, not
            // its index.
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@estado", estadoDropdown.options[estadoDropdown.value].text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@fecha", fechaIF.text));
            DBScript.dbCommand.Parameters.Add(new SqliteParameter("@cuotas", cuotasDropdown.options[cuotasDropdown.value].text));

            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();
            DBScript.CerrarDB();

            panelCrearMedio.SetActive(false);
            // The log timestamp uses a 12-hour clock with an AM/PM marker. The scene reload that
            // follows rebuilds the list with the new row.
            CreacionDeRegistrosScript.CrearRegistro(nombreUsuarioRegistro, "creó el medio de pago", "'" + nombreIF.text + "'", DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"), "MediosDePago");
            OpcionesGeneralesMdpagoScript.CambiarEscenaScript.CambiarEscenaA("MediosDePago");

        }catch(System.Exception error)
        {
            // Any failure is only logged. A failure before the panel is hidden leaves it open with
            // the user's input.
            Debug.Log(error);
        }
    }



    public void CerrarPanelCrearMedio()
    {
        panelCrearMedio.SetActive(false);
        ReiniciarFormulario();
    }

    private void ReiniciarFormulario()
    {
        // Each direct child of IFSContainer must have at least one child. Only an InputField on
        // that first grandchild is cleared, so dropdowns keep their choice.
        foreach(Transform child in IFSContainer.transform)
        {
            if (child.GetChild(0).GetComponent<InputField>())
            {
                child.GetChild(0).GetComponent<InputField>().text = "";
            }
        }
    }

}
