// The scene "Introduccion": the first-run setup wizard. Eight panels, one open at a time (welcome,
// shop, owner, first employee, first article, first payment method, dollar rate, all done), and
// the slider's eight dots. The scene's scripts sit on the object "Scripts"; each password eye has
// its own visibility and sprite scripts.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Escenas.Construir;

namespace Escenas
{
    /// <summary>
    /// Builds the setup wizard in code. All controllers go on one "Scripts" object, and each step
    /// panel is created hidden with its fields and a Siguiente button that calls that step's
    /// Registrar method. NavegacionPaneles receives the eight panels as an array whose positions
    /// serve as step numbers. Most registration controllers share one ConexionDB and one
    /// HasheoDeContrasena, and all of them share NavegacionPaneles and EstadoIntroduccion. The
    /// slider gets one dot per panel, so Paneles must be assigned before the dots are made.
    /// </summary>
    public static class Introduccion
    {
        public static void Construir()
        {
            var scripts = Objeto("Scripts");
            var db = scripts.AddComponent<ConexionDB>();
            var hasheo = scripts.AddComponent<HasheoDeContrasena>();
            var cambiarEscena = scripts.AddComponent<CambiarEscena>();
            // NavegacionPaneles and EstadoIntroduccion each hold the other and both get
            // CambiarEscena. The slider is given only to NavegacionPaneles.
            var nav = scripts.AddComponent<NavegacionPaneles>();
            var estado = scripts.AddComponent<EstadoIntroduccion>();
            var slider = scripts.AddComponent<SliderIndicador>();
            nav.CambiarEscenaScript = cambiarEscena;
            nav.EstadoIntroduccionScript = estado;
            nav.SliderIndicador = slider;
            estado.CambiarEscenaScript = cambiarEscena;
            estado.NavegacionPanelesScript = nav;

            var bienvenida = Panel("PanelBienvenida", "¡Bienvenid@! Configuremos tu tienda en unos pasos.");
            // Index 1 in Paneles is panelTienda, so Comenzar opens the shop step. Reordering the
            // array at the end would change which panel this button opens.
            BotonConTexto("SiguienteBtn", bienvenida, "Comenzar", () => nav.AbrirPanel(1));

            var tienda = scripts.AddComponent<RegistroDeTienda>();
            var panelTienda = Panel("PanelTienda", "Datos de la tienda");
            // The shop icon is a RawImage. FileBrowserUpdate sits on the button, receives this
            // image as rawImage, and has its OpenFileBrowser run on click.
            var icono = Con<RawImage>("IconoTienda", panelTienda);
            var iconoBtn = BotonConTexto("IconoBtn", panelTienda, "Elegir icono");
            var buscador = iconoBtn.gameObject.AddComponent<FileBrowserUpdate>();
            buscador.rawImage = icono;
            iconoBtn.onClick.AddPersistentListener(buscador.OpenFileBrowser);
            tienda.NavegacionPanelesScript = nav;
            tienda.DBScript = db;
            tienda.EstadoIntroduccionScript = estado;
            tienda.panelTienda = panelTienda;
            tienda.nombreTiendaIF = Campo("NombreIF", panelTienda);
            tienda.razonSocialDropdown = Desplegable("RazonSocialDropdown", panelTienda, "", "Responsable Inscripto", "Monotributista", "Exento");
            tienda.domicilioIF = Campo("DomicilioIF", panelTienda);
            tienda.tipoActividadesIF = Campo("TipoActividadesIF", panelTienda);
            tienda.inicioActividadesIF = Campo("InicioActividadesIF", panelTienda);
            tienda.cuitIF = Campo("CuitIF", panelTienda);
            tienda.siguienteBtn = BotonConTexto("SiguienteBtn", panelTienda, "Siguiente", tienda.RegistrarTienda);
            // selectables lists the six inputs in form order and leaves out the Siguiente button;
            // the other steps follow the same pattern.
            tienda.selectables = new List<Selectable> { tienda.nombreTiendaIF, tienda.razonSocialDropdown, tienda.domicilioIF, tienda.tipoActividadesIF, tienda.inicioActividadesIF, tienda.cuitIF };

            var dueno = scripts.AddComponent<RegistroDeDueno>();
            var panelDueno = Panel("PanelDueno", "Datos del dueño");
            dueno.NavegacionPanelesScript = nav;
            dueno.DBScript = db;
            dueno.EstadoIntroduccionScript = estado;
            dueno.HasheoContrasenaScript = hasheo;
            dueno.panelDueno = panelDueno;
            dueno.nombreDuenoIF = Campo("NombreIF", panelDueno);
            dueno.apellidoDuenoIF = Campo("ApellidoIF", panelDueno);
            dueno.emailDuenoIF = Campo("EmailIF", panelDueno);
            // Passing the controller's own fields as out arguments lets Contrasena fill
            // VisibilidadContrasenaScript, CambioSpriteContrasenaScript and ojoContrasenaImg
            // directly. RegistroDeDueno thus gets the scripts on its own eye button. The method
            // group becomes a UnityAction bound to this dueno.
            dueno.contrasenaDuenoIF = Contrasena(panelDueno, dueno.ToggleVisibilidadContrasena, out dueno.VisibilidadContrasenaScript, out dueno.CambioSpriteContrasenaScript, out dueno.ojoContrasenaImg);
            dueno.comisionDuenoIF = Campo("ComisionIF", panelDueno);
            dueno.ventaHistoricaDuenoIF = Campo("VentaHistoricaIF", panelDueno);
            dueno.fechaIngresoDuenoIF = Campo("FechaIngresoIF", panelDueno);
            dueno.dniDuenoIF = Campo("DniIF", panelDueno);
            dueno.telefonoDuenoIF = Campo("TelefonoIF", panelDueno);
            dueno.siguienteBtn = BotonConTexto("SiguienteBtn", panelDueno, "Siguiente", dueno.RegistrarDueno);
            dueno.selectables = new List<Selectable> { dueno.nombreDuenoIF, dueno.apellidoDuenoIF, dueno.emailDuenoIF, dueno.contrasenaDuenoIF, dueno.comisionDuenoIF, dueno.ventaHistoricaDuenoIF, dueno.fechaIngresoDuenoIF, dueno.dniDuenoIF, dueno.telefonoDuenoIF };

            var empleado = scripts.AddComponent<RegistroDeEmpleado>();
            var panelEmpleado = Panel("PanelEmpleado", "Tu primer emplead@");
            empleado.NavegacionPanelesScript = nav;
            empleado.DBScript = db;
            empleado.EstadoIntroduccionScript = estado;
            empleado.HasheoContrasenaScript = hasheo;
            empleado.panelEmpleado = panelEmpleado;
            empleado.nombreEmpleadoIF = Campo("NombreIF", panelEmpleado);
            empleado.apellidoEmpleadoIF = Campo("ApellidoIF", panelEmpleado);
            empleado.dniEmpleadoIF = Campo("DniIF", panelEmpleado);
            empleado.puestoDropdown = Desplegable("PuestoDropdown", panelEmpleado, "", "Vendedor@", "Encargad@");
            empleado.contrasenaEmpleadoIF = Contrasena(panelEmpleado, empleado.ToggleVisibilidadContrasena, out empleado.VisibilidadContrasenaScript, out empleado.CambioSpriteContrasenaScript, out empleado.ojoContrasenaImg);
            // The employee's password field is built like the owner's but switched off at once,
            // and it still stays in selectables below.
            empleado.contrasenaEmpleadoIF.gameObject.SetActive(false);
            empleado.ventaHistoricaIF = Campo("VentaHistoricaIF", panelEmpleado);
            empleado.emailEmpleadoIF = Campo("EmailIF", panelEmpleado);
            // The email field gets a Placeholder text child assigned as its placeholder; no other
            // field in the wizard is given one.
            empleado.emailEmpleadoIF.placeholder = Texto("Placeholder", empleado.emailEmpleadoIF.gameObject);
            empleado.telefonoEmpleadoIF = Campo("TelefonoIF", panelEmpleado);
            empleado.fechaIngresoEmpleadoIF = Campo("FechaIngresoIF", panelEmpleado);
            empleado.comisionEmpleadoIF = Campo("ComisionIF", panelEmpleado);
            empleado.siguienteBtn = BotonConTexto("SiguienteBtn", panelEmpleado, "Siguiente", empleado.RegistrarEmpleado);
            empleado.selectables = new List<Selectable> { empleado.nombreEmpleadoIF, empleado.apellidoEmpleadoIF, empleado.dniEmpleadoIF, empleado.puestoDropdown, empleado.contrasenaEmpleadoIF, empleado.ventaHistoricaIF, empleado.emailEmpleadoIF, empleado.telefonoEmpleadoIF, empleado.fechaIngresoEmpleadoIF, empleado.comisionEmpleadoIF };

            var mercaderia = scripts.AddComponent<RegistroDeMercaderia>();
            var panelMercaderia = Panel("PanelMercaderia", "Tu primer artículo");
            mercaderia.NavegacionPanelesScript = nav;
            mercaderia.DBScript = db;
            mercaderia.EstadoIntroduccionScript = estado;
            mercaderia.panelMercaderia = panelMercaderia;
            mercaderia.codigoMercaderiaIF = Campo("CodigoIF", panelMercaderia);
            mercaderia.nombreMercaderiaIF = Campo("NombreIF", panelMercaderia);
            mercaderia.precioUnitarioMercaderiaIF = Campo("PrecioUnitarioIF", panelMercaderia);
            mercaderia.promocionMercaderiaIF = Campo("PromocionIF", panelMercaderia);
            mercaderia.stockMercaderiaIF = Campo("StockIF", panelMercaderia);
            mercaderia.unidadesVendidasIF = Campo("UnidadesVendidasIF", panelMercaderia);
            mercaderia.fabricanteMercaderiaIF = Campo("FabricanteIF", panelMercaderia);
            mercaderia.proveedorMercaderiaIF = Campo("ProveedorIF", panelMercaderia);
            mercaderia.fechaCreacionMercaderiaIF = Campo("FechaCreacionIF", panelMercaderia);
            mercaderia.siguienteBtn = BotonConTexto("SiguienteBtn", panelMercaderia, "Siguiente", mercaderia.RegistrarMercaderia);
            mercaderia.selectables = new List<Selectable> { mercaderia.codigoMercaderiaIF, mercaderia.nombreMercaderiaIF, mercaderia.precioUnitarioMercaderiaIF, mercaderia.promocionMercaderiaIF, mercaderia.stockMercaderiaIF, mercaderia.unidadesVendidasIF, mercaderia.fabricanteMercaderiaIF, mercaderia.proveedorMercaderiaIF, mercaderia.fechaCreacionMercaderiaIF };

            var mdpago = scripts.AddComponent<RegistroDeMdpago>();
            var panelMdpago = Panel("PanelMedioDePago", "Tu primer medio de pago");
            mdpago.NavegacionPanelesScript = nav;
            mdpago.DBScript = db;
            mdpago.EstadoIntroduccionScript = estado;
            mdpago.panelMdpago = panelMdpago;
            mdpago.nombreMdpagoIF = Campo("NombreIF", panelMdpago);
            // Cuotas has two options in this order: No at index 0 and Sí at index 1.
            mdpago.cuotasMdpagoDropdown = Desplegable("CuotasDropdown", panelMdpago, "No", "Sí");
            mdpago.fechaCreacionMdpagoIF = Campo("FechaCreacionIF", panelMdpago);
            mdpago.detallesMdpagoIF = Campo("DetallesIF", panelMdpago);
            mdpago.siguienteBtn = BotonConTexto("SiguienteBtn", panelMdpago, "Siguiente", mdpago.RegistrarMdepago);
            mdpago.selectables = new List<Selectable> { mdpago.nombreMdpagoIF, mdpago.cuotasMdpagoDropdown, mdpago.fechaCreacionMdpagoIF, mdpago.detallesMdpagoIF };

            // RegistroDeDolar is given navigation, state, the rate field and its button; no
            // database or panel reference is set here.
            var dolar = scripts.AddComponent<RegistroDeDolar>();
            var panelDolar = Panel("PanelDolar", "Valor del dólar");
            dolar.NavegacionPanelesScript = nav;
            dolar.EstadoIntroduccionScript = estado;
            dolar.valorDolarIF = Campo("ValorDolarIF", panelDolar);
            dolar.siguienteBtn = BotonConTexto("SiguienteBtn", panelDolar, "Siguiente", dolar.RegistrarDolar);

            var todoListo = Panel("PanelTodoListo", "¡Todo listo! Ya podés usar tu tienda.");
            BotonConTexto("FinalizarBtn", todoListo, "Finalizar", nav.FinalizarIntroduccion);

            // Positions are the step numbers: 0 welcome, 1 shop, 2 owner, 3 employee, 4 article, 5
            // payment method, 6 dollar, 7 all done.
            nav.Paneles = new[] { bienvenida, panelTienda, panelDueno, panelEmpleado, panelMercaderia, panelMdpago, panelDolar, todoListo };
            slider.indicadorSlider = Objeto("IndicadorSlider");
            // One Image is made per panel, Punto0 to Punto7 for the eight panels. The loop reads
            // Paneles.Length, so it depends on the assignment just above.
            for (int i = 0; i < nav.Paneles.Length; i++) Imagen("Punto" + i, slider.indicadorSlider);
        }

