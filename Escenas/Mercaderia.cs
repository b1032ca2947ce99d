// Scene "Mercaderia": the list of articles, the forms that create, edit and delete them, and the
// log of what was done here. Children that the scripts reach by index are built in that order.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Escenas.Construir;
using static Escenas.Listados;

namespace Escenas
{
    /// <summary>
    /// Builds the Mercadería scene in the same three steps as the other scenes: scripts first on
    /// one object, then the UI that binds their methods, then each script's fields. It differs by
    /// adding Dolarizacion and by building both forms from the Campos table.
    /// </summary>
    public static class Mercaderia
    {
        // The row's Text children in MostrarMercaderia's order, each with its header.
        static readonly string[,] Columnas = {
            { "Codigo", "Código" }, { "Producto", "Producto" }, { "Precio", "Precio" }, { "Promocion", "Promoción" },
            { "Stock", "Stock" }, { "UnidadesVendidas", "U. vendidas" }, { "Fecha", "Fecha" },
            { "Proveedor", "Proveedor" }, { "Fabricante", "Fabricante" } };

        // The form's field groups in the order OpcionesPorMercaderia reads the edit panel.
        static readonly string[,] Campos = {
            { "Codigo", "Código" }, { "Nombre", "Producto" }, { "Precio", "Precio" }, { "Stock", "Stock" },
            { "Promocion", "Promoción" }, { "UnidadesVendidas", "Unidades vendidas" }, { "Fabricante", "Fabricante" },
            { "Proveedor", "Proveedor" }, { "Fecha", "Fecha de creación" } };

        public static void Construir()
        {
            var scripts = Objeto("Scripts");
            var db = scripts.AddComponent<ConexionDB>();
            var escena = scripts.AddComponent<CambiarEscena>();
            var registros = scripts.AddComponent<CreacionDeRegistros>();
            // Dolarizacion gets only the database and is used through OpcionesPorMercaderia, which
            // receives it as DolarizacionScript.
            var dolar = scripts.AddComponent<Dolarizacion>();
            var error = scripts.AddComponent<ErrorDuplicados>();
            var lectura = scripts.AddComponent<LecturaDeRegistros>();
            var generales = scripts.AddComponent<OpcionesGeneralesMercaderia>();
            var creacion = scripts.AddComponent<CreacionMercaderia>();
            var opciones = scripts.AddComponent<OpcionesPorMercaderia>();
            var mostrar = scripts.AddComponent<MostrarMercaderia>();

            var canvas = Lienzo("Mercadería", generales.MostrarOpcionesGenerales);
            var c = canvas.gameObject;
            // The content object and row template come back through out parameters and go to
            // MostrarMercaderia at the end as mercaderiaContainer and prefabMercaderia.
            var lista = Lista(c, "FilaMercaderia", Columnas, out var contenido, out var fila);
            var panelGenerales = OpcionesGenerales(c, "Crear mercadería", generales.CerrarPanelOpcionesGenerales);
            var panelOpciones = OpcionesDeFila(c, "PanelOpcionesMercaderia", "Opciones de la mercadería");

            var panelCrear = Panel("PanelCrearMercaderia", c, "Nueva mercadería");
            BotonConTexto("CerrarBtn", panelCrear, "Cerrar", creacion.CerrarPanelCrearMercaderia);
            var camposCrear = Objeto("Campos", panelCrear);
            // Every one of the nine create fields is given ValidarMercaderia; the Crear button
            // below starts non-interactable, with no handler here, and is handed to
            // CreacionMercaderia.
            var crear = Formulario(camposCrear, creacion.ValidarMercaderia);
            var crearBtn = BotonConTexto("CrearBtn", panelCrear, "Crear");
            crearBtn.interactable = false;

            var panelEditar = Panel("PanelEditarMercaderia", c, "Editar mercadería");
            BotonConTexto("CerrarBtn", panelEditar, "Cerrar", opciones.CerrarPanelEditarMercaderia);
            // The edit form passes null, so its fields are built with no validator; its Campos
            // object is not kept, unlike the create form's, which goes to IFSContainer.
            var editar = Formulario(Objeto("Campos", panelEditar), null);
            var confirmarBtn = BotonConTexto("ConfirmarBtn", panelEditar, "Confirmar");

            var panelEliminar = PanelEliminar(c, "PanelEliminarMercaderia", "Eliminar mercadería");
            PanelRegistros(lectura, db, c, "Registros de mercadería", lista, panelGenerales);
            PanelError(error, canvas);

            registros.DBScript = db;
            dolar.DBScript = db;

            generales.DBScript = db;
            generales.CambiarEscenaScript = escena;
            generales.CreacionMercaderiaScript = creacion;
            generales.LecturaDeRegistrosScript = lectura;
            generales.panelOpcionesGenerales = panelGenerales;

            creacion.DBScript = db;
            creacion.OpcionesGeneralesMercaderiaScript = generales;
            creacion.CreacionDeRegistrosScript = registros;
            creacion.ErrorDuplicadosScript = error;
            creacion.panelCrearMercaderia = panelCrear;
            // The indices follow Campos: 0 Código, 1 Producto, 2 Precio, 3 Stock, 4 Promoción, 5
            // Unidades vendidas, 6 Fabricante, 7 Proveedor, 8 Fecha. Reordering Campos would hand
            // each of these fields a different control.
            creacion.codigoIF = crear[0];
            creacion.nombreIF = crear[1];
            creacion.precioIF = crear[2];
            creacion.stockIF = crear[3];
            creacion.promocionIF = crear[4];
            creacion.uvendidasIF = crear[5];
            creacion.fabricanteIF = crear[6];
            creacion.proveedorIF = crear[7];
            creacion.fechaIF = crear[8];
            creacion.crearMercaderiaBtn = crearBtn;
            creacion.IFSContainer = camposCrear;
            // The cast holds because InputField is a Selectable in Unity's UI; the new list keeps
            // Campos order.
            creacion.selectables = crear.Cast<Selectable>().ToList();

            opciones.DBScript = db;
            opciones.CambiarEscenaScript = escena;
            opciones.CreacionDeRegistrosScript = registros;
            opciones.DolarizacionScript = dolar;
            opciones.ErrorDuplicadosScript = error;
            // The edit list also keeps Campos order, which OpcionesPorMercaderia reads by
            // position.
            opciones.selectables = editar.Cast<Selectable>().ToList();
            opciones.panelOpcionesMercaderia = panelOpciones;
            opciones.panelEditarMercaderia = panelEditar;
            opciones.confirmarEdicionBtn = confirmarBtn;
            opciones.panelEliminarMercaderia = panelEliminar;

            mostrar.DBScript = db;
            mostrar.OpcionesPorMercaderiaScript = opciones;
            mostrar.mercaderiaContainer = contenido;
            mostrar.prefabMercaderia = fila;
        }

        /// <summary>
        /// Builds one field group per Campos row, in table order, and returns the fields in that
        /// order; validar goes to every field, or to none when it is null.
        /// </summary>
        static InputField[] Formulario(GameObject campos, UnityAction validar)
        {
            // Campos is not in Columnas order (Stock comes before Promoción, and Fabricante before
            // Proveedor), so a form index and a row column index do not match. GetLength(0) counts
            // the rows, 9 here, giving one slot per field.
            var fields = new InputField[Campos.GetLength(0)];
            for (int i = 0; i < fields.Length; i++) fields[i] = CampoEnGrupo(campos, Campos[i, 0], Campos[i, 1], validar);
            return fields;
        }
    }
}
