// The Mayoristas scene: the list of wholesale customers (MostrarMayoristas) with each one's options
// panel, contact card, sales history, edit form and delete warning (OpcionesMayorista); the form
// that creates one (CreacionMayorista); the general options (OpcionesGeneralesMayoristas) and the
// scene's log (LecturaDeRegistros).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Escenas.Construir;

namespace Escenas
{
    /// <summary>
    /// Builds the wholesale-customers scene in code: controllers go on "Scripts", the UI goes under
    /// one Canvas, and each controller receives the panels, templates and other controllers it
    /// works with. Several panels are read by child position rather than by field, so the order in
    /// which children are created here must match what OpcionesGeneralesMayoristas and
    /// OpcionesMayorista expect. The create and edit forms both come from Campos, so they share one
    /// six-slot field order. Row, footer, calculation and log templates are made with Prefab and
    /// filled by Textos in a fixed order.
    /// </summary>
    public static class Mayoristas
    {
        public static void Construir()
        {
            var scripts = Objeto("Scripts");
            var db = scripts.AddComponent<ConexionDB>();
            var cambiar = scripts.AddComponent<CambiarEscena>();
            var registros = scripts.AddComponent<CreacionDeRegistros>();
            var errores = scripts.AddComponent<ErrorDuplicados>();
            var footerToggle = scripts.AddComponent<FooterToggle>();
            var calculos = scripts.AddComponent<CalculosFooterVenta>();
            var mostrar = scripts.AddComponent<MostrarMayoristas>();
            var creacion = scripts.AddComponent<CreacionMayorista>();
            var opcionesMayorista = scripts.AddComponent<OpcionesMayorista>();
            var generales = scripts.AddComponent<OpcionesGeneralesMayoristas>();
            var lectura = scripts.AddComponent<LecturaDeRegistros>();

            // Everything visible hangs under this Canvas, which ErrorDuplicados also receives.
            var canvas = Con<Canvas>("Canvas", null);
            var principal = Objeto("Principal", canvas.gameObject);
            Texto("Titulo", principal, "Mayoristas");
            Boton("BotonOpciones", principal, generales.MostrarOpcionesGenerales);
            var scroll = Con<ScrollRect>("Scroll", principal);
            var lista = Objeto("Lista", scroll.gameObject);
            // The list lives inside the scroll view, and mayoristasScrollRect below is this same
            // ScrollRect.
            scroll.verticalScrollbar = Con<Scrollbar>("Barra", scroll.gameObject);

            // General options: children 3 to 6 are bound by OpcionesGeneralesMayoristas.
            var opcionesGenerales = Panel("PanelOpcionesGenerales", canvas.gameObject, "Opciones");
            Texto("Descripcion", opcionesGenerales, "¿Qué querés hacer?");
            // Buttons are added in array order after the panel's first children, giving
            // BotonCerrar 3, BotonCrear 4, BotonRegistros 5 and BotonVolver 6. Adding a child
            // before them would shift every index.
            foreach (var boton in new[] { "BotonCerrar", "BotonCrear", "BotonRegistros", "BotonVolver" }) Boton(boton, opcionesGenerales);

            // One customer's options: children 3 to 7 are bound by OpcionesMayorista.
            var opciones = Panel("PanelOpcionesMayorista", canvas.gameObject, "Opciones del mayorista");
            Texto("Descripcion", opciones, "Elegí una opción.");
            // The same rule applies here: BotonCerrar 3, BotonContacto 4, BotonVentas 5,
            // BotonEditar 6 and BotonEliminar 7.
            foreach (var boton in new[] { "BotonCerrar", "BotonContacto", "BotonVentas", "BotonEditar", "BotonEliminar" }) Boton(boton, opciones);

            // Contact card: 2 close, 3 the data (0 name, 1 email, 2 phone, 3 address).
            var contacto = Panel("PanelContactoMayorista", canvas.gameObject, "Contacto");
            Boton("BotonCerrar", contacto);
            // Textos creates the texts in argument order, which is what fixes the name, email,
            // phone and address positions under Datos.
            Textos(Objeto("Datos", contacto), "Nombre", "Email", "Telefono", "Domicilio");

            // Create form: 2 close, 3 the fields, 5 save.
            var crear = Panel("PanelCrearMayorista", canvas.gameObject, "Nuevo mayorista");
            Boton("BotonCerrar", crear);
            // The field container comes back through out so CreacionMayorista can get it as
            // ifsContainer; the edit form discards its own.
            var camposCrear = Campos(crear, out var contenedorCrear);
            // The note sits between the fields and the save button, which is why save ends up as
            // child 5.
            Texto("Nota", crear, "Todos los campos son obligatorios.");
            var guardar = Boton("BotonGuardar", crear);

            // Edit form: 2 close, 3 the fields.
            var editar = Panel("PanelEditarMayorista", canvas.gameObject, "Editar mayorista");
            Boton("BotonCerrar", editar);
            var camposEditar = Campos(editar, out _);
            var confirmarEdicion = Boton("BotonConfirmar", editar);

            // Delete warning: 2 the message, 4 confirm, 5 cancel.
            var eliminar = Panel("PanelEliminarMayorista", canvas.gameObject, "Eliminar mayorista");
            // Aviso is child 2 and the icon child 3, which puts confirm at 4 and cancel at 5.
            Texto("Aviso", eliminar);
            Imagen("Icono", eliminar);
            Boton("BotonConfirmar", eliminar);
            Boton("BotonCancelar", eliminar);

            // Sales history: 0 the title; the back button is found by its name.
            var ventas = Objeto("PanelVentas", canvas.gameObject, false);
            Texto("Titulo", ventas);
            var detalles = Objeto("Lista", ventas);
            Boton("BotonVolverMayoristas", ventas);

            var vistaRegistros = Objeto("Registros", canvas.gameObject, false);
            Texto("Titulo", vistaRegistros, "Registros de mayoristas");
            Boton("BotonVolver", vistaRegistros, lectura.CerrarRegistros);
            var listaRegistros = Objeto("Lista", vistaRegistros);

            registros.DBScript = db;
            // ErrorDuplicados gets an error template from PanelError along with the canvas.
            errores.prefabPanelError = PanelError();
            errores.canvas = canvas;
            // The footer calculations and OpcionesMayorista share the sales panel's Lista:
            // calculos gets its Transform, and OpcionesMayorista gets the GameObject.
            calculos.containerGO = detalles.transform;

            mostrar.DBScript = db;
            mostrar.OpcionesMayoristaScript = opcionesMayorista;
            mostrar.mayoristasContainer = lista;
            mostrar.prefabMayorista = PrefabMayorista();

            creacion.DBScript = db;
            creacion.CambiarEscenaScript = cambiar;
            creacion.LecturaDeRegistrosScript = lectura;
            creacion.OpcionesGeneralesMayoristasScript = generales;
            creacion.CreacionDeRegistrosScript = registros;
            creacion.OpcionesMayoristaScript = opcionesMayorista;
            creacion.ErrorDuplicadosScript = errores;
            creacion.panelCrearMayorista = crear;
            creacion.CrearMayoristaBtn = guardar;
            // Campos returns Selectables built by Campo, so these casts recover InputFields by
            // slot, from 0 for name to 5 for registration date. The same list also becomes
            // selectables.
            creacion.nombreIF = (InputField)camposCrear[0];
            creacion.emailIF = (InputField)camposCrear[1];
            creacion.telefonoIF = (InputField)camposCrear[2];
            creacion.domicilioIF = (InputField)camposCrear[3];
            creacion.descuentoIF = (InputField)camposCrear[4];
            creacion.fechaRegistroIF = (InputField)camposCrear[5];
            creacion.ifsContainer = contenedorCrear;
            creacion.selectables = camposCrear;

            opcionesMayorista.DBScript = db;
            opcionesMayorista.CambiarEscenaScript = cambiar;
            opcionesMayorista.CreacionDeRegistrosScript = registros;
            opcionesMayorista.FToggleScript = footerToggle;
            opcionesMayorista.CalculosFooterScript = calculos;
            opcionesMayorista.ErrorDuplicadosScript = errores;
            // The edit form has no named fields; OpcionesMayorista receives only this list, in the
            // slot order Campos documents.
            opcionesMayorista.selectables = camposEditar;
            opcionesMayorista.panelOpcionesMayorista = opciones;
            opcionesMayorista.panelEditarMayorista = editar;
            opcionesMayorista.confirmarEdicionBtn = confirmarEdicion;
            opcionesMayorista.panelContactoMayorista = contacto;
            // Textos returns the object it filled, so each template is created, filled and
            // assigned in one expression. The sales row has eight texts, from Codigo to Total.
            opcionesMayorista.prefabFilaCaja = Textos(Prefab("Fila"), "Codigo", "Producto", "PrecioUnitario", "Cantidad", "Subtotal", "DescuentoUnitario", "DescuentoGlobal", "Total");
            opcionesMayorista.prefabFooterCaja = Textos(Prefab("Detalles"), "Vendedor", "MedioDePago", "Observaciones", "Fecha");
            // The footer's button comes after its four texts, at child 4; the calculation
            // template's button likewise follows its five texts, at child 5.
            Boton("BotonTotales", opcionesMayorista.prefabFooterCaja);
            opcionesMayorista.prefabCalculosCaja = Textos(Prefab("Calculos"), "Unidades", "Subtotal", "DescuentosUnitarios", "DescuentosGlobales", "Total");
            Boton("BotonDetalles", opcionesMayorista.prefabCalculosCaja);
            opcionesMayorista.prefabCalculosCaja.SetActive(false); // the details show first; the buttons swap them
            opcionesMayorista.detallesCajaContainer = detalles;
            opcionesMayorista.panelCajaMostrada = ventas;
            // objetosAOcultar and objetosAMostrar each hold one object: the main list and the
            // sales panel.
            opcionesMayorista.objetosAOcultar = new[] { principal };
            opcionesMayorista.objetosAMostrar = new[] { ventas };
            opcionesMayorista.mayoristasScrollRect = scroll;
            opcionesMayorista.panelEliminarMayorista = eliminar;

            generales.DBScript = db;
            generales.CambiarEscenaScript = cambiar;
            generales.LecturaDeRegistrosScript = lectura;
            generales.CreacionMayoristaScript = creacion;
            generales.panelOpcionesGenerales = opcionesGenerales;

            lectura.DBScript = db;
            lectura.registroEscenaContainer = vistaRegistros;
            lectura.registrosContainer = listaRegistros;
            // A log entry has two texts, Cuando then Texto, in that order.
            lectura.prefabRegistro = Textos(Prefab("Registro"), "Cuando", "Texto");
            // The hide list holds the main list and the general options, but the show list holds
            // only the main list, so the options panel is not among the objects to show.
            lectura.objetosAOcultar = new[] { principal, opcionesGenerales };
            lectura.objetosAMostrar = new[] { principal };
        }

