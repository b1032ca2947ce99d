// Scene "MediosDePago": the list of payment methods, the forms that create, edit and delete them,
// and the log of what was done here. Children that the scripts reach by index are built in that
// order.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Escenas.Construir;
using static Escenas.Listados;

namespace Escenas
{
    /// <summary>
    /// Construir builds the whole scene in one call: it adds every script component to one Scripts
    /// object first, so their methods can be handed to buttons as callbacks while the UI is built,
    /// and only at the end fills each script's fields with the panels, controls and other scripts
    /// it works with.
    /// </summary>
    public static class MediosDePago
    {
        // The row's Text children in MostrarMedios' order, each with its header.
        static readonly string[,] Columnas = {
            { "Medio", "Medio de pago" }, { "Cuotas", "Cuotas" }, { "Estado", "Estado" },
            { "Detalles", "Detalles" }, { "Fecha", "Fecha" } };

        /// <summary>
        /// Both forms build their Estado dropdown from this array, so an option's position (0 for
        /// Habilitado, 1 for Deshabilitado) stands for the same state in the create panel and the
        /// edit panel.
        /// </summary>
        static readonly string[] Estados = { "Habilitado", "Deshabilitado" };
        /// <summary>
        /// Both Cuotas dropdowns share this array in the same way: position 0 is No and 1 is Sí.
        /// </summary>
        static readonly string[] Cuotas = { "No", "Sí" };

