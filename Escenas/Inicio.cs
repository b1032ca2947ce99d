// The home scene: greeting, licence notice and activation, the menu behind the login, store
// options, registers, quit guard, notifications, links and the licence test presets.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Escenas.Construir;

namespace Escenas
{
    /// <summary>
    /// Builds the home scene in code: a single "Controladores" object carries every controller, and
    /// the rest of the method creates the UI objects and hands each controller the references it
    /// needs. All wiring is plain field assignment. Controllers that talk to each other get each
    /// other's instances here: EstadosLicencia and TemporizadorLicencia, the menu and the login,
    /// the login and the options. Several controllers share one ConexionDB, CambiarEscena,
    /// CambioDeSprites or panel. The main screen and the Tester panel are built without a flag,
    /// while the notice, forms and dialogs are passed false, the same way the wizard's hidden
    /// panels are made.
    /// </summary>
    public static class Inicio
    {
        public static void Construir()
        {
            // Each component type is added to this one object exactly once, so every later
            // assignment shares the instance returned here.
            var c = Objeto("Controladores");
            var db = c.AddComponent<ConexionDB>();
            var escena = c.AddComponent<CambiarEscena>();
            var sesion = c.AddComponent<SesionActiva>();
            // This is the same SesionActiva that the login receives further down.
            escena.SesionActivaScript = sesion;
            var hasheo = c.AddComponent<HasheoDeContrasena>();
            var visibilidad = c.AddComponent<VisibilidadContrasena>();
            var registros = c.AddComponent<CreacionDeRegistros>();
            registros.DBScript = db;
            var datos = c.AddComponent<DatosIniciales>();
            var estados = c.AddComponent<EstadosLicencia>();
            var temporizador = c.AddComponent<TemporizadorLicencia>();
            var sprites = c.AddComponent<CambioDeSprites>();
            var activacion = c.AddComponent<ActivacionLicencia>();
            var posicion = c.AddComponent<PosicionamientoAvisoLicencia>();
            var menu = c.AddComponent<MenuNavegacionInicio>();
            var login = c.AddComponent<InicioDeSesion>();
            var olvidada = c.AddComponent<ContrasenaOlvidada>();
            var opciones = c.AddComponent<OpcionesTienda>();
            var info = c.AddComponent<InformacionOpciones>();
            var dolar = c.AddComponent<Dolarizacion>();
            var comision = c.AddComponent<ComisionEquitativa>();
            var caja = c.AddComponent<NuevaCaja>();
            var cerrar = c.AddComponent<CerrarAplicacion>();
            // ModoVentanaManager is added but not kept in a variable, so nothing in this method
            // hands it references.
            c.AddComponent<ModoVentanaManager>();
            var lectura = c.AddComponent<LecturaNotificaciones>();
            var campana = c.AddComponent<CampanaNotificacion>();
            var instancia = c.AddComponent<InstanciaNotificacion>();
            var web = c.AddComponent<MostrarWeb>();
            var contacto = c.AddComponent<AnimacionContacto>();
            var tester = c.AddComponent<Tester>();
            // Chained assignment runs right to left, so all seven controllers get the very same
            // ConexionDB. CreacionDeRegistros got it separately above, and the licence, menu and
            // notification controllers get none here.
            datos.DBScript = dolar.DBScript = comision.DBScript = caja.DBScript = cerrar.DBScript = olvidada.DBScript = login.DBScript = db;

            // Main screen: greeting, menu, register name, quit, links and the notifications bell.
            var frontal = Objeto("PanelFrontal");
            datos.nombreTiendaTxt = Texto("Saludo", frontal, "¡Hola!");
            // Buttons are fetched later by object name, so each name in the array below must be
            // unique; a repeated key would overwrite the earlier entry.
            var botones = new Dictionary<string, Button>();
            // Backgrounds and icons are collected in button order: index 0 is NuevaCaja, 1
            // Fichaje, 2 Mercaderia, and so on up to 8 for Opciones.
            var fondos = new List<Image>();
            var iconos = new List<Image>();
            foreach (var (nombre, etiqueta) in new[] { ("NuevaCaja", "Nueva caja"), ("Fichaje", "Fichaje"), ("Mercaderia", "Mercadería"), ("Cajas", "Cajas"),
                ("Empleados", "Empleados"), ("Registros", "Registros"), ("MediosDePago", "Medios de pago"), ("Mayoristas", "Mayoristas"), ("OpcionesBtn", "Opciones") })
            {
                var b = Boton(nombre, frontal);
                b.interactable = false; // greyed until the licence state enables it
                fondos.Add(Imagen("Fondo", b.gameObject));
                Texto("Etiqueta", b.gameObject, etiqueta);
                iconos.Add(Imagen("Icono", b.gameObject));
                // Each menu button gets its own Animator, handed straight to its own
                // AnimacionesBotones.
                b.gameObject.AddComponent<AnimacionesBotones>().animatorBoton = b.gameObject.AddComponent<Animator>();
                botones[nombre] = b;
            }
            foreach (var nombre in new[] { "Fichaje", "Mercaderia", "Cajas" })
                botones[nombre].onClick.AddPersistentListener(() => escena.CambiarEscenaA(nombre));
            sprites.EstadosLicenciaScript = estados;
            // CambioDeSprites receives the full icon and background arrays in the same nine-button
            // order.
            sprites.iconosMenu = iconos.ToArray();
            sprites.fondosIconoMenu = fondos.ToArray();
            // The same Button instances are shared by CambioDeSprites and NuevaCaja, so both act
            // on the one Fichaje button and the one NuevaCaja button.
            sprites.fichajeBtn = caja.fichajeBtn = botones["Fichaje"];
            sprites.nuevaCajaBtn = caja.abrirNuevaCajaBtn = botones["NuevaCaja"];
            // These indices rely on the tuple order above, where NuevaCaja is first and Fichaje
            // second. Moving either one in the array would hand the wrong background to these
            // fields.
            sprites.fondoNuevaCaja = fondos[0];
            sprites.fondoFichaje = fondos[1];
            caja.CambiarEscenaScript = escena;
            caja.CambioDeSpritesScript = sprites;
            caja.CreacionDeRegistrosScript = registros;
            // The register name is passed empty text and false; NuevaCaja keeps the reference.
            caja.nombreCajaActualTxt = Texto("NombreCajaActual", frontal, "", false);
            menu.CambiarEscenaScript = escena;
            menu.InicioDeSesionScript = login;
            menu.OpcionesTiendaScript = opciones;
            // The menu gets the five buttons behind the login by dictionary key. Fichaje,
            // Mercaderia and Cajas already have their listeners, and NuevaCaja and Fichaje also go
            // to NuevaCaja.
            menu.empleadosBtn = botones["Empleados"];
            menu.registrosBtn = botones["Registros"];
            menu.mdPagoBtn = botones["MediosDePago"];
            menu.mayoristasBtn = botones["Mayoristas"];
            menu.opcionesBtn = botones["OpcionesBtn"];
            // These three buttons are built with their click handlers attached, so no controller
            // holds a reference to them.
            BotonConTexto("SalirBtn", frontal, "Salir", cerrar.VerificarCerrarPrograma);
            BotonConTexto("WebBtn", frontal, "Sitio web", web.IrPaginaWeb);
            BotonConTexto("ContactoBtn", frontal, "Contacto", contacto.MostrarContacto);
            var redes = Objeto("Contacto", frontal);
            // contactoAnimator is the Animator on the Contacto container, not on ContactoBtn.
            contacto.contactoAnimator = redes.AddComponent<Animator>();
            Texto("Redes", redes, "Seguinos en nuestras redes sociales");
            // The bell is passed activo: false and gets no click handler here. CampanaNotificacion
            // receives its whole GameObject as iconoCampana below.
            var icono = Boton("CampanaBtn", frontal, activo: false);
            Imagen("Icono", icono.gameObject);
            // The bell's panel is a separate object passed false. It is the only entry in
            // fondosCampana.
            var fondoCampana = Objeto("FondoCampana", frontal, false);
            BotonConTexto("CerrarBtn", fondoCampana, "Ocultar", campana.OcultarCampana);
            var contenedor = Objeto("Notificaciones", fondoCampana);
            Texto("Titulo", contenedor, "Notificaciones");
            // Template for one notification: a Button with Fondo, Icono and Texto children in that
            // order. InstanciaNotificacion receives it together with the container it is meant
            // for.
            var notificacion = Prefab("Notificacion");
            notificacion.AddComponent<Button>();
            Imagen("Fondo", notificacion);
            Imagen("Icono", notificacion);
            Texto("Texto", notificacion);
            // The three notification controllers form one chain: the reader holds the bell, and
            // the bell holds InstanciaNotificacion.
            lectura.CampanaNotificacionScript = campana;
            campana.InstanciaNotificacionScript = instancia;
            campana.fondosCampana = new[] { fondoCampana };
            campana.iconoCampana = icono.gameObject;
            instancia.prefabContainer = contenedor;
            instancia.prefabNotificacion = notificacion;

            // Licence notice (shown by EstadosLicencia) and the activation form.
            var aviso = Objeto("AvisoLicencia", null, false);
            ((RectTransform)aviso.transform).sizeDelta = new Vector2(600, 180);
            estados.tituloAvisoLicenciaTxt = Texto("Titulo", aviso);
            temporizador.tiempoRestanteText = Texto("TiempoRestante", aviso);
            estados.comprarLicenciaBtn = Boton("ComprarLicenciaBtn", aviso);
            // The buy button is made without a label, so its text child is created here and stored
            // as msgBotonLicenciaTxt.
            estados.msgBotonLicenciaTxt = Texto("Texto", estados.comprarLicenciaBtn.gameObject);
            estados.activarLicenciaBtn = BotonConTexto("ActivarLicenciaBtn", aviso, "ACTIVAR LICENCIA");
            estados.avisoLicencia = aviso;
            // EstadosLicencia and TemporizadorLicencia each get the other's instance; of the two,
            // only the timer is given CambiarEscena.
            estados.ActivacionLicenciaScript = activacion;
            estados.TemporizadorLicenciaScript = temporizador;
            estados.CambioDeSpritesScript = sprites;
            temporizador.EstadosLicenciaScript = estados;
            temporizador.CambiarEscenaScript = escena;

            var formulario = Objeto("FormularioActivacion", null, false);
            Texto("Titulo", formulario, "Ingresá tu clave de licencia");
            // The four key fields go in as one array in Licencia1 to Licencia4 order.
            activacion.licenciasIFs = new[] { Campo("Licencia1", formulario), Campo("Licencia2", formulario), Campo("Licencia3", formulario), Campo("Licencia4", formulario) };
            activacion.pegarLicenciaBtn = BotonConTexto("PegarBtn", formulario, "Pegar");
            activacion.activarLicenciaBtn = BotonConTexto("ActivarBtn", formulario, "Activar");
            // Activar starts non-interactable, and nothing in this method turns it back on.
            activacion.activarLicenciaBtn.interactable = false;
            activacion.cerrarPanelBtn = BotonConTexto("CerrarBtn", formulario, "Cerrar");
            activacion.debuggerTxt = Texto("Mensaje", formulario);
            activacion.formularioActivacionContainer = formulario;
            // The activation form, EstadosLicencia, PosicionamientoAvisoLicencia and
            // OpcionesTienda all hold this same AvisoLicencia object.
            activacion.avisoLicenciaPanel = aviso;
            // objetosAOcultar holds only the main screen.
            activacion.objetosAOcultar = new[] { frontal };
            activacion.CambiarEscenaScript = escena;

            // Login panel (safe mode) and the forgotten-password panel.
            var panelLogin = Objeto("PanelIniciarSesion", null, false);
            Texto("Titulo", panelLogin, "Iniciar sesión");
            // The lambda reads login.emailIF when a change fires, not when the lambda is created,
            // so by then the field holds the InputField that Campo returned. The password field
            // below works the same way.
            login.emailIF = Campo("EmailIF", panelLogin, _ => login.AlCambiarseValorInput(login.emailIF));
            login.contrasenaIF = Campo("ContrasenaIF", panelLogin, _ => login.AlCambiarseValorInput(login.contrasenaIF));
            login.contrasenaIF.contentType = InputField.ContentType.Password;
            // The eye button calls the login's toggle, but its icon Image goes to CambioDeSprites,
            // which the login also receives below.
            var ojo = Boton("OjoBtn", panelLogin, login.ToggleMostrarContrasena);
            sprites.ojoContrasena = Imagen("Icono", ojo.gameObject);
            sprites.ojoContrasena.sprite = new Sprite("icono-mostrarContrasena-blanco");
            login.iniciarSesionBtn = BotonConTexto("IniciarSesionBtn", panelLogin, "Ingresar");
            login.cerrarPanelBtn = BotonConTexto("CerrarBtn", panelLogin, "Cerrar");
            login.contrasenaOlvidadaBtn = BotonConTexto("ContrasenaOlvidadaBtn", panelLogin, "¿Olvidaste tu contraseña?");
            login.errorMsg = Texto("ErrorMsg", panelLogin, "", false);
            // Only the two fields and the login button are in selectables; the close,
            // forgotten-password and eye buttons are left out.
            login.selectables = new List<Selectable> { login.emailIF, login.contrasenaIF, login.iniciarSesionBtn };
            login.panelFrontal = frontal;
            login.panelIniciarSesion = panelLogin;
            login.HasheoContrasenaScript = hasheo;
            login.VisibilidadContrasenaScript = visibilidad;
            login.CambioDeSpritesScript = sprites;
            login.SesionActivaScript = sesion;
            login.PosicionamientoAvisoLicenciaScript = posicion;
            login.ContrasenaOlvidadaScript = olvidada;
            login.OpcionesTiendaScript = opciones;
            login.CambiarEscenaScript = escena;
            // PosicionamientoAvisoLicencia is the only controller given both the notice and the
            // login panel.
            posicion.panelAvisoLicencia = aviso;
            posicion.panelInicioSesion = panelLogin;

            var panelOlvidada = Objeto("PanelContrasenaOlvidada", null, false);
            Texto("Titulo", panelOlvidada, "Recuperar contraseña");
            BotonConTexto("CerrarBtn", panelOlvidada, "Cerrar");
            olvidada.emailEmpleadoIF = Campo("EmailIF", panelOlvidada);
            olvidada.enviarMailBtn = BotonConTexto("EnviarBtn", panelOlvidada, "Enviar");
            olvidada.errorTxt = Texto("ErrorTxt", panelOlvidada, activo: false); // ContrasenaOlvidada sets its text and colour
            olvidada.panelContrasenaOlvidada = panelOlvidada;

            // Store options and the panel that explains each one.
            var panelOpciones = Objeto("PanelOpciones", null, false);
            Texto("Titulo", panelOpciones, "Opciones de la tienda");
            // Closing the options panel calls VaciarDataSesionIniciada on the shared SesionActiva,
            // the same instance that CambiarEscena and the login hold.
            BotonConTexto("CerrarBtn", panelOpciones, "Cerrar", sesion.VaciarDataSesionIniciada);
            // Local helper that captures panelOpciones. It adds a toggle with a label child and
            // returns the Toggle for the caller to assign.
            Toggle Modo(string nombre, string etiqueta)
            {
                var t = Conmutador(nombre, panelOpciones);
                Texto("Etiqueta", t.gameObject, etiqueta);
                return t;
            }
            // Each toggle is followed by its "?" button, and the dollar and commission toggles
            // also by their value fields, so the children of panelOpciones follow this creation
            // order.
            opciones.modoSeguridadToggle = Modo("ModoSeguroToggle", "Modo seguro");
            info.seguridadInfoBtn = BotonConTexto("SeguridadInfoBtn", panelOpciones, "?");
            opciones.modoNocturnoToggle = Modo("ModoNocturnoToggle", "Modo nocturno");
            info.nocturnoInfoBtn = BotonConTexto("NocturnoInfoBtn", panelOpciones, "?");
            opciones.modoRedondeoToggle = Modo("ModoRedondeoToggle", "Redondear precios");
            info.redondeoInfoBtn = BotonConTexto("RedondeoInfoBtn", panelOpciones, "?");
            opciones.modoDolarizacionToggle = Modo("ModoDolarizacionToggle", "Dolarización");
            info.dolarizacionInfoBtn = BotonConTexto("DolarizacionInfoBtn", panelOpciones, "?");
            opciones.valorDolarizacionIF = Campo("ValorDolarIF", panelOpciones);
            opciones.modoComisionToggle = Modo("ModoComisionToggle", "Comisión equitativa");
            info.comisionInfoBtn = BotonConTexto("ComisionInfoBtn", panelOpciones, "?");
            opciones.valorComisionIF = Campo("ValorComisionIF", panelOpciones);
            opciones.modoVentanaToggle = Modo("ModoVentanaToggle", "Modo ventana");
            info.ventanaInfoBtn = BotonConTexto("VentanaInfoBtn", panelOpciones, "?");
            opciones.aceptarOpcionesBtn = BotonConTexto("AceptarBtn", panelOpciones, "Aceptar");
            opciones.panelOpcionesTienda = panelOpciones;
            opciones.panelActivacionLicencia = aviso;
            opciones.InicioDeSesionScript = login;
            opciones.DolarizacionScript = dolar;
            opciones.ComisionEquitativaScript = comision;
            opciones.CreacionDeRegistrosScript = registros;

            // Only the close and Entendido buttons of the info panel are kept; its Titulo and
            // Informacion texts get no reference here.
            var panelInfo = Objeto("PanelInformacion", null, false);
            info.cerrarPanelBtn = BotonConTexto("CerrarBtn", panelInfo, "Cerrar");
            Texto("Titulo", panelInfo);
            Texto("Informacion", panelInfo);
            info.entendidoBtn = BotonConTexto("EntendidoBtn", panelInfo, "Entendido");
            // The link runs one way: InformacionOpciones gets the options controller, but
            // OpcionesTienda is not given InformacionOpciones.
            info.panelInformacionOpcion = panelInfo;
            info.OpcionesTiendaScript = opciones;

            // Warning shown instead of quitting while the day's sales are open.
            var avisoCaja = Objeto("AvisoCajaAbierta", null, false);
            Texto("Titulo", avisoCaja, "Caja abierta");
            Texto("Mensaje", avisoCaja, "Hay ventas del día en la caja abierta.");
            Texto("Consejo", avisoCaja, "Cerrá la caja antes de salir para no perder el cierre.");
            BotonConTexto("CerrarBtn", avisoCaja, "Volver");
            Imagen("Icono", avisoCaja);
            BotonConTexto("SalirBtn", avisoCaja, "Salir igual");
            // CerrarAplicacion, reached from the Salir button above, holds this panel and lists
            // the main screen as its only object to hide.
            cerrar.avisoCajaAbiertaPanel = avisoCaja;
            cerrar.objetosAOcultar = new[] { frontal };

            // Licence test presets.
            var panelTester = Objeto("PanelTester");
            tester.EstadosLicenciaScript = estados;
            BotonConTexto("GratuitaIniciadaBtn", panelTester, "Prueba iniciada", tester.ProbarEstadoLicenciaGratuitaIniciada);
            BotonConTexto("GratuitaVencidaBtn", panelTester, "Prueba vencida", tester.ProbarEstadoLicenciaGratuitaVencida);
            BotonConTexto("PremiumIniciadaBtn", panelTester, "Licencia iniciada", tester.ProbarEstadoLicenciaPremiumIniciada);
            BotonConTexto("PremiumPorVencerBtn", panelTester, "Licencia por vencer", tester.ProbarEstadoLicenciaPremiumPorVencer);
            BotonConTexto("PremiumVencidaBtn", panelTester, "Licencia vencida", tester.ProbarEstadoLicenciaPremiumVencida);
            BotonConTexto("ConsultarFechasBtn", panelTester, "Consultar fechas", tester.ConsultarFechas);
            BotonConTexto("LimpiarFechasBtn", panelTester, "Limpiar fechas", tester.LimpiarFechas);
        }
    }
}