        /// <summary>The customer form, one row per field in the order OpcionesMayorista reads the
        /// edit form: 0 name, 1 email, 2 phone, 3 address, 4 discount, 5 registration date; each
        /// row holds its field as child 0.</summary>
        static List<Selectable> Campos(GameObject panel, out GameObject contenedor)
        {
            // The container is set through out before the rows are created. Each row is an object
            // named after its slot, holding a field named after the slot plus IF.
            contenedor = Objeto("Campos", panel);
            var campos = new List<Selectable>();
            foreach (var fila in new[] { "Nombre", "Email", "Telefono", "Domicilio", "Descuento", "FechaRegistro" })
                campos.Add(Campo(fila + "IF", Objeto(fila, contenedor)));
            return campos;
        }

        /// <summary>A list row: 0 name, 1 discount, 2 registration, 3 last sale, 4 sales total,
        /// 5 the options button, 6 email, 7 phone, 8 address.</summary>
        static GameObject PrefabMayorista()
        {
            var prefab = Textos(Prefab("Mayorista"), "Nombre", "Descuento", "Registro", "UltimaVenta", "VentaTotal");
            Boton("BotonOpciones", prefab);
            // Textos is called again on the same prefab, so these three texts come after the
            // button and take positions 6 to 8.
            Textos(prefab, "Email", "Telefono", "Domicilio");
            return prefab;
        }
    }
}