        /// <summary>A panel of the wizard, closed until NavegacionPaneles opens it, with its title.</summary>
        static GameObject Panel(string nombre, string titulo)
        {
            // Passed null for the parent and false, the same way the other hidden objects in these
            // scenes are made.
            var panel = Objeto(nombre, null, false);
            Texto("Titulo", panel, titulo);
            return panel;
        }

        /// <summary>A hidden-text password field with its eye button, which has its own visibility
        /// and sprite scripts.</summary>
        static InputField Contrasena(GameObject panel, UnityAction alternar, out VisibilidadContrasena visibilidad, out CambioSpriteContrasena cambioSprite, out Image ojo)
        {
            var campo = Campo("ContrasenaIF", panel);
            campo.contentType = InputField.ContentType.Password;
            // The eye button is a child of the field and calls the caller's toggle. The visibility
            // and sprite scripts are added to that button object, so every password field has its
            // own pair.
            var ojoBtn = Boton("OjoBtn", campo.gameObject, alternar);
            visibilidad = ojoBtn.gameObject.AddComponent<VisibilidadContrasena>();
            cambioSprite = ojoBtn.gameObject.AddComponent<CambioSpriteContrasena>();
            cambioSprite.ojoAbiertoSprite = new Sprite("OjoAbierto");
            cambioSprite.ojoCerradoSprite = new Sprite("OjoCerrado");
            // The eye Image is added to the button's own object and starts on the open-eye sprite.
            ojo = ojoBtn.gameObject.AddComponent<Image>();
            ojo.sprite = cambioSprite.ojoAbiertoSprite;
            return campo;
        }
    }
}
