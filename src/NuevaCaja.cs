/*
 * Decides on load whether a cash register is already open and sets the start menu's Nueva Caja and
 * Fichaje buttons to match, or lets the user open one. Opening one records the event and moves to
 * the Fichaje scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System.Data;
using UnityEngine.SceneManagement;


public class NuevaCaja : MonoBehaviour
{
    public ConexionDB DBScript;
    public CambiarEscena CambiarEscenaScript;
    public CambioDeSprites CambioDeSpritesScript;
    public CreacionDeRegistros CreacionDeRegistrosScript;

    public Button abrirNuevaCajaBtn;
    public Button fichajeBtn;
    public Text nombreCajaActualTxt;

    /// <summary>
    /// Awake runs before any Start in the scene, so the button states and nuevaCajaActivado are set
    /// early.
    /// </summary>
    private void Awake()
    {
        BuscarCaja();
    }

    public void BuscarCaja()
    {
        try
        {
            DBScript.AbrirDB();

            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            string verCajaAbierta = "SELECT COUNT(*) FROM VentasDelDia";
            DBScript.dbCommand.CommandText = verCajaAbierta;

            int cantidadFilasVenta = Convert.ToInt32(DBScript.dbCommand.ExecuteScalar());

            // A register counts as open if VentasDelDia has any row or the nombreCajaActual
            // preference is non-empty.
            if (cantidadFilasVenta > 0 || PlayerPrefs.GetString("nombreCajaActual") != "")
            {
                nombreCajaActualTxt.gameObject.SetActive(true);
                nombreCajaActualTxt.text = "NOMBRE CAJA ACTUAL: '" + PlayerPrefs.GetString("nombreCajaActual") + "'";

                abrirNuevaCajaBtn.interactable = false;
                fichajeBtn.interactable = true;
                CambioDeSpritesScript.nuevaCajaActivado = false;

            }
            else
            {
                fichajeBtn.interactable = false;
                abrirNuevaCajaBtn.interactable = true;

                abrirNuevaCajaBtn.onClick.RemoveAllListeners();
                abrirNuevaCajaBtn.onClick.AddListener(CrearNuevaCaja);

                CambioDeSpritesScript.nuevaCajaActivado = true;
            }

            // Called after the flag is set, so the sprites, tints and interactable states it
            // applies agree with the branch just taken.
            CambioDeSpritesScript.SwitchearBotonesInicio();

            DBScript.dbCommand.Dispose();
            DBScript.dbCommand = null;

            DBScript.dbConnection.Close();
            DBScript.dbConnection = null;
        }
        catch (Exception e)
        {
            DBScript.CerrarDB();
            Debug.Log(e);
        }
    }
    public void CrearNuevaCaja()
    {
        // The name is stored before CrearRegistro so the record reads it back, for example
        // 'CAJA_ABIERTA: ' followed by today's day/month/year.
        PlayerPrefs.SetString("nombreCajaActual", "CAJA_ABIERTA: " + DateTime.Now.ToString("dd/MM/yyyy"));
        CreacionDeRegistrosScript.CrearRegistro("", "Se abrió una nueva caja:","'" + PlayerPrefs.GetString("nombreCajaActual")+"'", DateTime.Now.ToString("dd/MM/yyyy - hh:mm:ss tt"), "Cajas");
        CambiarEscenaScript.CambiarEscenaA("Fichaje");
    }
}