        public static void Construir()
        {
            // All nine scripts are components of this one object, so each can be handed to another
            // by reference in the wiring at the end.
            var scripts = Objeto("Scripts");
            var db = scripts.AddComponent<ConexionDB>();
            var escena = scripts.AddComponent<CambiarEscena>();
            var registros = scripts.AddComponent<CreacionDeRegistros>();
            var error = scripts.AddComponent<ErrorDuplicados>();
            var lectura = scripts.AddComponent<LecturaDeRegistros>();
            var generales = scripts.AddComponent<OpcionesGeneralesMdpago>();
            var creacion = scripts.AddComponent<CreacionMdepago>();
            var opciones = scripts.AddComponent<OpcionesPorPrefab>();
            var mostrar = scripts.AddComponent<MostrarMedios>();

            // MostrarOpcionesGenerales is bound as a method of the generales component added
            // above, which is why the scripts are created before any UI that calls them; the
            // component's fields are set only further down.
            var canvas = Lienzo("Medios de pago", generales.MostrarOpcionesGenerales);
            var c = canvas.gameObject;
            // The list's content object and row template come back through out parameters;
            // MostrarMedios receives them at the end as mdpagoContainer and prefabMdpago, and the
            // list itself goes to the log panel.
            var lista = Lista(c, "FilaMedio", Columnas, out var contenido, out var fila);
            var panelGenerales = OpcionesGenerales(c, "Crear medio de pago", generales.CerrarPanelOpcionesGenerales);
            var panelOpciones = OpcionesDeFila(c, "PanelOpcionesMdpago", "Opciones del medio de pago");

            // Both forms: five groups, each with its control as first child (the edit panel reads
            // them by index: name, cuotas, estado, details, date).
            var panelCrear = Panel("PanelCrearMedio", c, "Nuevo medio de pago");
            // The create panel is closed through CreacionMdepago, the same script that later gets
            // this panel as panelCrearMedio.
            BotonConTexto("CerrarBtn", panelCrear, "Cerrar", creacion.CerrarPanelCrearMedio);
            var camposCrear = Objeto("Campos", panelCrear);
            // Only the name field is given a validator; Cuotas, Estado, Detalles and Fecha are
            // built without one.
            var nombre = CampoEnGrupo(camposCrear, "Nombre", "Nombre", creacion.ValidarNombre);
            var cuotas = DesplegableEnGrupo(camposCrear, "Cuotas", "Cuotas", Cuotas);
            var estado = DesplegableEnGrupo(camposCrear, "Estado", "Estado", Estados);
            var detalles = CampoEnGrupo(camposCrear, "Detalles", "Detalles");
            var fecha = CampoEnGrupo(camposCrear, "Fecha", "Fecha de creación");
            var crearBtn = BotonConTexto("CrearBtn", panelCrear, "Crear");
            // Crear starts non-interactable and gets no click handler here; enabling and using it
            // is left to CreacionMdepago, which receives it as crearMedioBtn.
            crearBtn.interactable = false;

            var panelEditar = Panel("PanelEditarMedioDePago", c, "Editar medio de pago");
            // Unlike the create form, the edit panel is closed through OpcionesPorPrefab, which
            // also receives this panel.
            BotonConTexto("CerrarBtn", panelEditar, "Cerrar", opciones.CerrarPanelEditarMedioDePago);
            var camposEditar = Objeto("Campos", panelEditar);
            // The list is built in the same order as the create form's selectables, so position 2,
            // for example, is the Estado dropdown in both.
            var editar = new List<Selectable> {
                CampoEnGrupo(camposEditar, "Nombre", "Nombre"),
                DesplegableEnGrupo(camposEditar, "Cuotas", "Cuotas", Cuotas),
                DesplegableEnGrupo(camposEditar, "Estado", "Estado", Estados),
                CampoEnGrupo(camposEditar, "Detalles", "Detalles"),
                CampoEnGrupo(camposEditar, "Fecha", "Fecha de creación") };
            // No click handler is attached here; the button is handed to OpcionesPorPrefab as
            // confirmarEdicionBtn.
            var confirmarBtn = BotonConTexto("ConfirmarBtn", panelEditar, "Confirmar");

            var panelEliminar = PanelEliminar(c, "PanelEliminarMedioDePago", "Eliminar medio de pago");
            PanelRegistros(lectura, db, c, "Registros de medios de pago", lista, panelGenerales);
            PanelError(error, canvas);

            // CreacionDeRegistros needs only the database; the scripts that write log entries
            // reach it through their CreacionDeRegistrosScript fields.
            registros.DBScript = db;

            generales.DBScript = db;
            generales.CambiarEscenaScript = escena;
            generales.CreacionMdepagoScript = creacion;
            generales.LecturaDeRegistrosScript = lectura;
            generales.panelOpcionesGenerales = panelGenerales;

            creacion.DBScript = db;
            creacion.OpcionesGeneralesMdpagoScript = generales;
            creacion.CreacionDeRegistrosScript = registros;
            creacion.ErrorDuplicadosScript = error;
            creacion.panelCrearMedio = panelCrear;
            creacion.nombreIF = nombre;
            creacion.detallesIF = detalles;
            creacion.estadoDropdown = estado;
            creacion.cuotasDropdown = cuotas;
            creacion.fechaIF = fecha;
            creacion.crearMedioBtn = crearBtn;
            // IFSContainer is the Campos parent of the five groups, not a field, so code that
            // walks it finds groups whose first child is the control.
            creacion.IFSContainer = camposCrear;
            // These are the same five controls as the typed fields above, in form order: name,
            // cuotas, estado, details, date.
            creacion.selectables = new List<Selectable> { nombre, cuotas, estado, detalles, fecha };

            opciones.DBScript = db;
            opciones.CambiarEscenaScript = escena;
            opciones.CreacionDeRegistrosScript = registros;
            opciones.ErrorDuplicadosScript = error;
            opciones.selectables = editar;
            // The row options panel, the edit panel and the delete panel all go to this one
            // OpcionesPorPrefab, so the whole options, edit and delete flow for a row runs through
            // that script.
            opciones.panelOpcionesMdpago = panelOpciones;
            opciones.panelEditarMedioDePago = panelEditar;
            opciones.confirmarEdicionBtn = confirmarBtn;
            opciones.panelEliminarMedioDePago = panelEliminar;

            mostrar.DBScript = db;
            mostrar.CambiarEscenaScript = escena;
            mostrar.OpcionesPrefabScript = opciones;
            // Both values come from the out parameters of Lista.
            mostrar.mdpagoContainer = contenido;
            mostrar.prefabMdpago = fila;
        }

        /// <summary>
        /// Builds one form group: an object named after the field, holding the dropdown and then
        /// its label. The dropdown is created first so that it is the group's first child, which
        /// the edit panel's read by index depends on; creating the label first would make the
        /// dropdown the second child.
        /// </summary>
        static Dropdown DesplegableEnGrupo(GameObject campos, string nombre, string etiqueta, string[] opciones)
        {
            var grupo = Objeto(nombre, campos);
            // The control's name is the group name plus Dropdown; for example, Estado gives
            // EstadoDropdown.
            var desplegable = Desplegable(nombre + "Dropdown", grupo, opciones);
            Texto("Etiqueta", grupo, etiqueta);
            return desplegable;
        }
    }
}
