/*
 * Drives a panel that splits one sale over two or three payment methods. Start loads the enabled
 * methods from the MediosDePago table into three dropdowns, each with a prompt at index 0, and
 * wires every dropdown and input field to handlers. The rows unlock in order: choosing a method in
 * one row enables its amount and installment fields and the next dropdown. Each edit reruns
 * CalcularMontos, which decides whether the amounts add up to the sale total, and
 * ActualizarBotonAceptar, which enables Aceptar only when the first two rows are complete, the sum
 * matches and the third row is either complete or left on its prompt. Accepting stores a method
 * count and a formatted summary and flags the sale closer as paid with multiple methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System.Data;
using System;

public class MultiplesMediosdepago : MonoBehaviour
{

    public CalculosTotales CalculosTotalesScript;
    public ConexionDB DBScript;
    public InformacionDeVenta InformacionDeVentaScript;
    public CierreDeVenta CierreDeVentaScript;
    /// <summary>
    /// Text from column 1 of each enabled MediosDePago row, in read order; the same list becomes
    /// the options of all three dropdowns.
    /// </summary>
    List<string> mdPagoLista = new List<string>();

    public GameObject panelMultiplesPagos;
    public Text descripcionPanelTxt;
    public Button cerrarPanelBtn;
    public Dropdown primerMdpagoDropdown;
    public Dropdown segundoMdpagoDropdown;
    public Dropdown tercerMdpagoDropdown;

    public InputField primerMontoIF;
    public InputField segundoMontoIF;
    public InputField tercerMontoIF;

    public InputField primerCuotaIF;
    public InputField segundaCuotaIF;
    public InputField tercerCuotaIF;

    public Button aceptarBtn;

    /// <summary>
    /// Each flag is set when its row's dropdown leaves the prompt; ActualizarBotonAceptar needs it
    /// together with filled, editable fields before it counts the row as complete.
    /// </summary>
    bool primerDropdownCompleto;
    bool segundoDropdownCompleto;
    bool tercerDropdownCompleto;
    /// <summary>
    /// Result of the last CalcularMontos run that had a total to compare against.
    /// </summary>
    bool totalCompleto;

    /// <summary>
    /// Copied from CierreDeVentaScript.totalTxt and parsed with double.Parse whenever it is
    /// compared, so it has to hold number text.
    /// </summary>
    string totalVenta;
    /// <summary>
    /// Set on accept to the number of rows flagged complete, which is 2 or 3 because Aceptar is
    /// only enabled with the first two complete.
    /// </summary>
    public int cantidadMdpago;
    public string mediosDePagoMultiplesString;

    /// <summary>
    /// ReiniciarFormulario runs while the dropdowns still hold their scene values;
    /// ObtenerMediosDePago then adds the options and applies the locked starting layout.
    /// </summary>
    void Start()
    {
        ReiniciarFormulario();
        ObtenerMediosDePago();

        // Each dropdown gets two listeners: the row handler, which updates the completion flags
        // and interactability, is added first, and ActualizarBotonAceptar reads those flags.
        primerMdpagoDropdown.onValueChanged.AddListener(PrimerDropdownValorCambiado);
        segundoMdpagoDropdown.onValueChanged.AddListener(SegundoDropdownValorCambiado);
        tercerMdpagoDropdown.onValueChanged.AddListener(TercerDropdownValorCambiado);

        primerMdpagoDropdown.onValueChanged.AddListener((int f) => ActualizarBotonAceptar());
        segundoMdpagoDropdown.onValueChanged.AddListener((int f) => ActualizarBotonAceptar());
        tercerMdpagoDropdown.onValueChanged.AddListener((int f) => ActualizarBotonAceptar());
        
        // Amount edits recompute the sum before the button check, so totalCompleto is already
        // current when ActualizarBotonAceptar reads it.
        primerMontoIF.onValueChanged.AddListener((string f) => CalcularMontos());
        segundoMontoIF.onValueChanged.AddListener((string f) => CalcularMontos());
        tercerMontoIF.onValueChanged.AddListener((string f) => CalcularMontos());
        
        primerMontoIF.onValueChanged.AddListener((string f) => ActualizarBotonAceptar());
        segundoMontoIF.onValueChanged.AddListener((string f) => ActualizarBotonAceptar());
        tercerMontoIF.onValueChanged.AddListener((string f) => ActualizarBotonAceptar());

        // Installment fields only take part in the button check; they are not added into the sum.
        primerCuotaIF.onValueChanged.AddListener((string f) => ActualizarBotonAceptar());
        segundaCuotaIF.onValueChanged.AddListener((string f) => ActualizarBotonAceptar());
        tercerCuotaIF.onValueChanged.AddListener((string f) => ActualizarBotonAceptar());

        // Runtime listeners on the close button are cleared first, so the close action is the only
        // one this class adds.
        cerrarPanelBtn.onClick.RemoveAllListeners();
        cerrarPanelBtn.onClick.AddListener(CerrarPanelMultiplesMdpago);
    }

    /// <summary>
    /// Call this once the sale total is on screen: it copies the total, shows it in the
    /// instructions, and reruns both checks so Aceptar matches any values left from an earlier
    /// accept, which does not clear the fields.
    /// </summary>
    public void MostrarPanelMultiplesMdpago()
    {
        // Obtener venta total
        totalVenta = CierreDeVentaScript.totalTxt.text;
        string descriptionText = "Al lado de cada medio de pago, escribir los montos y cuotas correspondientes.\n" +
                                 "La sumatoria de los montos debe ser exactamente igual a la venta total:\n$" + totalVenta;
        descripcionPanelTxt.text = descriptionText;

        CalcularMontos();
        ActualizarBotonAceptar();

        panelMultiplesPagos.SetActive(true);
    }

    /// <summary>
    /// Cancels the split: moves the sale form's payment dropdown back to index 0, locks every field
    /// except the first dropdown, clears all amounts and installments, and puts the three dropdowns
    /// back on their prompts.
    /// </summary>
    void CerrarPanelMultiplesMdpago()
    {
        panelMultiplesPagos.SetActive(false);
        InformacionDeVentaScript.mdPagoDropdown.value = 0;

        primerMdpagoDropdown.interactable = true;
        segundoMdpagoDropdown.interactable = false;
        tercerMdpagoDropdown.interactable = false;

        primerMontoIF.interactable = false;
        segundoMontoIF.interactable = false;
        tercerMontoIF.interactable = false;

        primerCuotaIF.interactable = false;
        segundaCuotaIF.interactable = false;
        tercerCuotaIF.interactable = false;

        aceptarBtn.interactable = false;

        // Setting text fires onValueChanged, so each clear reruns CalcularMontos and
        // ActualizarBotonAceptar while totalVenta is still set.
        primerMontoIF.text = null;
        segundoMontoIF.text = null;
        tercerMontoIF.text = null;

        primerCuotaIF.text = null;
        segundaCuotaIF.text = null;
        tercerCuotaIF.text = null;

        // Changing a dropdown value fires its handlers as well, so moving the first one back to 0
        // also runs ReiniciarFormulario(0); totalVenta is cleared only after all of these resets.
        primerMdpagoDropdown.value = 0;
        segundoMdpagoDropdown.value = 0;
        tercerMdpagoDropdown.value = 0;

        totalVenta = null;
    }

    /// <summary>
    /// Resets interactability and the later dropdowns. The index argument only decides whether the
    /// first row stays usable; the callers pass 0 or 1.
    /// </summary>
    void ReiniciarFormulario(int index = 0)
    {
        Dropdown[] allDropdowns = { primerMdpagoDropdown, segundoMdpagoDropdown, tercerMdpagoDropdown };
        InputField[] allMontoIFs = { primerMontoIF, segundoMontoIF, tercerMontoIF };
        InputField[] allCuotaIFs = { primerCuotaIF, segundaCuotaIF, tercerCuotaIF };

        // Captured before the loop, so resets made inside the loop do not change which rows get
        // cleared.
        bool primerEnPlaceholder = allDropdowns[0].value == 0;
        bool segundoEnPlaceholder = allDropdowns[1].value == 0;
        bool tercerEnPlaceholder = allDropdowns[2].value == 0;

        for (int i = 0; i < allDropdowns.Length; i++)
        {
            // With index 0 or 1, only i == 0 yields true, so row 0 stays editable and rows 1 and 2
            // are locked; any other index locks every row.
            allDropdowns[i].interactable = (index == 0 && i == 0) || (index == 1 && i == 0);
            allMontoIFs[i].interactable = (index == 0 && i == 0) || (index == 1 && i == 0);
            allCuotaIFs[i].interactable = (index == 0 && i == 0) || (index == 1 && i == 0);

            // The second and third dropdowns go back to the prompt when any of the three was on it
            // at entry. For example, first=2, second=3, third=0 still resets the second to 0,
            // which fires that dropdown's own handler.
            if (i != 0 && primerEnPlaceholder)
            {
                allDropdowns[i].value = 0;
            }
            if (i != 0 && segundoEnPlaceholder)
            {
                allDropdowns[i].value = 0;
            }
            if (i != 0 && tercerEnPlaceholder)
            {
                allDropdowns[i].value = 0;
            }
        }

        // The first row stays complete while its method is chosen, and the sale total is read again
        // so the amounts are still matched against it.
        primerDropdownCompleto = primerMdpagoDropdown.value > 0;
        // Later rows count as incomplete until their dropdowns are chosen again.
        segundoDropdownCompleto = false;
        tercerDropdownCompleto = false;

        totalVenta = CierreDeVentaScript.totalTxt.text;
    }

    /// <summary>
    /// Reads every MediosDePago row and keeps the text of column 1 when column 3 equals
    /// "Habilitado". The connection is closed on both the success path and the exception path; an
    /// exception stops loading wherever it happened, with the message only logged.
    /// </summary>
    void ObtenerMediosDePago()
    {
        mdPagoLista.Clear();
        try
        {
            DBScript.AbrirDB();

            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string sqlQuery = "SELECT * FROM MediosDePago";
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            while (DBScript.dataReader.Read())
            {
                if (DBScript.dataReader.GetString(3) == "Habilitado")
                {
                    mdPagoLista.Add(DBScript.dataReader.GetString(1));
                }
            }

            // Each prompt is inserted at index 0 before the names are appended, so value 0 is the
            // prompt, and the handlers read any value above 0 as a chosen method.
            primerMdpagoDropdown.options.Insert(0, new Dropdown.OptionData("Elegir primer medio de pago"));
            segundoMdpagoDropdown.options.Insert(0, new Dropdown.OptionData("Elegir segundo medio de pago"));
            tercerMdpagoDropdown.options.Insert(0, new Dropdown.OptionData("Elegir tercer medio de pago"));

            primerMdpagoDropdown.AddOptions(mdPagoLista);
            segundoMdpagoDropdown.AddOptions(mdPagoLista);
            tercerMdpagoDropdown.AddOptions(mdPagoLista);

            // Starting layout: only the first dropdown is usable until a method is chosen in it.
            primerMdpagoDropdown.interactable = true;
            segundoMdpagoDropdown.interactable = false;
            tercerMdpagoDropdown.interactable = false;

            primerMontoIF.interactable = false;
            segundoMontoIF.interactable = false;
            tercerMontoIF.interactable = false;

            primerCuotaIF.interactable = false;
            segundaCuotaIF.interactable = false;
            tercerCuotaIF.interactable = false;

            aceptarBtn.interactable = false;

            DBScript.CerrarDB();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            DBScript.CerrarDB();
        }
    }

    /// <summary>
    /// Choosing a method unlocks the first row's fields and the second dropdown; going back to the
    /// prompt resets the whole form through ReiniciarFormulario(0).
    /// </summary>
    void PrimerDropdownValorCambiado(int index)
    {
        if (index > 0)
        {
            primerDropdownCompleto = true;
            primerMontoIF.interactable = true;
            primerCuotaIF.interactable = true;

            segundoMdpagoDropdown.interactable = true;
        }
        else
        {
            ReiniciarFormulario(0);
        }
    }

    /// <summary>
    /// Choosing a method unlocks row two's fields and the third dropdown. Going back to the prompt
    /// resets the form, clears rows two and three, and disables Aceptar.
    /// </summary>
    void SegundoDropdownValorCambiado(int index)
    {
        if (index > 0)
        {
            segundoDropdownCompleto = true;
            segundoMontoIF.interactable = true;
            segundaCuotaIF.interactable = true;

            tercerMdpagoDropdown.interactable = true;
        }
        else
        {
            ReiniciarFormulario(1);

            segundoDropdownCompleto = false;
            tercerDropdownCompleto = false;

            segundoMontoIF.text = null;
            segundaCuotaIF.text = null;
            tercerMontoIF.text = null;
            tercerCuotaIF.text = null;

            // The second dropdown stays usable only while the first one's caption shows a method
            // rather than its prompt text.
            segundoMdpagoDropdown.interactable = primerMdpagoDropdown.captionText.text != "Elegir primer medio de pago";

            aceptarBtn.interactable = false;
        }
    }

    /// <summary>
    /// Row three is optional: choosing a method unlocks its fields, and going back to the prompt
    /// clears and locks them without touching the earlier rows.
    /// </summary>
    void TercerDropdownValorCambiado(int index)
    {
        if (index > 0)
        {
            tercerDropdownCompleto = true;
            tercerMontoIF.interactable = true;
            tercerCuotaIF.interactable = true;
        }
        else
        {
            tercerDropdownCompleto = false;

            tercerMontoIF.text = null;
            tercerCuotaIF.text = null;

            tercerMontoIF.interactable = false;
            tercerCuotaIF.interactable = false;
        }
    }

    /// <summary>
    /// Non-empty amounts that are not yet a number, such as a lone sign or point, count as NaN, so
    /// the sum does not match the total. With no total set, totalCompleto keeps its previous value.
    /// </summary>
    void CalcularMontos()
    {
        // Convertir montos de MedioDePago a doubles
        double montoPrimerDropdown = 0;
        double montoSegundoDropdown = 0;
        double montoTercerDropdown = 0;
        
        double montoChequeadoPorUsuario = 0;

        // Empty fields add nothing. For example, 60 and 40 with the third field empty sum to 100.
        if (!string.IsNullOrEmpty(primerMontoIF.text))
        {
            // TryParse follows the current culture, so the expected decimal separator depends on
            // the system settings.
            if (!double.TryParse(primerMontoIF.text, out montoPrimerDropdown)) montoPrimerDropdown = double.NaN;
            montoChequeadoPorUsuario += montoPrimerDropdown;
        }

        if (!string.IsNullOrEmpty(segundoMontoIF.text))
        {
            if (!double.TryParse(segundoMontoIF.text, out montoSegundoDropdown)) montoSegundoDropdown = double.NaN;
            montoChequeadoPorUsuario += montoSegundoDropdown;
        }

        if (!string.IsNullOrEmpty(tercerMontoIF.text))
        {
            if (!double.TryParse(tercerMontoIF.text, out montoTercerDropdown)) montoTercerDropdown = double.NaN;
            montoChequeadoPorUsuario += montoTercerDropdown;
        }

        if (!string.IsNullOrEmpty(totalVenta))
        {
            // The sum is taken to cents first: 60.1 + 40.2 is 100.30000000000001 as a double, and
            // must match a total of 100.30.
            if (Math.Round(montoChequeadoPorUsuario, 2) == double.Parse(totalVenta))
            {
                // double.Parse also uses the current culture and throws on total text that is not
                // a number; in that case totalCompleto is not updated.
                totalCompleto = true;
            }
            else
            {
                totalCompleto = false;
            }
        }
    }

    /// <summary>
    /// Rows one and two must each have a chosen method, filled and editable amount and installment
    /// fields, and amounts that match the total.
    /// </summary>
    void ActualizarBotonAceptar()
    {
        // Vemos si los dropwdowns están "condicionalmente" habilitados (si tienen algo escrito/ si los inputfield están interactivos)
        bool cond_primerMonto = !string.IsNullOrEmpty(primerMontoIF.text) && primerMontoIF.interactable == true;
        bool cond_primerCuota = !string.IsNullOrEmpty(primerCuotaIF.text) && segundoMontoIF.interactable == true;

        bool cond_segundoMonto = !string.IsNullOrEmpty(segundoMontoIF.text) && segundoMontoIF.interactable == true;
        bool cond_segundoCuota = !string.IsNullOrEmpty(segundaCuotaIF.text) && segundaCuotaIF.interactable == true;

        bool cond_tercerMonto = !string.IsNullOrEmpty(tercerMontoIF.text) && tercerMontoIF.interactable == true;
        bool cond_tercerCuota = !string.IsNullOrEmpty(tercerCuotaIF.text) && tercerCuotaIF.interactable == true;

        // Elementos completos 100%
        bool PRIMER_MEDIO_COMPLETO = primerDropdownCompleto && cond_primerMonto && cond_primerCuota;
        bool SEGUNDO_MEDIO_COMPLETO = segundoDropdownCompleto && cond_segundoMonto && cond_segundoCuota;
        bool TERCER_MEDIO_COMPLETO = tercerDropdownCompleto && cond_tercerMonto && cond_tercerCuota;

        if (PRIMER_MEDIO_COMPLETO && SEGUNDO_MEDIO_COMPLETO && totalCompleto)
        {
            // && binds tighter than ||, so this reads as (row three incomplete and still on its
            // prompt) or (row three complete). A chosen third method with an empty amount fails
            // both parts and keeps Aceptar disabled.
            if (!TERCER_MEDIO_COMPLETO && tercerMdpagoDropdown.value == 0 || TERCER_MEDIO_COMPLETO)
            {
                // The listener is rebuilt each time the button is enabled, so a click passes the
                // flags from this check; clearing first stops earlier closures from also running.
                aceptarBtn.onClick.RemoveAllListeners();
                aceptarBtn.onClick.AddListener(() => ConfirmarMultiplesMedios(PRIMER_MEDIO_COMPLETO, SEGUNDO_MEDIO_COMPLETO, TERCER_MEDIO_COMPLETO));
                aceptarBtn.interactable = true;
            }
            else
            {
                aceptarBtn.interactable = false;
            }
        }
        else
        {
            aceptarBtn.interactable = false;
        }
    }

    /// <summary>
    /// Counts the complete rows, takes each chosen method's visible caption as its name, stores the
    /// summary, sets the sale's multiple-methods flag and hides the panel, leaving the fields
    /// filled.
    /// </summary>
    void ConfirmarMultiplesMedios(bool PRIMER_MEDIO_COMPLETO, bool SEGUNDO_MEDIO_COMPLETO, bool TERCER_MEDIO_COMPLETO)
    {
        cantidadMdpago = 0;

        string primerMedioDePago = null;
        string segundoMedioDePago = null;
        string tercerMedioDePago = null;

        if (PRIMER_MEDIO_COMPLETO)
        {
            primerMedioDePago = primerMdpagoDropdown.captionText.text;
            cantidadMdpago++;
        }

        if (SEGUNDO_MEDIO_COMPLETO)
        {
            segundoMedioDePago = segundoMdpagoDropdown.captionText.text;
            cantidadMdpago++;
        }

        if (TERCER_MEDIO_COMPLETO)
        {
            tercerMedioDePago = tercerMdpagoDropdown.captionText.text;
            cantidadMdpago++;
        }

        mediosDePagoMultiplesString = FormatearStringMultiplesMdpago(primerMedioDePago, segundoMedioDePago, tercerMedioDePago);

        CierreDeVentaScript.multiplesMediosDePago = true;
        panelMultiplesPagos.SetActive(false);
    }

    /// <summary>
    /// Builds one "name (installments cuotas | $amount)" entry per method, comma-separated, with
    /// the numbers taken straight from the input fields; a null or empty third method gives the
    /// two-entry form. For example, Efectivo 1/60 and Tarjeta 3/40 give "Efectivo (1 cuotas | $60),
    /// Tarjeta (3 cuotas | $40)".
    /// </summary>
    string FormatearStringMultiplesMdpago(string primerMedio, string segundoMedio, string tercerMedio)
    {
        string auxStringMultiplesMediosDePago= null;

        if (string.IsNullOrEmpty(tercerMedio))
        {
            auxStringMultiplesMediosDePago = primerMedio + " (" + primerCuotaIF.text + " cuotas | $" + primerMontoIF.text + "), " + 
                                             segundoMedio + " (" + segundaCuotaIF.text + " cuotas | $" + segundoMontoIF.text + ")";
        }
        else
        {
            auxStringMultiplesMediosDePago = primerMedio + " (" + primerCuotaIF.text + " cuotas | $" + primerMontoIF.text + "), " +
                                               segundoMedio + " (" + segundaCuotaIF.text + " cuotas | $" + segundoMontoIF.text + "), " +
                                               tercerMedio + " (" + tercerCuotaIF.text + " cuotas | $" + tercerMontoIF.text + ")";
        }
        Debug.Log(auxStringMultiplesMediosDePago);
        return auxStringMultiplesMediosDePago;
    }
}
