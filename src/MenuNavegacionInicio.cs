using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every menu button asks for a login first; the button's own name is the scene to load on success.
/// </summary>
public class MenuNavegacionInicio : MonoBehaviour
{
    public CambiarEscena CambiarEscenaScript;
    public InicioDeSesion InicioDeSesionScript;
    public OpcionesTienda OpcionesTiendaScript;

    // Botones del menú                            
    public Button empleadosBtn;
    public Button registrosBtn;
    public Button mdPagoBtn;
    public Button mayoristasBtn;
    public Button opcionesBtn;

    private void Start()
    {
        // Iterar y asignar evento a cada botón
        List<Button> botonesMenuInicio = new List<Button>();
        botonesMenuInicio.Add(empleadosBtn);
        botonesMenuInicio.Add(registrosBtn);
        botonesMenuInicio.Add(mdPagoBtn);
        botonesMenuInicio.Add(mayoristasBtn);
        botonesMenuInicio.Add(opcionesBtn);

        foreach (var boton in botonesMenuInicio)
        {
            // Nombre del botón que detecta que scene se debe cargar
            string nombreBoton = boton.name;

            // Se sacan todos los escuchadores
            boton.onClick.RemoveAllListeners();
            // Se le asigna uno nuevo
            // Ahora al hacer click en un botón del menú, aparecerá el panel de inicio de sesión de cada scene
            boton.onClick.AddListener(() =>
            {
                // Mostrar el panel de Inicio de Sesión mediante el método ya existente 'MostrarPanelInicioDeSesion', teniendo como parámetro el nombre del botón
                InicioDeSesionScript.MostrarPanelInicioDeSesion(nombreBoton);

                // Mediante el nombre del botón, se desprende el siguiente evento:
                // Al intentar iniciar sesión, se hace uno de 2 cosas:
                // 1_ Si la bool 'iniciarSesionCorrecto' del script InicioDeSesion es 'true':
                //    Se cambia la scene mediente el método CambiarEscenaA, pasando por parámetro el nombre del botón
                // 2_ Si la bool es falso, dará aviso de credenciales incorrectos mediante errorMsg

                InicioDeSesionScript.iniciarSesionBtn.onClick.RemoveAllListeners();
                InicioDeSesionScript.iniciarSesionBtn.onClick.AddListener(() =>
                {
                    bool credencialesCorrectos = InicioDeSesionScript.IniciarSesion();

                    if (credencialesCorrectos == true && boton != opcionesBtn)
                    {
                        CambiarEscenaScript.CambiarEscenaA(nombreBoton);
                    }
                    else if (credencialesCorrectos == true && boton == opcionesBtn && OpcionesTiendaScript.MODO_SEGURO_ACTIVADO == true)
                    {
                        InicioDeSesionScript.CerrarPanel();
                        OpcionesTiendaScript.MostrarPanelOpcionesTienda();
                    }
                    else
                    {
                        InicioDeSesionScript.errorMsg.gameObject.SetActive(true);
                        InicioDeSesionScript.errorMsg.text = "No se encontró una cuenta con esos datos.";
                    }

                });

            });
        }
    }
}
