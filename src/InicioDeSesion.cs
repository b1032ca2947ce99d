/*
 * Drives the login popup. MostrarPanelInicioDeSesion opens the popup when the store's safe mode is
 * on, or else goes straight to the requested scene or to the options panel. While the popup is
 * open, Update cycles keyboard focus with Tab and enables the login button only for a well-formed
 * email and a non-empty password. IniciarSesion checks the email and hashed password against
 * Empleados and, on a match, stores the employee's full name through SesionActiva. Closing the
 * popup clears the form and brings back the front panel.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InicioDeSesion : MonoBehaviour
{
    public ConexionDB DBScript;
    public HasheoDeContrasena HasheoContrasenaScript;
    public VisibilidadContrasena VisibilidadContrasenaScript;
    public CambioDeSprites CambioDeSpritesScript;
    public SesionActiva SesionActivaScript;
    public PosicionamientoAvisoLicencia PosicionamientoAvisoLicenciaScript;
    public ContrasenaOlvidada ContrasenaOlvidadaScript;
    public OpcionesTienda OpcionesTiendaScript;
    public CambiarEscena CambiarEscenaScript;

    // Paneles de la UI principal.
    public GameObject panelFrontal;

    // Componentes inicio sesión.
    public GameObject panelIniciarSesion;
    public InputField emailIF;
    public InputField contrasenaIF;
    public Button iniciarSesionBtn;
    public Button cerrarPanelBtn;
    public Button contrasenaOlvidadaBtn;
    public Text errorMsg;

    public List<Selectable> selectables;
    /// <summary>
    /// Incremented before selecting, so the first Tab press from a fresh start selects entry 1.
    /// With three entries the sequence is 1, 2, 0, 1.
    /// </summary>
    private int currentSelectionIndex = 0;


    // Variables locales.
    Regex regex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$"); // expresión regular.
    private bool emailValido = false;
    /// <summary>
    /// Colour for an empty field's normal state, while the next colour is used for filled or
    /// highlighted states; both have alpha 1.
    /// </summary>
    Color inputVacio = new Color(111f / 255f, 109f / 255f, 115f / 255f, 255f / 255f);
    Color inputNoVacio = new Color(10f / 255f, 14f / 255f, 17f / 255f, 255f / 255f);

    /// <summary>
    /// Runs every frame. The email check and the button state update even while the popup is
    /// hidden, but Tab cycling only applies while the popup is active.
    /// </summary>
    private void Update()
    {
        // Si se presiona tab, se deberá pasar entre los objetos.
        if (panelIniciarSesion.activeSelf == true)
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                currentSelectionIndex++;

                if (currentSelectionIndex >= selectables.Count)
                {
                    currentSelectionIndex = 0;
                }

                selectables[currentSelectionIndex].Select();
            }
        }

        // Validando formato email.


        if (regex.IsMatch(this.emailIF.text))
        {
            emailValido = true;
        }
        else
        {
            emailValido = false;
        }

        // Interactuabilidad botón iniciar sesión en base a validez de email.
        this.iniciarSesionBtn.interactable = emailValido && contrasenaIF.text.Length > 0;
    }

    /// <summary>
    /// These listeners are added without clearing, so each button gets exactly one only if Start
    /// runs once for this component.
    /// </summary>
    private void Start()
    {
        // Listener cerrar panel login.
        cerrarPanelBtn.onClick.AddListener(CerrarPanel);

        // Listener mostrar panel contraseña olvidada.
        contrasenaOlvidadaBtn.onClick.AddListener(() => ContrasenaOlvidadaScript.MostrarPanelContrasenaOlvidada(panelIniciarSesion));

    }


    public bool IniciarSesion()
    {
        try
        {
            DBScript.AbrirDB();
            DBScript.dbCommand = DBScript.dbConnection.CreateCommand();
            string email = this.emailIF.text.ToLower();
            string sqlQuery = "SELECT COUNT(*) FROM Empleados WHERE LOWER(email) = @email AND contrasena = @contrasena";
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@email", email));
            DBScript.dbCommand.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@contrasena", HasheoContrasenaScript.HashearContrasena(contrasenaIF.text)));
            DBScript.dbCommand.CommandText = sqlQuery;
            // ExecuteScalar returns the count as an object, so it is converted to int before the
            // comparison.
            int recordExist = System.Convert.ToInt32(DBScript.dbCommand.ExecuteScalar());

            if (recordExist > 0)
            {
                // Se obtienen datos de la sesión iniciada y se los guarda (para uso en otros scripts).
                sqlQuery = "SELECT nombre, apellido FROM Empleados WHERE LOWER(email) = @email AND contrasena = @contrasena";
                DBScript.dbCommand.CommandText = sqlQuery;
                DBScript.dataReader = DBScript.dbCommand.ExecuteReader();

                if (DBScript.dataReader.Read())
                {
                    string nombreEmpleado = DBScript.dataReader.GetString(0);
                    string apellidoEmpleado = DBScript.dataReader.GetString(1);
                    string nombreCompletoEmpleado = nombreEmpleado + " " + apellidoEmpleado;
                    // Only the first row read is used, so if several employees share an email and
                    // password, the first returned name is the one saved.
                    SesionActivaScript.GuardarDatosSesion(nombreCompletoEmpleado);
                }
            }

            DBScript.CerrarDB();
            return recordExist > 0;
        }
        catch (System.Exception e)
        {
            DBScript.CerrarDB();
            errorMsg.gameObject.SetActive(true);
            errorMsg.text = "Ocurrió un error inesperado, intentar nuevamente.";
            Debug.Log(e);
            return false;
        }
    }

    /// <summary>
    /// Meant for an input field's change event, passing the field itself; a field other than these
    /// two is ignored.
    /// </summary>
    public void AlCambiarseValorInput(InputField inputField)
    {
        if (inputField == emailIF) { this.CambiarColorInput(this.emailIF); }
        else if (inputField == contrasenaIF) { this.CambiarColorInput(this.contrasenaIF); }
    }

    /// <summary>
    /// Empty text uses the grey normal colour and any text uses the dark one, while the highlight
    /// is always dark. ColorBlock is a struct, so the edited copy must be assigned back to take
    /// effect.
    /// </summary>
    private void CambiarColorInput(InputField inputField)
    {
        ColorBlock colors = inputField.colors;
        colors.normalColor = string.IsNullOrEmpty(inputField.text) ? inputVacio : inputNoVacio;
        colors.highlightedColor = inputNoVacio;

        inputField.colors = colors;
    }

    /// <summary>
    /// When safe mode is off, nombreBoton is used as a scene name, except 'OpcionesBtn', which
    /// opens the options panel instead. When safe mode is on, the popup opens whichever button was
    /// pressed.
    /// </summary>
    public void MostrarPanelInicioDeSesion(string nombreBoton)
    {
        // Comprobar opción modo seguro.
        if (OpcionesTiendaScript.MODO_SEGURO_ACTIVADO == true)
        {
            PosicionamientoAvisoLicenciaScript.PosicionarAviso();

            // UI Principal.
            this.panelFrontal.SetActive(false);

            // Modal (Pop-Up) de inicio de sesión.
            this.panelIniciarSesion.SetActive(true);
        }
        else // Si no, dirigirse directamente a las escenas seleccionadas.
        {

            if (nombreBoton != "OpcionesBtn")
            {
                this.CambiarEscenaScript.CambiarEscenaA(nombreBoton);
            }

            else
            {
                this.OpcionesTiendaScript.MostrarPanelOpcionesTienda();
            }

        }
    }

    public void CerrarPanel()
    {
        // Mostrar Panel de opciones de autorización.
        this.panelIniciarSesion.SetActive(false);
        this.panelFrontal.SetActive(true);

        // Limpiar campos.
        ReiniciarValoresFormulario();
    }

    /// <summary>
    /// Also resets the content type to Password, so a password left visible is masked again on the
    /// next opening.
    /// </summary>
    private void ReiniciarValoresFormulario() // Útil para reiniciar valores cuando se cierra el panel de inicio de sesión.
    {
        this.emailIF.text = "";
        this.contrasenaIF.text = "";
        this.contrasenaIF.contentType = InputField.ContentType.Password;
        this.errorMsg.text = "";
    }

    /// <summary>
    /// Flips the sprite flag and the field's visibility in one call, which keeps the icon and the
    /// field in step when every toggle goes through here.
    /// </summary>
    public void ToggleMostrarContrasena()
    {
        this.CambioDeSpritesScript.mostrarContrasena = !this.CambioDeSpritesScript.mostrarContrasena;
        this.CambioDeSpritesScript.SwitchearContrasena();
        this.VisibilidadContrasenaScript.OcultarMostrarContrasena(contrasenaIF);
    }
}
