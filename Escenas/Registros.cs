// The scene "Registros": the activity log, every entry as when / what / where, with the place
// filters, the date order and the reset; the options panel with the deletion of every entry and
// the way back to Inicio. The scripts sit on the object "Scripts".
using static Escenas.Construir;

namespace Escenas
{
    /// <summary>
    /// Builds the log scene. Unlike the other scenes, it gives each script that uses the database
    /// its own ConexionDB, added to the object that script sits on, instead of one connection
    /// shared by all.
    /// </summary>
    public static class Registros
    {
        public static void Construir()
        {
            var scripts = Objeto("Scripts");
            var cambiarEscena = scripts.AddComponent<CambiarEscena>();
            var creacionRegistros = Con<CreacionDeRegistros>("CreacionDeRegistros", scripts);
            // The connection is added through the script's own gameObject, so it sits beside this
            // script wherever Con placed it; CreacionDeRegistros, EliminacionRegistros and
            // LecturaRegistrosGenerales each get a separate ConexionDB.
            creacionRegistros.DBScript = creacionRegistros.gameObject.AddComponent<ConexionDB>();
            var eliminacion = Con<EliminacionRegistros>("EliminacionRegistros", scripts);
            eliminacion.DBScript = eliminacion.gameObject.AddComponent<ConexionDB>();
            eliminacion.CambiarEscenaScript = cambiarEscena;
            eliminacion.CreacionDeRegistrosScript = creacionRegistros;
            // OpcionesRegistrosGenerales gets no connection of its own; at the end it is given
            // EliminacionRegistros and CambiarEscena.
            var opciones = Con<OpcionesRegistrosGenerales>("OpcionesRegistrosGenerales", scripts);
            var lectura = Con<LecturaRegistrosGenerales>("LecturaRegistrosGenerales", scripts);
            lectura.DBScript = lectura.gameObject.AddComponent<ConexionDB>();

            Texto("Titulo", null, "REGISTROS");

            // The place buttons pass their own name, as FiltrarRegistrosGenerales reads it.
            var filtros = Objeto("Filtros");
            // The array holds pairs of object name and label: even positions hold the name that is
            // passed to the filter, odd positions the text shown. For example, positions 2 and 3
            // make a button named Mercaderia that shows Mercadería.
            var lugares = new[] { "MediosDePago", "Medios de pago", "Mercaderia", "Mercadería", "Cajas", "Cajas", "Empleados", "Empleados", "Mayoristas", "Mayoristas", "Opciones", "Opciones" };
            // The loop steps by two, so the array length must stay even, or lugares[i + 1] runs
            // past the end on the last pass.
            for (int i = 0; i < lugares.Length; i += 2)
            {
                // The value is copied into a local declared inside the loop so each lambda
                // captures its own value. A for loop's i is one shared variable, so a lambda
                // reading lugares[i] would see i as 12 after the loop and go out of range.
                string lugar = lugares[i];
                BotonConTexto(lugar, filtros, lugares[i + 1], () => lectura.FiltrarRegistrosGenerales(lugar));
            }
            // The date buttons get no handler here; LecturaRegistrosGenerales receives them as
            // fechaASCBtn and fechaDESCBtn.
            lectura.fechaASCBtn = BotonConTexto("FechaASC", filtros, "Fecha ascendente");
            lectura.fechaDESCBtn = BotonConTexto("FechaDESC", filtros, "Fecha descendente");
            BotonConTexto("BotonReiniciar", filtros, "Reiniciar filtros", lectura.ReiniciarFiltros);

            Texto("Columnas", null, "CUÁNDO | QUIÉN Y QUÉ | DÓNDE");
            lectura.registrosContainer = Objeto("Registros");
            lectura.prefabRegistroGeneral = Prefab("RegistroGeneral");
            // The template's three texts follow the column header (Cuándo, Quién y qué, Dónde), so
            // each entry shows the time, the description and the place in that order.
            Textos(lectura.prefabRegistroGeneral, "Cuando", "Descripcion", "Donde");

            BotonConTexto("BotonOpciones", null, "Opciones", opciones.MostrarPanelOpciones);
            var panelOpciones = Objeto("PanelOpciones", null, false);
            Texto("Titulo", panelOpciones, "Opciones");
            BotonConTexto("BotonCerrar", panelOpciones, "Cerrar", opciones.CerrarPanelOpciones);
            Texto("TextoEliminar", panelOpciones, "Eliminar todos los registros del sistema.");
            Texto("TextoInicio", panelOpciones, "Volver al menú de inicio.");
            // Only the delete button is handed to the options script; BotonInicio below gets no
            // handler in this file.
            opciones.eliminarRegistrosBtn = BotonConTexto("BotonEliminarRegistros", panelOpciones, "Eliminar registros");
            BotonConTexto("BotonInicio", panelOpciones, "Inicio");

            var advertencia = Objeto("PanelAdvertenciaEliminarRegistros", null, false);
            Texto("Titulo", advertencia, "Eliminar registros");
            Texto("Mensaje", advertencia, "Se eliminarán todos los registros del sistema.");
            Texto("Aviso", advertencia, "Esta acción no se puede deshacer.");
            Texto("Pregunta", advertencia, "¿Eliminar los registros?");
            // Neither warning button gets a handler here; the whole panel goes to
            // OpcionesRegistrosGenerales as panelAdvertenciaEliminarRegistros.
            BotonConTexto("BotonConfirmar", advertencia, "Eliminar");
            BotonConTexto("BotonCancelar", advertencia, "Cancelar");

            opciones.CambiarEscenaScript = cambiarEscena;
            opciones.EliminacionRegistrosScript = eliminacion;
            opciones.panelOpcionesGenerales = panelOpciones;
            opciones.panelAdvertenciaEliminarRegistros = advertencia;
        }
    }
}
