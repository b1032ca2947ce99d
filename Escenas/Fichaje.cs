// The scene "Fichaje": the sales register. The sale screen (scanning, the rows, the totals bar,
// seller, payment and notes), the panels its scripts open, the scanned-row and log prefabs.
using UnityEngine;
using UnityEngine.UI;
using static Escenas.Construir;

namespace Escenas
{
    public static class Fichaje
    {
        /// <summary>
        /// Builds the register scene. All scripts sit on one Scripts object and share one
        /// ConexionDB. Next come the row and log templates, the sale screen, and the panels it
        /// opens, each created inactive. The scripts' references are set only at the end, so fields
        /// like fichaje.DBScript are filled once Construir returns.
        /// </summary>
        public static void Construir()
        {
            var scripts = Objeto("Scripts");
            var db = scripts.AddComponent<ConexionDB>();
            // The global:: qualifier is required because this builder class is also named Fichaje.
            // Without it, the name would resolve to Escenas.Fichaje, the static class, which
            // cannot be a component.
            var fichaje = scripts.AddComponent<global::Fichaje>();
            var info = scripts.AddComponent<InformacionDeVenta>();
            var calculos = scripts.AddComponent<CalculosTotales>();
            var unitario = scripts.AddComponent<DescuentoUnitario>();
            var global = scripts.AddComponent<DescuentoGlobal>();
            var mayorista = scripts.AddComponent<SeleccionDeMayorista>();
            var cierre = scripts.AddComponent<CierreDeVenta>();
            var multiples = scripts.AddComponent<MultiplesMediosdepago>();
            var cancelacion = scripts.AddComponent<CancelacionVenta>();
            var opciones = scripts.AddComponent<OpcionesGeneralesFichaje>();
            var comision = scripts.AddComponent<ComisionEquitativa>();
            var registros = scripts.AddComponent<LecturaDeRegistros>();
            var escena = scripts.AddComponent<CambiarEscena>();

            // The scanned row: children 0..7 read by index, 8 its options button.
            var fila = Textos(Prefab("ArticuloFichado"), "Codigo", "Producto", "PrecioUnitario", "Cantidad", "Subtotal", "DescuentoUnitario", "DescuentoGlobal", "Total");
            BotonConTexto("OpcionesBtn", fila, "...");
            // This component sits on the template itself. That same instance is what
            // DescuentoUnitario receives below, not a component on any scanned row.
            var datosFila = fila.AddComponent<PrefabArticuloFichado>();

            // The log line template has a "when" text and a description, and goes to
            // LecturaDeRegistros.
            var registro = Textos(Prefab("Registro"), "Cuando", "Descripcion");

            // The sale screen.
            var venta = Objeto("Venta");
            Texto("Titulo", venta, "Fichaje");
            // Editing the code field ends in a call to FicharArticulo. The quantity field has no
            // callback; it only carries the minimum-value component.
            var codigo = Campo("CodigoIF", venta, alTerminar: fichaje.FicharArticulo);
            var cantidad = Campo("CantidadIF", venta);
            cantidad.gameObject.AddComponent<ValorMinimoInputfield>();
            var articulos = Objeto("Articulos", venta);
            var totales = Objeto("Totales", venta);
            // The five totals texts are created in order: 0 units, 1 subtotal, 2 unit discounts, 3
            // global discounts, 4 total. CalculosTotales gets the whole array. CierreDeVenta gets
            // the Text of 0, 1, 2 and 4 only.
            var valores = new GameObject[5];
            string[] totalesNombres = { "Unidades", "Subtotal", "DescuentosUnitarios", "DescuentosGlobales", "Total" };
            for (int i = 0; i < valores.Length; i++) valores[i] = Texto(totalesNombres[i], totales).gameObject;
            // The seller and payment dropdowns are created with no options here. They go to
            // InformacionDeVenta.
            var vendedores = Desplegable("VendedorDropdown", venta);
            var mdPago = Desplegable("MedioDePagoDropdown", venta);
            var cuotas = Campo("CuotasIF", venta);
            cuotas.gameObject.AddComponent<ValorMinimoInputfield>();
            var observaciones = Campo("ObservacionesIF", venta);
            // These buttons are wired straight to script methods, so the bindings do not depend on
            // the references set further down.
            BotonConTexto("DescuentoGlobalBtn", venta, "Descuento global", global.MostrarPanelDescuentoGlobal);
            BotonConTexto("CerrarVentaBtn", venta, "Cerrar venta", cierre.MostrarPanelConfirmacionVenta);
            BotonConTexto("OpcionesBtn", venta, "Opciones", opciones.AbrirPanelOpcsGenerales);
            BotonConTexto("RegistrosBtn", venta, "Registros", registros.LeerRegistros);

            // The row's options, found by name by DescuentoUnitario.
            var opcionesArt = Objeto("PanelOpcionesArtFichado", activo: false);
            Texto("Titulo", opcionesArt, "Opciones del artículo");
            // The discount button has no listener here; it reaches Fichaje as
            // descuentoArticuloBtn.
            var descuentoArtBtn = BotonConTexto("DescuentoBtn", opcionesArt, "Descuento");
            BotonConTexto("CerrarBtn", opcionesArt, "Cerrar", () => fichaje.CerrarPanel(opcionesArt));

            // Both discount panels share one layout: a description, the current amount, an amount
            // field with its text, and a percentage field capped by ValorMaximoInputfield with its
            // text. Each ends with an Aplicar button with no listener and a close button bound to
            // its script.
            var panelUnitario = Objeto("PanelDescuentoIndividual", activo: false);
            Texto("Titulo", panelUnitario, "Descuento por artículo");
            unitario.descripcionDescuentoIndividualTxt = Texto("Descripcion", panelUnitario);
            unitario.subtotalActualTxt = Texto("SubtotalActual", panelUnitario);
            unitario.descuentoNumeroIF = Campo("DescuentoNumeroIF", panelUnitario);
            unitario.descuentoPesoTxt = Texto("DescuentoPesoTxt", panelUnitario);
            unitario.descuentoPorcentualIF = Campo("DescuentoPorcentualIF", panelUnitario);
            unitario.descuentoPorcentualIF.gameObject.AddComponent<ValorMaximoInputfield>();
            unitario.descuentoPorcentualTxt = Texto("DescuentoPorcentualTxt", panelUnitario);
            unitario.aplicarDescuentoBtn = BotonConTexto("AplicarBtn", panelUnitario, "Aplicar");
            BotonConTexto("CerrarBtn", panelUnitario, "Cerrar", unitario.CerrarPanelDescuento);

            var panelGlobal = Objeto("PanelDescuentoGlobal", activo: false);
            Texto("Titulo", panelGlobal, "Descuento global");
            global.descripcionDescuentoGlobalTxt = Texto("Descripcion", panelGlobal);
            global.totalActualTxt = Texto("TotalActual", panelGlobal);
            global.descuentoNumeroIF = Campo("DescuentoNumeroIF", panelGlobal);
            global.descuentoPesoTxt = Texto("DescuentoPesoTxt", panelGlobal);
            global.descuentoPorcentualIF = Campo("DescuentoPorcentualIF", panelGlobal);
            global.descuentoPorcentualIF.gameObject.AddComponent<ValorMaximoInputfield>();
            global.descuentoPorcentualTxt = Texto("DescuentoPorcentualTxt", panelGlobal);
            global.aplicarDescuentoBtn = BotonConTexto("AplicarBtn", panelGlobal, "Aplicar");
            BotonConTexto("CerrarBtn", panelGlobal, "Cerrar", global.CerrarPanelDescuentos);

            // Buttons 4, 5 and 6 are bound by OpcionesGeneralesFichaje by position.
            var panelOpciones = Panel("PanelOpcionesGenerales", null, "Opciones");
            Texto("Descripcion", panelOpciones, "Elegí una opción para esta venta.");
            BotonConTexto("CerrarBtn", panelOpciones, "Cerrar", opciones.CerrarPanelOpcsGenerales);
            BotonConTexto("MayoristaBtn", panelOpciones, "Mayorista");
            BotonConTexto("CancelarVentaBtn", panelOpciones, "Cancelar venta");
            BotonConTexto("InicioBtn", panelOpciones, "Ir a inicio");

            // Child 5 is the close button that SeleccionDeMayorista binds.
            var panelMayorista = Panel("PanelSeleccionMayorista", null, "Mayorista");
            Texto("Descripcion", panelMayorista, "Elegí el mayorista de esta venta.");
            var mayoristas = Desplegable("MayoristasDropdown", panelMayorista);
            // Each change of the dropdown's selection calls CondicionAplicarMayoristaBtn.
            mayoristas.onValueChanged.AddPersistentListener(mayorista.CondicionAplicarMayoristaBtn);
            var seleccionarBtn = BotonConTexto("SeleccionarBtn", panelMayorista, "Seleccionar");
            BotonConTexto("CerrarBtn", panelMayorista, "Cerrar");

            // Children 4 and 5: the buttons that CancelacionVenta and CierreDeVenta bind.
            var panelCancelar = PanelConfirmacion("PanelCancelarVenta", "Cancelar venta", "¿Cancelar la venta? No se guardará nada.", "Sí, cancelar");
            var panelCierre = PanelConfirmacion("PanelConfirmacionCierreVenta", "Cerrar venta", "¿Confirmar y registrar la venta?", "Confirmar");

            var panelMultiples = Objeto("PanelMultiplesPagos", activo: false);
            Texto("Titulo", panelMultiples, "Múltiples medios de pago");
            multiples.descripcionPanelTxt = Texto("Descripcion", panelMultiples);
            // The installment field names differ from orden ("SegundaCuotaIF", not
            // "SegundoCuotaIF"), so they are kept in an array of their own.
            string[] orden = { "Primer", "Segundo", "Tercer" }, cuotaNombres = { "PrimerCuotaIF", "SegundaCuotaIF", "TercerCuotaIF" };
            var desplegables = new Dropdown[orden.Length];
            var montos = new InputField[orden.Length];
            var cuotasMultiples = new InputField[orden.Length];
            // Each pass creates one row's dropdown, amount and installment field, so index i of
            // the three arrays belongs to one row. For i = 1 these are SegundoMdpagoDropdown,
            // SegundoMontoIF and SegundaCuotaIF.
            for (int i = 0; i < orden.Length; i++)
            {
                desplegables[i] = Desplegable(orden[i] + "MdpagoDropdown", panelMultiples);
                montos[i] = Campo(orden[i] + "MontoIF", panelMultiples);
                cuotasMultiples[i] = Campo(cuotaNombres[i], panelMultiples);
                cuotasMultiples[i].gameObject.AddComponent<ValorMinimoInputfield>();
            }
            // Aceptar and Cerrar get no listener here; they reach MultiplesMediosdepago as fields.
            multiples.aceptarBtn = BotonConTexto("AceptarBtn", panelMultiples, "Aceptar");
            multiples.cerrarPanelBtn = BotonConTexto("CerrarBtn", panelMultiples, "Cerrar");

            var panelAdvertencia = Objeto("PanelAdvertencia", activo: false);
            // PanelAdvertencia is a component on its own panel, holding its title, description and
            // close button. Fichaje reaches it as PanelAdvertenciaScript.
            var advertencia = panelAdvertencia.AddComponent<PanelAdvertencia>();
            advertencia.tituloPanel = Texto("Titulo", panelAdvertencia);
            advertencia.descripcionPanel = Texto("Descripcion", panelAdvertencia);
            advertencia.cerrarPanelBtn = BotonConTexto("CerrarBtn", panelAdvertencia, "Cerrar");

            // The register's logs, shown in place of the sale.
            var registrosEscena = Objeto("RegistrosCaja", activo: false);
            Texto("Titulo", registrosEscena, "Registros de la caja");
            var registrosLista = Objeto("Registros", registrosEscena);
            BotonConTexto("CerrarBtn", registrosEscena, "Volver", registros.CerrarRegistros);

            fichaje.DBScript = db;
            fichaje.CalculosTotalesScript = calculos;
            fichaje.DescuentoUnitarioScript = unitario;
            fichaje.DescuentoGlobalScript = global;
            fichaje.PanelAdvertenciaScript = advertencia;
            fichaje.codigoIF = codigo;
            fichaje.cantidadIF = cantidad;
            fichaje.bodyContainer = articulos;
            fichaje.prefabArticuloFichado = fila;
            fichaje.panelOpcionesArtFichado = opcionesArt;
            fichaje.descuentoArticuloBtn = descuentoArtBtn;

            info.DBScript = db;
            info.MultiplesMdpagoScript = multiples;
            info.CierreDeVentaScript = cierre;
            info.vendedoresDropdown = vendedores;
            info.mdPagoDropdown = mdPago;
            info.cuotasIF = cuotas;

            // Fichaje and CalculosTotales refer to each other. Fichaje got CalculosTotalesScript
            // above, and CalculosTotales gets FichajeScript here.
            calculos.FichajeScript = fichaje;
            calculos.valoresCalculos = valores;

            unitario.FichajeScript = fichaje;
            unitario.CalculosTotalesScript = calculos;
            // datosFila is the PrefabArticuloFichado on the row template itself.
            unitario.PrefabArticuloFichadoScript = datosFila;
            unitario.DescuentoGlobalScript = global;
            unitario.panelDescuentoIndividual = panelUnitario;

            global.FichajeScript = fichaje;
            global.CalculosTotalesScript = calculos;
            global.SeleccionDeMayoristaScript = mayorista;
            global.CierreDeVentaScript = cierre;
            global.panelDescuentoGlobal = panelGlobal;

            mayorista.DBScript = db;
            mayorista.CierreDeVentaScript = cierre;
            mayorista.CalculosTotalesScript = calculos;
            mayorista.FichajeScript = fichaje;
            mayorista.DescuentoGlobalScript = global;
            // The general options panel is shared: SeleccionDeMayorista, CancelacionVenta and
            // OpcionesGeneralesFichaje each receive it.
            mayorista.panelOpcionesGenerales = panelOpciones;
            mayorista.panelSeleccionMayorista = panelMayorista;
            mayorista.mayoristasDropdown = mayoristas;
            mayorista.seleccionarMayoristaBtn = seleccionarBtn;

            cierre.infoVentaScript = info;
            cierre.DBScript = db;
            cierre.CambiarEscenaScript = escena;
            cierre.MultiplesMdpagoScript = multiples;
            cierre.SeleccionDeMayoristaScript = mayorista;
            cierre.ComisionEquitativaScript = comision;
            // CierreDeVenta reads the totals bar directly through these Text components, taken
            // from the objects the loop above created.
            cierre.unidadesTxt = valores[0].GetComponent<Text>();
            cierre.subtotalTxt = valores[1].GetComponent<Text>();
            cierre.descuentoTxt = valores[2].GetComponent<Text>();
            cierre.totalTxt = valores[4].GetComponent<Text>();
            cierre.observacionesIF = observaciones;
            // This is the same Articulos object Fichaje gets as bodyContainer, so the closing sees
            // the rows that scanning adds.
            cierre.fichadosContainer = articulos;
            cierre.panelConfirmacionCierreVenta = panelCierre;

            multiples.CalculosTotalesScript = calculos;
            multiples.DBScript = db;
            multiples.InformacionDeVentaScript = info;
            multiples.CierreDeVentaScript = cierre;
            multiples.panelMultiplesPagos = panelMultiples;
            multiples.primerMdpagoDropdown = desplegables[0];
            multiples.segundoMdpagoDropdown = desplegables[1];
            multiples.tercerMdpagoDropdown = desplegables[2];
            multiples.primerMontoIF = montos[0];
            multiples.segundoMontoIF = montos[1];
            multiples.tercerMontoIF = montos[2];
            multiples.primerCuotaIF = cuotasMultiples[0];
            multiples.segundaCuotaIF = cuotasMultiples[1];
            multiples.tercerCuotaIF = cuotasMultiples[2];

            cancelacion.panelOpcionesGenerales = panelOpciones;
            cancelacion.panelCancelarVenta = panelCancelar;

            opciones.CambiarEscenaScript = escena;
            opciones.CancelacionVentaScript = cancelacion;
            opciones.SeleccionDeMayoristaScript = mayorista;
            opciones.panelOpcsGenerales = panelOpciones;

            // The commission script gets only the connection. CierreDeVenta reaches it through
            // ComisionEquitativaScript.
            comision.DBScript = db;

            registros.DBScript = db;
            registros.registroEscenaContainer = registrosEscena;
            registros.registrosContainer = registrosLista;
            registros.prefabRegistro = registro;
            // The sale screen is both the object hidden and the object shown.
            registros.objetosAOcultar = new[] { venta };
            registros.objetosAMostrar = new[] { venta };
        }

        /// <summary>A confirmation panel: 0 background, 1 icon, 2 title, 3 message, 4 the button
        /// that goes ahead, 5 the one that goes back (both bound by the scripts).</summary>
        static GameObject PanelConfirmacion(string nombre, string titulo, string mensaje, string aceptar)
        {
            // No parent is passed and the panel starts inactive. Its children are numbered from 0
            // by the order of the lines below.
            var panel = Objeto(nombre, activo: false);
            Imagen("Fondo", panel);
            Imagen("Icono", panel);
            Texto("Titulo", panel, titulo);
            Texto("Descripcion", panel, mensaje);
            // Only the confirm button's label comes from the argument. Neither button gets a
            // listener here.
            BotonConTexto("ConfirmarBtn", panel, aceptar);
            BotonConTexto("VolverBtn", panel, "Volver");
            return panel;
        }
    }
}
