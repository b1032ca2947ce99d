/*
 * Runs the forgot-password flow. Opening its panel swaps it in for the login panel and wires the
 * send and close buttons. Sending looks up the employee's full name by the typed email in
 * Empleados, and only a found name starts a coroutine that posts a form to a remote script.
 * CredencialesMail reads key=value lines from a config file under the project data folder and
 * supplies the four mail settings placed in that form. Every outcome, whether a failed lookup or
 * the server reply, is shown in the shared errorTxt label, coloured red or green.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CredencialesMail
{
    private Dictionary<string, string> configValues;

    public CredencialesMail(string configFile)
    {
        configValues = new Dictionary<string, string>();
        LoadConfig(configFile);
    }

    /// <summary>
    /// Unknown keys throw ArgumentException, so every key a caller asks for must be present in the
    /// file.
    /// </summary>
    public string GetConfigValue(string key)
    {
        if (configValues.ContainsKey(key))
        {
            return configValues[key];
        }
        else
        {
            throw new System.ArgumentException("La clave especificada no existe en la configuración.");
        }
    }

    /// <summary>
    /// Splits each line on every '=', so only lines with exactly one '=' are kept. For example,
    /// 'EMAIL_HOST = x' gives key 'EMAIL_HOST' and value 'x', while a line holding two '=' splits
    /// in three and is dropped. A repeated key keeps its last value, and a missing file throws
    /// FileNotFoundException.
    /// </summary>
    private void LoadConfig(string configFile)
    {
        // Verificar si el archivo de configuración existe
        if (File.Exists(configFile))
        {
            // Leer todas las líneas del archivo
            string[] lines = File.ReadAllLines(configFile);

            // Procesar cada línea del archivo
            foreach (string line in lines)
            {
                // Dividir la línea en clave y valor
                string[] keyValue = line.Split('=');

                // Verificar si la línea tiene una clave y un valor válidos
                if (keyValue.Length == 2)
                {
                    // Eliminar espacios en blanco alrededor de la clave y el valor
                    string key = keyValue[0].Trim();
                    string value = keyValue[1].Trim();

                    // Agregar la clave y el valor al diccionario de configuración
                    configValues[key] = value;
                }
            }
        }
        else
        {
            throw new FileNotFoundException("El archivo de configuración no existe.");
        }
    }
}


public class ContrasenaOlvidada : MonoBehaviour
{
    public ConexionDB DBScript;

    public GameObject panelContrasenaOlvidada;

    public InputField emailEmpleadoIF;
    public Button enviarMailBtn;
    public Text errorTxt;

    /// <summary>
    /// Listeners are cleared before being added because this runs every time the panel opens;
    /// without RemoveAllListeners, a second opening would send two mails per click. The timestamp
    /// is taken inside the lambda at click time, not when the panel opens, formatted as
    /// day/month/year with a 12-hour clock and an AM/PM marker.
    /// </summary>
    public void MostrarPanelContrasenaOlvidada(GameObject panelIniciarSesion)
    {
        // Asociando evento_click listener.
        enviarMailBtn.onClick.RemoveAllListeners();
        enviarMailBtn.onClick.AddListener(() => EnviarCorreoRestaurarContrasena(emailEmpleadoIF.text, System.DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt")));

        // Cerrar panel mail olvidado.
        Button btnCerrar = panelContrasenaOlvidada.transform.GetChild(1).GetComponent<Button>();
        // The close button is found as the panel's second child, so reordering those children
        // changes which object gets wired.
        btnCerrar.onClick.RemoveAllListeners();
        btnCerrar.onClick.AddListener(() => CerrarPanelContrasenaOlvidada(panelIniciarSesion));

        // Ocultar objetos escena.
        panelIniciarSesion.SetActive(false);

        // Mostrar panel contraseña olvidada.
        panelContrasenaOlvidada.SetActive(true);
    }

    private void CerrarPanelContrasenaOlvidada(GameObject panelIniciarSesion)
    {
        // Ocultar panel contraseña olvidada.
        panelContrasenaOlvidada.SetActive(false);

        // Volver a mostrar panel iniciar sesión.
        panelIniciarSesion.SetActive(true);

        // Ocultar mensaje error.
        errorTxt.gameObject.SetActive(false);
    }

    /// <summary>
    /// Both the lookup and the coroutine read the input field's current text. A null name, from no
    /// matching row or from a caught database error, shows the not-found message in red and sends
    /// nothing.
    /// </summary>
    private void EnviarCorreoRestaurarContrasena(string emailEmpleado, string fechaActual)
    {
        string nombreEmpleado = ObtenerNombreCompletoEmpleado();

        if (!string.IsNullOrEmpty(nombreEmpleado))
        {
            errorTxt.gameObject.SetActive(false);
            StartCoroutine(EnviarMail(emailEmpleadoIF.text, nombreEmpleado, fechaActual));
        }
        else
        {
            errorTxt.text = "No hay ningún empleado con ese email.";
            errorTxt.color = Color.red;
            errorTxt.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns 'nombre apellido' for the first Empleados row whose email equals the field text
    /// exactly, with no lowercasing here; for example 'Ana' and 'Ruiz' give 'Ana Ruiz'. It returns
    /// null when no row matches or when any step throws. CerrarDB runs on each of the three exit
    /// paths.
    /// </summary>
    private string ObtenerNombreCompletoEmpleado()
    {
        try
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();

            // Query para obtener información del empleado.
            string sqlQuery = "SELECT nombre, apellido FROM Empleados WHERE email = @email";
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@email", emailEmpleadoIF.text));
            DBScript.dbCommand.CommandText = sqlQuery;
            DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

            // Si hay datos, devolver nombre y apellido.
            if (DBScript.dataReader.Read())
            {
                string nombreEmpleado = DBScript.dataReader.GetString(0);
                string apellidoEmpleado = DBScript.dataReader.GetString(1);
                string nombreCompletoEmpleado = nombreEmpleado + " " + apellidoEmpleado;

                DBScript.CerrarDB();
                return nombreCompletoEmpleado;
            }

            DBScript.CerrarDB();
            return null;
        }
        catch (System.Exception e)
        {
            DBScript.CerrarDB();
            Debug.Log(e.Message);
            return null;
        }
    }

    /// <summary>
    /// Builds a form with the store name saved in PlayerPrefs, the employee data, an HTML body
    /// embedding the name and timestamp, and the four config values, then waits for the post. A
    /// missing config file or key throws inside the coroutine before any request, which leaves
    /// errorTxt hidden.
    /// </summary>
    private IEnumerator EnviarMail(string emailEmpleado, string nombreEmpleado, string fechaActual)
    {
        string path = Path.Combine(Application.dataPath, "Scripts/Permisos/credencialesMail.cfg");
        CredencialesMail credencialesMail = new CredencialesMail(path);

        // Obtener credenciales.
        WWWForm form = new WWWForm();
        form.AddField("nombreTienda", PlayerPrefs.GetString("nombreTienda"));
        form.AddField("emailEmpleado", emailEmpleado);
        form.AddField("nombreEmpleado", nombreEmpleado);
        form.AddField("fechaActual", fechaActual);
        form.AddField("mensaje", "<html><body><p>Hola " + nombreEmpleado + "</p><p>Este es un email generado automáticamente porque <b>se solicitó el restablecimiento de tu contraseña el día " + fechaActual + "</b>.</p><p>Haz clic en el siguiente enlace para continuar: <b><a href=\"http://www.tienda-soporte.example\">Reestablecer contraseña</a></b></p><p>Por favor, no contestar este mensaje.</p><p>Ante cualquier inconveniente, contactarse con soporte@tienda-soporte.example</p></body></html>");
        form.AddField("nombreContacto", PlayerPrefs.GetString("nombreTienda"));
        form.AddField("dbUsuario", credencialesMail.GetConfigValue("EMAIL_USUARIO"));
        form.AddField("dbContrasena", credencialesMail.GetConfigValue("EMAIL_CONTRASENA"));
        form.AddField("dbHost", credencialesMail.GetConfigValue("EMAIL_HOST"));
        form.AddField("dbPort", credencialesMail.GetConfigValue("EMAIL_PUERTO"));


        using (UnityWebRequest www = UnityWebRequest.Post("https://www.tienda-soporte.example/tienda-personalizada/enviarMail.php", form))
        {
            yield return www.SendWebRequest();
            Debug.Log(www.downloadHandler.text);

            if (www.downloadHandler.text != www.error && www.downloadHandler.text == "Correo enviado correctamente.")
            {
                errorTxt.text = "¡Email enviado!\n";
                errorTxt.color = Color.green;
                errorTxt.gameObject.SetActive(true);
            }
            else
            {
                errorTxt.text = "Ocurrió un error.\n" + www.error;
                errorTxt.color = Color.red;
                errorTxt.gameObject.SetActive(true);
            }
        }
    }
}
