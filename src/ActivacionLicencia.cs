/*
 * Runs the license-activation form. The form is a row of input fields, each holding a
 * four-character group. A paste shortcut and a paste button split the clipboard on dashes into
 * those fields. The activate button joins the groups with dashes, wraps them in a LicenseData JSON
 * body and POSTs it. Start wires every field and button once; MostrarFormularioActivacion hides
 * objetosAOcultar and shows the form, and CerrarPanelActivacionLicencia reverses that and clears
 * the fields. On success the returned purchase and expiration dates go to PlayerPrefs under the
 * keys EstadosLicencia reads, and the "Inicio" scene is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ActivacionLicencia : MonoBehaviour
{
    public CambiarEscena CambiarEscenaScript;
    public GameObject formularioActivacionContainer;
    public GameObject avisoLicenciaPanel;
    public InputField serialIF;
    public Button activarLicenciaBtn;
    public GameObject[] objetosAOcultar;
    public Button pegarLicenciaBtn;
    public Button cerrarPanelBtn;
    public Text debuggerTxt;
    public InputField[] licenciasIFs;
    private string API_URL = "https://licencias.example/api/activateLicense";

    /// <summary>
    /// While the form is visible, Ctrl+V with either Control key refills the fields from the
    /// clipboard. GetKey is true on every frame the keys are held, so the paste repeats each frame
    /// until they are released.
    /// </summary>
    private void Update()
    {
        if (formularioActivacionContainer.gameObject.activeSelf == true)
        {
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKey(KeyCode.V)) PasteLicenseKey();
            }
        }
    }

    public void MostrarFormularioActivacion(GameObject AvisoLicenciaGO)
    {
        foreach (var objetoAOcultar in objetosAOcultar)
        {
            objetoAOcultar.SetActive(false);
        }

        // Clearing the listeners before adding one keeps repeated openings of the form from
        // stacking several ActivateLicense handlers on the button.
        activarLicenciaBtn.onClick.RemoveAllListeners(); activarLicenciaBtn.onClick.AddListener(() => ActivateLicense());

        formularioActivacionContainer.SetActive(true);
        AvisoLicenciaGO.SetActive(false);
    }

    private void Start()
    {
        for (int i = 0; i < licenciasIFs.Length; i++)
        {
            // index copies i so that each lambda captures its own field position rather than the
            // shared loop variable.
            int index = i;
            if (i == 0)
            {
                licenciasIFs[0].onValueChanged.AddListener((string newValue) => { OnLicenseInputValueChanged(index, newValue); });
            }
            else
            {
                licenciasIFs[i].onValueChanged.AddListener((string newValue) => { OnLicenseInputValueChanged(index, newValue); });
            }
        }

        // Each button is cleared before wiring, so Start and MostrarFormularioActivacion can both
        // set the activate handler without it running twice.
        pegarLicenciaBtn.onClick.RemoveAllListeners(); pegarLicenciaBtn.onClick.AddListener(() => PegarDesdePortapapeles());
        activarLicenciaBtn.onClick.RemoveAllListeners(); activarLicenciaBtn.onClick.AddListener(() => ActivateLicense());
        cerrarPanelBtn.onClick.RemoveAllListeners(); cerrarPanelBtn.onClick.AddListener(() => CerrarPanelActivacionLicencia());
    }
    
    private void CerrarPanelActivacionLicencia()
    {
        foreach (var objetoAOcultar in objetosAOcultar)
        {
            objetoAOcultar.SetActive(true);
        }
        formularioActivacionContainer.SetActive(false);
        avisoLicenciaPanel.SetActive(true);
        debuggerTxt.gameObject.SetActive(false);
        ReiniciarInputsLicencia();
    }

    private void ReiniciarInputsLicencia()
    {
        // Each assignment raises onValueChanged for fields whose text changes. Those fields pass
        // through OnLicenseInputValueChanged, so the activate button is re-checked and ends up
        // disabled.
        foreach (var inputField in licenciasIFs)
        {
            inputField.text = null;
        }
    }

    private void PegarDesdePortapapeles()
    {
        PasteLicenseKey();
    }

    /// <summary>
    /// Keeps only letters and digits, cut to four, and writes that back. For example, typing
    /// "ab-12x" leaves "ab12". Writing the value back raises onValueChanged again, and that second
    /// pass finds it already clean. Once a field holds four characters and is not the last field,
    /// focus jumps to the next one.
    /// </summary>
    private void OnLicenseInputValueChanged(int index, string newValue)
    {
        try
        {
            string cleanedValue = new string(newValue.Where(char.IsLetterOrDigit).Take(4).ToArray());
            licenciasIFs[index].text = cleanedValue;

            if (cleanedValue.Length == 4 && index < licenciasIFs.Length - 1)
            {
                licenciasIFs[index + 1].Select();
                licenciasIFs[index + 1].ActivateInputField();
            }
            ChequearActivacionBotonLicencia();
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    /// <summary>
    /// The activate button is interactable only while every field holds exactly four characters.
    /// With three fields, "AB12", "CD34", "EF5" keeps it disabled until the last group is complete.
    /// </summary>
    private void ChequearActivacionBotonLicencia()
    {
        bool licenseInputsCompleted = licenciasIFs.All(IF => IF.text.Length == 4);
        activarLicenciaBtn.interactable = licenseInputsCompleted;
    }

    /// <summary>
    /// Joins the fields with dashes, so "AB12" and "CD34" become "AB12-CD34". The purchase and
    /// expiration dates go out as null and are read back from the response in PostLicenseData.
    /// </summary>
    public void ActivateLicense()
    {
        try
        {
            string licenseKey = string.Join("-", licenciasIFs.Select(inputField => inputField.text));
            Debug.Log("License Key ingresada (" + licenseKey.Length + " caracteres)");

            string currentDate = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
            string programType = "tienda personalizada";
            string storeName = PlayerPrefs.GetString("nombreTienda");
            string purchaseDate = null;
            string expirationDate = null;

            string jsonData = JsonUtility.ToJson(new LicenseData(licenseKey, currentDate, programType, storeName, purchaseDate, expirationDate));

            // The request runs as a coroutine, so this method returns at once and the surrounding
            // try does not cover the network exchange.
            StartCoroutine(PostLicenseData(jsonData));
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    public void PasteLicenseKey()
    {
        try
        {
            // Each dash-separated piece is padded with spaces and cut to four characters, and
            // fields beyond the last piece are emptied. For example, "AB-CDEFG" gives "AB  " and
            // "CDEF". Each assignment raises onValueChanged, which strips the padding again, so
            // the first field ends as "AB" and the button stays disabled. Pieces beyond the field
            // count are ignored.
            string[] licenseKeyParts = GUIUtility.systemCopyBuffer.Split('-');

            for (int i = 0; i < licenciasIFs.Length; i++)
            {
                if (i < licenseKeyParts.Length)
                {
                    string part = licenseKeyParts[i].PadRight(4, ' ').Substring(0, 4);
                    licenciasIFs[i].text = part;
                }
                else
                {
                    licenciasIFs[i].text = "";
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    private IEnumerator PostLicenseData(string jsonData)
    {
        // Sends the JSON as a raw UTF-8 body with a JSON content type, and buffers the reply so
        // its text can be parsed below.
        var request = new UnityWebRequest(API_URL, "POST");
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonData);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.SendWebRequest();
        // The status text is shown after every response, whatever the outcome.
        debuggerTxt.gameObject.SetActive(true);

        if (request.result == UnityWebRequest.Result.Success)
        {
            // Only purchaseDate and expirationDate are taken from the parsed response. They are
            // stored under the keys EstadosLicencia.Start reads, so the reloaded "Inicio" scene
            // classifies the license with them.
            LicenseData response = JsonUtility.FromJson<LicenseData>(request.downloadHandler.text);

            string purchaseDate = response.purchaseDate;
            string expirationDate = response.expirationDate;

            PlayerPrefs.SetString("fechaInicioLicencia", purchaseDate);
            PlayerPrefs.SetString("fechaVencimientoLicencia", expirationDate);
            PlayerPrefs.Save();
            CambiarEscenaScript.CambiarEscenaA("Inicio");

        }
        else if (request.responseCode == 404)
        {
            // On a 404 the body is checked for two known messages; any other body leaves
            // debuggerTxt with its previous text.
            string serverMessage = request.downloadHandler.text;

            if (serverMessage.Contains("Licencia en uso"))
            {
                debuggerTxt.text = "Licencia en uso.";
            }
            else if (serverMessage.Contains("Licencia no válida"))
            {
                debuggerTxt.text = "Licencia no válida.";
            }
        }
        else
        {
            debuggerTxt.text = "Error inesperado: " + request.error;
            Debug.Log("Error al activar la licencia: " + request.error);
        }
    }

}
