// Parts that the scenes listing records with options per row share (Mercaderia, MediosDePago):
// the canvas with its title and options button, the list with its header and row prefab, the
// general options panel, the row options and delete panels, the log panel, the form fields and the
// duplicate-error prefab. Children that the scripts reach by index are built in that order.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Escenas.Construir;

namespace Escenas
{
    static class Listados
    {
        /// <summary>The canvas with the scene's title and the button that opens the general options.</summary>
        internal static Canvas Lienzo(string titulo, UnityAction opciones)
        {
            var canvas = Con<Canvas>("Canvas", null);
            Texto("Titulo", canvas.gameObject, titulo);
            BotonConTexto("OpcionesBtn", canvas.gameObject, "Opciones", opciones);
            return canvas;
        }

        /// <summary>The list under the canvas: a header of the columns and the container of the
        /// rows; the row prefab has a Text per column (name, header) and its options button last.</summary>
        internal static GameObject Lista(GameObject canvas, string nombreFila, string[,] columnas, out GameObject contenido, out GameObject fila)
        {
            var lista = Objeto("Lista", canvas);
            var encabezado = Objeto("Encabezado", lista);
            fila = Prefab(nombreFila);
            for (int i = 0; i < columnas.GetLength(0); i++)
            {
                Texto(columnas[i, 0], encabezado, columnas[i, 1]);
                Texto(columnas[i, 0], fila);
            }
            BotonConTexto("OpcionesBtn", fila, "Opciones");
            contenido = Objeto("Contenido", lista);
            return lista;
        }

        /// <summary>Buttons 3 close, 4 create, 5 logs, 6 back to Inicio.</summary>
        internal static GameObject OpcionesGenerales(GameObject canvas, string crear, UnityAction cerrar)
        {
            var panel = Panel("PanelOpcionesGenerales", canvas, "Opciones");
            Imagen("Separador", panel);
            BotonConTexto("CerrarBtn", panel, "Cerrar", cerrar);
            BotonConTexto("CrearBtn", panel, crear);
            BotonConTexto("RegistrosBtn", panel, "Ver registros");
            BotonConTexto("InicioBtn", panel, "Volver al inicio");
            return panel;
        }

        /// <summary>A row's options: buttons 3 close, 4 edit, 5 delete.</summary>
        internal static GameObject OpcionesDeFila(GameObject canvas, string nombre, string titulo)
        {
            var panel = Panel(nombre, canvas, titulo);
            Imagen("Separador", panel);
            BotonConTexto("CerrarBtn", panel, "Cerrar");
            BotonConTexto("EditarBtn", panel, "Editar");
            BotonConTexto("EliminarBtn", panel, "Eliminar");
            return panel;
        }

        /// <summary>The delete warning: 2 the message, buttons 4 delete, 5 cancel.</summary>
        internal static GameObject PanelEliminar(GameObject canvas, string nombre, string titulo)
        {
            var panel = Panel(nombre, canvas, titulo);
            Texto("Mensaje", panel);
            Imagen("Separador", panel);
            BotonConTexto("EliminarBtn", panel, "Eliminar");
            BotonConTexto("CancelarBtn", panel, "Cancelar");
            return panel;
        }

        /// <summary>The log panel with its close button, the row prefab (0 when, 1 what), and the
        /// list and general options hidden while it is shown.</summary>
        internal static void PanelRegistros(LecturaDeRegistros lectura, ConexionDB db, GameObject canvas, string titulo, GameObject lista, GameObject generales)
        {
            var panel = Panel("PanelRegistros", canvas, titulo);
            BotonConTexto("CerrarBtn", panel, "Cerrar", lectura.CerrarRegistros);
            var registro = Textos(Prefab("Registro"), "Cuando", "Descripcion");
            lectura.DBScript = db;
            lectura.registroEscenaContainer = panel;
            lectura.registrosContainer = Objeto("Contenido", panel);
            lectura.prefabRegistro = registro;
            lectura.objetosAOcultar = new[] { lista, generales };
            lectura.objetosAMostrar = new[] { lista };
        }

        /// <summary>The error prefab (1 title, 2 close button, 3 message), shown under the canvas.</summary>
        internal static void PanelError(ErrorDuplicados error, Canvas canvas)
        {
            var panel = Prefab("PanelError");
            Imagen("Fondo", panel);
            Texto("Titulo", panel);
            BotonConTexto("CerrarBtn", panel, "Cerrar");
            Texto("Mensaje", panel);
            error.prefabPanelError = panel;
            error.canvas = canvas;
        }

        /// <summary>A form's field: a group with the InputField as first child, then its label.</summary>
        internal static InputField CampoEnGrupo(GameObject campos, string nombre, string etiqueta, UnityAction validar = null)
        {
            var grupo = Objeto(nombre, campos);
            var campo = Campo(nombre + "IF", grupo);
            if (validar != null) campo.onValueChanged.AddPersistentListener(validar);
            Texto("Etiqueta", grupo, etiqueta);
            return campo;
        }
    }
}
