/*
 * Drives the options menu. The options button opens the navigation panel, where closing the caja
 * is allowed only while VentasDelDia has rows. The close button opens a warning panel whose cancel
 * and confirm buttons are rewired each time. Confirming hands over to CierreDeCaja.CerrarCaja, and
 * cancelling goes back to the navigation panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuNavegacion : MonoBehaviour
{
    public CambiarEscena CambiarEscenaScript;
    public MostrarCajas MostrarCajasScript;
    public LecturaDeRegistros LecturaDeRegistrosScript;
    public CierreDeCaja CierreDeCajaScript;
    public ConexionDB DBScript;
    public Button opcionesBtn;
    public Button cerrarCajaBtn;
    public GameObject panelNavegacion;
    public GameObject panelAdvertenciaCiereCaja;

    
    private void Start()
    {
        opcionesBtn.onClick.RemoveAllListeners();
        opcionesBtn.onClick.AddListener(MostrarPanelNavegacion);       
        cerrarCajaBtn.onClick.AddListener(AdvertenciaCerrarCaja);  
    }

    public void MostrarPanelNavegacion()
    {
        // Recomputed on every opening, so the button follows sales added or removed since the
        // panel was last shown.
        cerrarCajaBtn.interactable=HayVentasEnCajaActual();
        panelNavegacion.SetActive(true);     
    }

    public void CerrarPanelNavegacion()
    {
        panelNavegacion.SetActive(false);     
    }
    public void VolverAInicio()
    {
        CambiarEscenaScript.CambiarEscenaA("Inicio");
    }    
    public void MostrarRegistros()
    {
        LecturaDeRegistrosScript.LeerRegistros();
    }

    private void AdvertenciaCerrarCaja()
    {
        // Children 2 and 4 of the warning panel are the cancel and confirm buttons. Listeners are
        // cleared before adding, so repeated openings do not stack handlers.
        Button aceptarBtn=panelAdvertenciaCiereCaja.transform.GetChild(2).GetComponent<Button>();
        aceptarBtn.onClick.RemoveAllListeners();
        aceptarBtn.onClick.AddListener(CerrarPanelAdvertenciaCierreCaja);

        Button confirmarCierreBtn=panelAdvertenciaCiereCaja.transform.GetChild(4).GetComponent<Button>();
        confirmarCierreBtn.onClick.RemoveAllListeners();
        confirmarCierreBtn.onClick.AddListener(CierreDeCajaScript.CerrarCaja);

        CerrarPanelNavegacion();
        panelAdvertenciaCiereCaja.SetActive(true);
    } 

    private void CerrarPanelAdvertenciaCierreCaja()
    {
        panelAdvertenciaCiereCaja.SetActive(false);
        MostrarPanelNavegacion();
    }

    private bool HayVentasEnCajaActual()
    {
        DBScript.AbrirDB();
        DBScript.dbCommand=DBScript.dbConnection.CreateCommand();
        string sqlQuery="SELECT COUNT(*) FROM VentasDelDia";
        DBScript.dbCommand.CommandText=sqlQuery;
        int resultado=System.Convert.ToInt32(DBScript.dbCommand.ExecuteScalar());
        DBScript.dbCommand.Dispose();
        DBScript.dbCommand=null;
        // Disposes the command, then closes and nulls the shared connection, so any later database
        // use must call AbrirDB again.
        DBScript.dbConnection.Close();
        DBScript.dbConnection=null;

        return resultado>0;
    }
}
