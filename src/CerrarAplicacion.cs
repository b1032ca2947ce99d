/*
 * Guards closing the program. If the day's sales table has any rows, it hides a set of objects and
 * shows a warning panel instead of quitting; otherwise it quits at once. Start wires the panel's
 * buttons by child index, so the panel's child order must stay fixed.
 */
using System;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CerrarAplicacion : MonoBehaviour
{
    public ConexionDB DBScript;

    public GameObject avisoCajaAbiertaPanel;
    public GameObject[] objetosAOcultar;

    private void Start()
    {
        // Child 5 of the panel is the confirm-quit button and child 3 the button that dismisses
        // it; RemoveAllListeners clears only listeners added at runtime, not ones set in the
        // Inspector.
        Button cerrarProgramaBtn = avisoCajaAbiertaPanel.transform.GetChild(5).GetComponent<Button>();

        cerrarProgramaBtn.onClick.RemoveAllListeners();
        cerrarProgramaBtn.onClick.AddListener(CerrarPrograma);

        Button cerrarPanelBtn = avisoCajaAbiertaPanel.transform.GetChild(3).GetComponent<Button>();

        cerrarPanelBtn.onClick.RemoveAllListeners();
        cerrarPanelBtn.onClick.AddListener(CerrarPanel);
    }

    public void VerificarCerrarPrograma()
    {
        if (HayCajaAbierta())
        {
            MostrarPanel();
        }
        else
        {
            CerrarPrograma();
        }
    }

    private bool HayCajaAbierta()
    {
        DBScript.AbrirDB();

        DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

        string verCajaAbierta = "SELECT COUNT(*) FROM VentasDelDia";
        DBScript.dbCommand.CommandText = verCajaAbierta;

        int cantidadFilasVenta = Convert.ToInt32(DBScript.dbCommand.ExecuteScalar());

        DBScript.dbCommand.Dispose();
        DBScript.dbCommand = null;

        DBScript.dbConnection.Close();
        DBScript.dbConnection = null;

        // A single row in VentasDelDia is enough to count as an open register.
        if (cantidadFilasVenta > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void CerrarPrograma()
    {
        Application.Quit();
    }

    private void MostrarPanel()
    {
        foreach (GameObject objeto in objetosAOcultar)
        {
            objeto.SetActive(false);
        }

        avisoCajaAbiertaPanel.SetActive(true);
    }

    private void CerrarPanel()
    {
        // Reloading the scene brings back the objects MostrarPanel hid.
        SceneManager.LoadScene("Inicio");
    }
}
