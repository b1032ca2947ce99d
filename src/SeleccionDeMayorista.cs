/*
 * Lets the user pick a wholesaler whose percentage becomes a global discount on the sale. Opening
 * the panel rebuilds the dropdown from the Mayoristas table as a prompt, a no-wholesaler option
 * and one "name (-discount)" entry per row, and CondicionAplicarMayoristaBtn keeps the select
 * button disabled while the prompt is shown. Selecting parses the percentage back out of the
 * chosen entry's text, passes it to DescuentoGlobal as a multiplier with nothing to subtract,
 * writes a note into the sale's observations and recalculates the totals; the no-wholesaler option
 * resets all of these.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Data;
using System;
using Mono.Data.Sqlite;

public class SeleccionDeMayorista : MonoBehaviour
{
    public ConexionDB DBScript;
    public CierreDeVenta CierreDeVentaScript;
    public CalculosTotales CalculosTotalesScript;
    public Fichaje FichajeScript;
    public DescuentoGlobal DescuentoGlobalScript;

    public GameObject panelOpcionesGenerales;
    public GameObject panelSeleccionMayorista;
    public Dropdown mayoristasDropdown;
    public Button seleccionarMayoristaBtn;

    /// <summary>
    /// mayoristaSeleccionado keeps the name part of the last wholesaler chosen; choosing no
    /// wholesaler does not reset it.
    /// </summary>
    [HideInInspector] public bool hayDescuentoPorMayorista;
    [HideInInspector] public string mayoristaSeleccionado;

    void Start()
    {
        hayDescuentoPorMayorista = false;
        mayoristaSeleccionado = null;
    }

    public void MostrarPanelSeleccionMayoristas()
    {
        // Botón de cerrar panel
        Button botonCerrarPanel = panelSeleccionMayorista.transform.GetChild(5).GetComponent<Button>();
        botonCerrarPanel.onClick.RemoveAllListeners();
        botonCerrarPanel.onClick.AddListener(CerrarPanelSeleccionMayorista);

        InvocarMayoristas();

        panelOpcionesGenerales.SetActive(false);
        panelSeleccionMayorista.SetActive(true);
    }

    void InvocarMayoristas()
    {
        List<string> opciones = new List<string>();
        // The options are rebuilt on every opening, so the dropdown reflects the table at that
        // moment; the entry text built here is what ObtenerPorcentaje later parses.
        mayoristasDropdown.ClearOptions();

        opciones.Add("Elegir mayorista...");
        opciones.Add("Sin mayorista (0%)");

        try
        {
            string descuento = null;

            DBScript.AbrirDB();

            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "SELECT * FROM Mayoristas";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            while (DBScript.dataReader.Read())
            {
                string mayorista = DBScript.dataReader.GetString(1);
                descuento = DBScript.dataReader.GetString(2);
                // Column 2 is used as stored, and the parse needs it to end in '%'. For example, a
                // row "Norte" with "15%" gives "Norte (-15%)", from which 15 is read back.
                string mayoristaInfo = mayorista + " (-" + descuento + ")";
                opciones.Add(mayoristaInfo);
            }
            mayoristasDropdown.AddOptions(opciones);

            // Sets the caption style and button state for whichever option the rebuilt dropdown
            // shows.
            CondicionAplicarMayoristaBtn();

            DBScript.CerrarDB();

        }
        catch (Exception e)
        {
            Debug.Log(e);
            DBScript.CerrarDB();
        }
    }

    void SeleccionarMayorista(string mayoristaData)
    {
        // Both branches set the discount as a pure multiplier and recalculate the totals, then
        // AplicarDescuento runs with the values just stored.
        CerrarPanelSeleccionMayorista();
        double mayoristaSeleccionadoPorcentaje = 0;

        if (mayoristaData != "Sin mayorista (0%)")
        {
            hayDescuentoPorMayorista = true;

            mayoristaSeleccionadoPorcentaje = ObtenerPorcentaje(mayoristaData);
            DescuentoGlobalScript.descuentoARestar = 0;
            DescuentoGlobalScript.descuentoAMultiplicar = mayoristaSeleccionadoPorcentaje;

            CierreDeVentaScript.observacionesIF.text = "MAYORISTA: " + mayoristaData;
            CalculosTotalesScript.ActualizarCalculos();

            // Keeps the trimmed text before "(-"; "Norte (-15%)" gives "Norte".
            mayoristaSeleccionado = mayoristaData.Substring(0,mayoristaData.IndexOf("(-")).Trim();
        }
        else
        {
            hayDescuentoPorMayorista = false;
            CierreDeVentaScript.observacionesIF.text = null;
            DescuentoGlobalScript.descuentoARestar = 0;
            DescuentoGlobalScript.descuentoAMultiplicar = 0;
            CalculosTotalesScript.ActualizarCalculos();
        }
        DescuentoGlobalScript.AplicarDescuento(DescuentoGlobalScript.descuentoARestar, DescuentoGlobalScript.descuentoAMultiplicar);
    }

    void CerrarPanelSeleccionMayorista()
    {
        panelSeleccionMayorista.SetActive(false);
    }

    /// <summary>
    /// The prompt gets a grey italic caption and a disabled button; any other option gets a black
    /// normal caption and a click bound to SeleccionarMayorista with the option shown at the time
    /// of the click.
    /// </summary>
    public void CondicionAplicarMayoristaBtn()
    {
        if (mayoristasDropdown.options[mayoristasDropdown.value].text == "Elegir mayorista...")
        {
            mayoristasDropdown.captionText.color = new Color32(126, 125, 129, 255);
            mayoristasDropdown.captionText.fontStyle = FontStyle.Italic;
            seleccionarMayoristaBtn.interactable = false;
        }
        else
        {
            if (mayoristasDropdown.options[mayoristasDropdown.value].text == "Sin mayorista (0%)")
            {
                mayoristasDropdown.captionText.color = Color.black;
                mayoristasDropdown.captionText.fontStyle = FontStyle.Normal;
                seleccionarMayoristaBtn.interactable = true;
                seleccionarMayoristaBtn.onClick.RemoveAllListeners();
                seleccionarMayoristaBtn.onClick.AddListener(() => SeleccionarMayorista(mayoristasDropdown.options[mayoristasDropdown.value].text));
            }
            else
            {
                mayoristasDropdown.captionText.color = Color.black;
                mayoristasDropdown.captionText.fontStyle = FontStyle.Normal;
                seleccionarMayoristaBtn.interactable = true;
                seleccionarMayoristaBtn.onClick.RemoveAllListeners();
                seleccionarMayoristaBtn.onClick.AddListener(() => SeleccionarMayorista(mayoristasDropdown.options[mayoristasDropdown.value].text));
            }
        }
    }

    /// <summary>
    /// Parses the text between the last '-' and the last '%' as a float in the current culture;
    /// "Norte (-15%)" gives 15.
    /// </summary>
    float ObtenerPorcentaje(string mayoristaData)
    {
		string resultado = null;
		int ultimoSignoMenos = mayoristaData.LastIndexOf('-');
        int ultimoSignoPorcentaje = mayoristaData.LastIndexOf('%');

        if (ultimoSignoMenos != -1 && ultimoSignoPorcentaje != -1 && ultimoSignoMenos < ultimoSignoPorcentaje)
        {
            int longitud = ultimoSignoPorcentaje - ultimoSignoMenos - 1;
            resultado = mayoristaData.Substring(ultimoSignoMenos + 1, longitud);
        }
		return float.Parse(resultado);
	}

    /// <summary>
    /// Counts the Mayoristas rows with a scalar query, then disposes the command and closes the
    /// connection, setting both DBScript fields to null; any exception is logged and reported as
    /// false.
    /// </summary>
    public bool ExistenMayoristas()
    {
		try
		{
			DBScript.AbrirDB();
			
			DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
			string sqlQuery = "SELECT COUNT(*) FROM Mayoristas";
			DBScript.dbCommand.CommandText = sqlQuery;
			int rows = Convert.ToInt32(DBScript.dbCommand.ExecuteScalar());
			DBScript.dbCommand.Dispose();
			DBScript.dbCommand = null;
			DBScript.dbConnection.Close();
			DBScript.dbConnection = null;

            return rows > 0;
		}
		catch (Exception e)
		{
			Debug.Log(e);
			return false;
		}
	}
}
