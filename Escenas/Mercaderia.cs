// Scene "Mercaderia": the list of articles, the forms that create, edit and delete them, and the
// log of what was done here. Children that the scripts reach by index are built in that order.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Escenas.Construir;

namespace Escenas
{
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
            var dolar = scripts.AddComponent<Dolarizacion>();
            var error = scripts.AddComponent<ErrorDuplicados>();
            var lectura = scripts.AddComponent<LecturaDeRegistros>();
            var generales = scripts.AddComponent<OpcionesGeneralesMercaderia>();
            var creacion = scripts.AddComponent<CreacionMercaderia>();
            var opciones = scripts.AddComponent<OpcionesPorMercaderia>();
            var mostrar = scripts.AddComponent<MostrarMercaderia>();

            var canvas = Con<Canvas>("Canvas", null);
            var c = canvas.gameObject;
            Texto("Titulo", c, "Mercadería");
            BotonConTexto("OpcionesBtn", c, "Opciones", generales.MostrarOpcionesGenerales);
            var lista = Objeto("Lista", c);
            var encabezado = Objeto("Encabezado", lista);
            var fila = Prefab("FilaMercaderia");
            for (int i = 0; i < Columnas.GetLength(0); i++)
            {
                Texto(Columnas[i, 0], encabezado, Columnas[i, 1]);
                Texto(Columnas[i, 0], fila);
            }
            BotonConTexto("OpcionesBtn", fila, "Opciones");
            var contenido = Objeto("Contenido", lista);

            var panelGenerales = Panel("PanelOpcionesGenerales", c, "Opciones");
            Imagen("Separador", panelGenerales);
            BotonConTexto("CerrarBtn", panelGenerales, "Cerrar", generales.CerrarPanelOpcionesGenerales);
            BotonConTexto("CrearBtn", panelGenerales, "Crear mercadería");
            BotonConTexto("RegistrosBtn", panelGenerales, "Ver registros");
            BotonConTexto("InicioBtn", panelGenerales, "Volver al inicio");

            var panelOpciones = Panel("PanelOpcionesMercaderia", c, "Opciones de la mercadería");
            Imagen("Separador", panelOpciones);
            BotonConTexto("CerrarBtn", panelOpciones, "Cerrar");
            BotonConTexto("EditarBtn", panelOpciones, "Editar");
            BotonConTexto("EliminarBtn", panelOpciones, "Eliminar");

            var panelCrear = Panel("PanelCrearMercaderia", c, "Nueva mercadería");
            BotonConTexto("CerrarBtn", panelCrear, "Cerrar", creacion.CerrarPanelCrearMercaderia);
            var camposCrear = Objeto("Campos", panelCrear);
            var crear = Formulario(camposCrear, creacion.ValidarMercaderia);
            var crearBtn = BotonConTexto("CrearBtn", panelCrear, "Crear");
            crearBtn.interactable = false;

            var panelEditar = Panel("PanelEditarMercaderia", c, "Editar mercadería");
            BotonConTexto("CerrarBtn", panelEditar, "Cerrar", opciones.CerrarPanelEditarMercaderia);
            var editar = Formulario(Objeto("Campos", panelEditar), null);
            var confirmarBtn = BotonConTexto("ConfirmarBtn", panelEditar, "Confirmar");

            var panelEliminar = Panel("PanelEliminarMercaderia", c, "Eliminar mercadería");
            Texto("Mensaje", panelEliminar);
            Imagen("Separador", panelEliminar);
            BotonConTexto("EliminarBtn", panelEliminar, "Eliminar");
            BotonConTexto("CancelarBtn", panelEliminar, "Cancelar");

            var panelRegistros = Panel("PanelRegistros", c, "Registros de mercadería");
            BotonConTexto("CerrarBtn", panelRegistros, "Cerrar", lectura.CerrarRegistros);
            var registrosContenido = Objeto("Contenido", panelRegistros);
            var registro = Prefab("Registro");
            Texto("Cuando", registro);
            Texto("Descripcion", registro);

            var panelError = Prefab("PanelError");
            Imagen("Fondo", panelError);
            Texto("Titulo", panelError);
            BotonConTexto("CerrarBtn", panelError, "Cerrar");
            Texto("Mensaje", panelError);

            registros.DBScript = db;
            dolar.DBScript = db;
            error.prefabPanelError = panelError;
            error.canvas = canvas;

            lectura.DBScript = db;
            lectura.registroEscenaContainer = panelRegistros;
            lectura.registrosContainer = registrosContenido;
            lectura.prefabRegistro = registro;
            lectura.objetosAOcultar = new[] { lista, panelGenerales };
            lectura.objetosAMostrar = new[] { lista };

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
            creacion.selectables = crear.Cast<Selectable>().ToList();

            opciones.DBScript = db;
            opciones.CambiarEscenaScript = escena;
            opciones.CreacionDeRegistrosScript = registros;
            opciones.DolarizacionScript = dolar;
            opciones.ErrorDuplicadosScript = error;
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

        /// <summary>One group per field, each with its InputField as first child and its label.</summary>
        static InputField[] Formulario(GameObject campos, UnityAction validar)
        {
            var fields = new InputField[Campos.GetLength(0)];
            for (int i = 0; i < fields.Length; i++)
            {
                var grupo = Objeto(Campos[i, 0], campos);
                fields[i] = Campo(Campos[i, 0] + "IF", grupo);
                if (validar != null) fields[i].onValueChanged.AddPersistentListener(validar);
                Texto("Etiqueta", grupo, Campos[i, 1]);
            }
            return fields;
        }

        static GameObject Panel(string nombre, GameObject padre, string titulo)
        {
            var panel = Objeto(nombre, padre, false);
            Imagen("Fondo", panel);
            Texto("Titulo", panel, titulo);
            return panel;
        }

        static Button BotonConTexto(string nombre, GameObject padre, string etiqueta, UnityAction alClic = null)
        {
            var boton = Boton(nombre, padre, alClic);
            Texto("Etiqueta", boton.gameObject, etiqueta);
            return boton;
        }
    }
}
