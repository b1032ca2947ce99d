// Scene "MediosDePago": the list of payment methods, the forms that create, edit and delete them,
// and the log of what was done here. Children that the scripts reach by index are built in that
// order.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Escenas.Construir;

namespace Escenas
{
    public static class MediosDePago
    {
        // The row's Text children in MostrarMedios' order, each with its header.
        static readonly string[,] Columnas = {
            { "Medio", "Medio de pago" }, { "Cuotas", "Cuotas" }, { "Estado", "Estado" },
            { "Detalles", "Detalles" }, { "Fecha", "Fecha" } };

        static readonly string[] Estados = { "Habilitado", "Deshabilitado" };
        static readonly string[] Cuotas = { "No", "Sí" };

        public static void Construir()
        {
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

            var canvas = Con<Canvas>("Canvas", null);
            var c = canvas.gameObject;
            Texto("Titulo", c, "Medios de pago");
            BotonConTexto("OpcionesBtn", c, "Opciones", generales.MostrarOpcionesGenerales);
            var lista = Objeto("Lista", c);
            var encabezado = Objeto("Encabezado", lista);
            var fila = Prefab("FilaMedio");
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
            BotonConTexto("CrearBtn", panelGenerales, "Crear medio de pago");
            BotonConTexto("RegistrosBtn", panelGenerales, "Ver registros");
            BotonConTexto("InicioBtn", panelGenerales, "Volver al inicio");

            var panelOpciones = Panel("PanelOpcionesMdpago", c, "Opciones del medio de pago");
            Imagen("Separador", panelOpciones);
            BotonConTexto("CerrarBtn", panelOpciones, "Cerrar");
            BotonConTexto("EditarBtn", panelOpciones, "Editar");
            BotonConTexto("EliminarBtn", panelOpciones, "Eliminar");

            // Both forms: five groups, each with its control as first child (the edit panel reads
            // them by index: name, cuotas, estado, details, date).
            var panelCrear = Panel("PanelCrearMedio", c, "Nuevo medio de pago");
            BotonConTexto("CerrarBtn", panelCrear, "Cerrar", creacion.CerrarPanelCrearMedio);
            var camposCrear = Objeto("Campos", panelCrear);
            var nombre = CampoEnGrupo(camposCrear, "Nombre", "Nombre", creacion.ValidarNombre);
            var cuotas = DesplegableEnGrupo(camposCrear, "Cuotas", "Cuotas", Cuotas);
            var estado = DesplegableEnGrupo(camposCrear, "Estado", "Estado", Estados);
            var detalles = CampoEnGrupo(camposCrear, "Detalles", "Detalles");
            var fecha = CampoEnGrupo(camposCrear, "Fecha", "Fecha de creación");
            var crearBtn = BotonConTexto("CrearBtn", panelCrear, "Crear");
            crearBtn.interactable = false;

            var panelEditar = Panel("PanelEditarMedioDePago", c, "Editar medio de pago");
            BotonConTexto("CerrarBtn", panelEditar, "Cerrar", opciones.CerrarPanelEditarMedioDePago);
            var camposEditar = Objeto("Campos", panelEditar);
            var editar = new List<Selectable> {
                CampoEnGrupo(camposEditar, "Nombre", "Nombre"),
                DesplegableEnGrupo(camposEditar, "Cuotas", "Cuotas", Cuotas),
                DesplegableEnGrupo(camposEditar, "Estado", "Estado", Estados),
                CampoEnGrupo(camposEditar, "Detalles", "Detalles"),
                CampoEnGrupo(camposEditar, "Fecha", "Fecha de creación") };
            var confirmarBtn = BotonConTexto("ConfirmarBtn", panelEditar, "Confirmar");

            var panelEliminar = Panel("PanelEliminarMedioDePago", c, "Eliminar medio de pago");
            Texto("Mensaje", panelEliminar);
            Imagen("Separador", panelEliminar);
            BotonConTexto("EliminarBtn", panelEliminar, "Eliminar");
            BotonConTexto("CancelarBtn", panelEliminar, "Cancelar");

            var panelRegistros = Panel("PanelRegistros", c, "Registros de medios de pago");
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
            creacion.IFSContainer = camposCrear;
            creacion.selectables = new List<Selectable> { nombre, cuotas, estado, detalles, fecha };

            opciones.DBScript = db;
            opciones.CambiarEscenaScript = escena;
            opciones.CreacionDeRegistrosScript = registros;
            opciones.ErrorDuplicadosScript = error;
            opciones.selectables = editar;
            opciones.panelOpcionesMdpago = panelOpciones;
            opciones.panelEditarMedioDePago = panelEditar;
            opciones.confirmarEdicionBtn = confirmarBtn;
            opciones.panelEliminarMedioDePago = panelEliminar;

            mostrar.DBScript = db;
            mostrar.CambiarEscenaScript = escena;
            mostrar.OpcionesPrefabScript = opciones;
            mostrar.mdpagoContainer = contenido;
            mostrar.prefabMdpago = fila;
        }

        static InputField CampoEnGrupo(GameObject campos, string nombre, string etiqueta, UnityAction validar = null)
        {
            var grupo = Objeto(nombre, campos);
            var campo = Campo(nombre + "IF", grupo);
            if (validar != null) campo.onValueChanged.AddPersistentListener(validar);
            Texto("Etiqueta", grupo, etiqueta);
            return campo;
        }

        static Dropdown DesplegableEnGrupo(GameObject campos, string nombre, string etiqueta, string[] opciones)
        {
            var grupo = Objeto(nombre, campos);
            var desplegable = Desplegable(nombre + "Dropdown", grupo, opciones);
            Texto("Etiqueta", grupo, etiqueta);
            return desplegable;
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
