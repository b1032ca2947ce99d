// The scene "Cajas": the list of registers (the open one, VentasDelDia, and every archived
// "CAJA_CERRADA: …" table), the shown register sale by sale with its statistics, the navigation
// panel with the register's closing and its log. The scripts sit on the object "Scripts"; the ones
// that keep or close a connection of their own each have their own ConexionDB.
using UnityEngine.UI;
using static Escenas.Construir;

namespace Escenas
{
    public static class Cajas
    {
        /// <summary>
        /// Builds the scene in a fixed order. The scripts come first so their methods can be handed
        /// to buttons as the UI is made. The UI objects follow. The references each script needs
        /// are filled in last, once every object they point to exists.
        /// </summary>
        public static void Construir()
        {
            var scripts = Objeto("Scripts");
            // CambiarEscena, FooterToggle and CalculosFooterVenta sit on the Scripts object itself
            // and get no connection of their own.
            var cambiarEscena = scripts.AddComponent<CambiarEscena>();
            var footerToggle = scripts.AddComponent<FooterToggle>();
            var calculos = scripts.AddComponent<CalculosFooterVenta>();
            // Each script that uses the database gets its own child object under Scripts and a
            // ConexionDB component on that child. No two of them share a connection except the
            // commission below.
            var creacionRegistros = Con<CreacionDeRegistros>("CreacionDeRegistros", scripts);
            creacionRegistros.DBScript = creacionRegistros.gameObject.AddComponent<ConexionDB>();
            var mostrar = Con<MostrarCajas>("MostrarCajas", scripts);
            mostrar.DBScript = mostrar.gameObject.AddComponent<ConexionDB>();
            var menu = Con<MenuNavegacion>("MenuNavegacion", scripts);
            menu.DBScript = menu.gameObject.AddComponent<ConexionDB>();
            var cierre = Con<CierreDeCaja>("CierreDeCaja", scripts);
            cierre.DBScript = cierre.gameObject.AddComponent<ConexionDB>();
            var estadisticas = Con<EstadisticasCaja>("EstadisticasCaja", scripts);
            estadisticas.DBScript = estadisticas.gameObject.AddComponent<ConexionDB>();
            // The commission reads through the statistics' open connection.
            var comision = estadisticas.gameObject.AddComponent<ComisionEquitativa>();
            // The same ConexionDB instance is assigned, not a new one, so ComisionEquitativa reads
            // through whatever state EstadisticasCaja leaves that connection in.
            comision.DBScript = estadisticas.DBScript;
            var lectura = Con<LecturaDeRegistros>("LecturaDeRegistros", scripts);
            lectura.DBScript = lectura.gameObject.AddComponent<ConexionDB>();

            Texto("Titulo", null, "CAJAS");

            // The list of registers.
            var panelCajas = Objeto("PanelCajas");
            Texto("Columnas", panelCajas, "CAJA | UNIDADES | SUBTOTAL | DESCUENTOS | TOTAL");
            var cajasContainer = Objeto("Cajas", panelCajas);
            // The ScrollRect sits on PanelCajas. Its scrollbar is created as a child and reaches
            // MostrarCajas twice: through the ScrollRect and again as cajasScrollbar.
            var scroll = panelCajas.AddComponent<ScrollRect>();
            scroll.verticalScrollbar = Con<Scrollbar>("BarraDesplazamiento", panelCajas);
            // The row template for one register has five texts in the same order as the column
            // header above, then a "Ver" button with no listener attached here.
            var prefabCaja = Prefab("Caja");
            Textos(prefabCaja, "Nombre", "Unidades", "Subtotal", "Descuentos", "Total");
            BotonConTexto("BotonVer", prefabCaja, "Ver");

            // The shown register: its rows sale by sale, or its statistics.
            var botonVolver = BotonConTexto("BotonVolverCajas", null, "Volver", activo: false);
            var botonEstadisticas = BotonConTexto("BotonEstadisticas", null, "Estadísticas", activo: false);
            // The shown register's panel starts hidden. Its title, detail table, statistics panel
            // and statistics title are the four objects EstadisticasCaja gets in
            // objetosASwitchear.
            var panelCaja = Objeto("PanelCajaMostrada", null, false);
            var tituloCaja = Texto("TituloCaja", panelCaja);
            var tituloEstadisticas = Texto("TituloEstadisticas", panelCaja, activo: false);
            var detalle = Objeto("DetalleCaja", panelCaja);
            // The eight header columns match, in order, the eight texts of the Venta row template
            // built below.
            Texto("Columnas", detalle, "CÓDIGO | PRODUCTO | PRECIO | CANTIDAD | SUBTOTAL | DESC. UNITARIO | DESC. GLOBAL | TOTAL");
            var ventas = Objeto("Ventas", detalle);
            var panelEstadisticas = Objeto("PanelEstadisticas", panelCaja, false);
            Texto("TituloVendedores", panelEstadisticas, "POR VENDEDOR: VENTAS | TOTAL | COMISIÓN");
            var vendedores = Objeto("Vendedores", panelEstadisticas);
            Texto("TituloProductos", panelEstadisticas, "POR PRODUCTO: UNIDADES | TOTAL");
            var productos = Objeto("Productos", panelEstadisticas);
            Texto("TituloMediosDePago", panelEstadisticas, "POR MEDIO DE PAGO: TOTAL");
            var mediosDePago = Objeto("MediosDePago", panelEstadisticas);

            // There are three templates for the shown register: a sale row, a footer with the
            // sale's details and a totals line. All three go to MostrarCajas.
            var prefabFila = Prefab("Venta");
            Textos(prefabFila, "Codigo", "Producto", "PrecioUnitario", "Cantidad", "Subtotal", "DescuentoUnitario", "DescuentoGlobal", "Total");
            var prefabFooter = Prefab("Detalles");
            // The footer template is made inactive, so any copy of it starts hidden until
            // something activates it.
            prefabFooter.SetActive(false);
            Textos(prefabFooter, "Vendedor", "MedioDePago", "Observaciones", "FechaDeVenta");
            // Neither the footer's "Ver totales" nor the totals line's "Ver detalles" button gets
            // a listener here.
            BotonConTexto("BotonTotales", prefabFooter, "Ver totales");
            var prefabCalculos = Prefab("Calculos");
            Textos(prefabCalculos, "Unidades", "Subtotal", "DescuentosUnitarios", "DescuentosGlobales", "Total");
            BotonConTexto("BotonDetalles", prefabCalculos, "Ver detalles");

            // There is one template per statistics list: sellers go into Vendedores, products into
            // Productos and payment methods into MediosDePago. The seller row keeps the
            // "Comisión:" label and the commission value as separate texts.
            var prefabVendedor = Prefab("Vendedor");
            Textos(prefabVendedor, "Nombre", "Ventas", "Total");
            Texto("EtiquetaComision", prefabVendedor, "Comisión:");
            Texto("Comision", prefabVendedor);
            var prefabProducto = Prefab("Producto");
            Textos(prefabProducto, "Nombre", "Unidades", "Total");
            var prefabMdpago = Prefab("MedioDePago");
            Textos(prefabMdpago, "Nombre", "Total");

            // The navigation panel, the closing's warning and the register log.
            var botonOpciones = BotonConTexto("BotonOpciones", null, "Menú");
            var panelNavegacion = Objeto("PanelNavegacion", null, false);
            Texto("Titulo", panelNavegacion, "Menú");
            // These buttons are wired straight to MenuNavegacion methods. "Cerrar caja" is not; it
            // reaches MenuNavegacion as cerrarCajaBtn, together with the warning panel.
            BotonConTexto("BotonInicio", panelNavegacion, "Volver al inicio", menu.VolverAInicio);
            var botonRegistros = BotonConTexto("BotonRegistros", panelNavegacion, "Registros de cajas", menu.MostrarRegistros);
            var botonCerrarCaja = BotonConTexto("BotonCerrarCaja", panelNavegacion, "Cerrar caja");
            BotonConTexto("BotonCerrar", panelNavegacion, "Cerrar", menu.CerrarPanelNavegacion);

            // The closing warning starts hidden. Its Volver and Confirmar buttons get no listener
            // here, and the panel itself goes only to MenuNavegacion, not to CierreDeCaja.
            var advertencia = Objeto("PanelAdvertenciaCierreCaja", null, false);
            Texto("Titulo", advertencia, "Cerrar caja");
            Texto("Mensaje", advertencia, "Las ventas de la caja actual se archivarán y la caja quedará vacía.");
            BotonConTexto("BotonVolver", advertencia, "Volver");
            Texto("Pregunta", advertencia, "¿Cerrar la caja?");
            BotonConTexto("BotonConfirmar", advertencia, "Cerrar caja");

            // The log view starts hidden. LecturaDeRegistros gets the panel, the Registros list
            // inside it and the Registro template.
            var panelRegistros = Objeto("PanelRegistros", null, false);
            Texto("Titulo", panelRegistros, "Registros de cajas");
            var registros = Objeto("Registros", panelRegistros);
            BotonConTexto("BotonCerrar", panelRegistros, "Cerrar", lectura.CerrarRegistros);
            var prefabRegistro = Prefab("Registro");
            Textos(prefabRegistro, "Cuando", "Descripcion");

            // CalculosFooterVenta gets the transform of Ventas, the same object MostrarCajas
            // receives as detallesCajaContainer, so both work on one set of sale rows.
            calculos.containerGO = ventas.transform;

            mostrar.FTooggleScript = footerToggle;
            mostrar.MenuNavegacionScript = menu;
            mostrar.CalculosFooterScript = calculos;
            mostrar.EstadisticasCajaScript = estadisticas;
            mostrar.cajasContainer = cajasContainer;
            mostrar.prefabCaja = prefabCaja;
            mostrar.objetosAOcultar = new[] { panelCajas };
            mostrar.objetosAMostrar = new[] { botonVolver.gameObject, botonEstadisticas.gameObject };
            mostrar.panelCajaMostrada = panelCaja;
            mostrar.detallesCajaContainer = ventas;
            mostrar.prefabFilaCaja = prefabFila;
            mostrar.prefabFooterCaja = prefabFooter;
            mostrar.prefabCalculosCaja = prefabCalculos;
            mostrar.cajasScrollRect = scroll;
            mostrar.cajasScrollbar = scroll.verticalScrollbar;
            mostrar.mostrarEstadisticasBtn = botonEstadisticas;
            // This is the same "Registros de cajas" button that already calls
            // menu.MostrarRegistros; MostrarCajas receives it as well.
            mostrar.verRegistrosBtn = botonRegistros;

            // MenuNavegacion is linked to the scene change, the register list, the log reader and
            // the closing, so the navigation panel reaches each of them through this one script.
            menu.CambiarEscenaScript = cambiarEscena;
            menu.MostrarCajasScript = mostrar;
            menu.LecturaDeRegistrosScript = lectura;
            menu.CierreDeCajaScript = cierre;
            menu.opcionesBtn = botonOpciones;
            menu.cerrarCajaBtn = botonCerrarCaja;
            menu.panelNavegacion = panelNavegacion;
            menu.panelAdvertenciaCiereCaja = advertencia;

            // CierreDeCaja gets only the scene change and the log writer, besides its own
            // connection set at the top.
            cierre.CambiarEscenaScript = cambiarEscena;
            cierre.CreacionDeRegistrosScript = creacionRegistros;

            estadisticas.MostrarCajasScript = mostrar;
            estadisticas.ComisionEquitativaScript = comision;
            estadisticas.panelEstadisticas = panelEstadisticas;
            // The order is title, detail, statistics panel, statistics title. The first two start
            // active and the last two start hidden.
            estadisticas.objetosASwitchear = new[] { tituloCaja.gameObject, detalle, panelEstadisticas, tituloEstadisticas.gameObject };
            estadisticas.mdPagoContainer = mediosDePago;
            estadisticas.prefabMdpago = prefabMdpago;
            estadisticas.productoContainer = productos;
            estadisticas.prefabProducto = prefabProducto;
            estadisticas.vendedorContainer = vendedores;
            estadisticas.prefabVendedor = prefabVendedor;

            lectura.registroEscenaContainer = panelRegistros;
            lectura.registrosContainer = registros;
            lectura.prefabRegistro = prefabRegistro;
            // PanelCajas is listed both to hide and to show, while PanelNavegacion appears only in
            // the hide list.
            lectura.objetosAOcultar = new[] { panelCajas, panelNavegacion };
            lectura.objetosAMostrar = new[] { panelCajas };
        }
    }
}
