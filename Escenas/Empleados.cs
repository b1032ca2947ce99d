// The Empleados scene: the list of employees (MostrarEmpleados) with each one's options panel,
// contact card, edit form and delete warning; the form that creates one (CreacionDeEmpleado); the
// general options (OpcionesGeneralesEmpleados) and the scene's log (LecturaDeRegistros).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Escenas.Construir;

namespace Escenas
{
    public static class Empleados
    {
        /// <summary>
        /// Builds the scene from one Scripts object whose components all share the single
        /// ConexionDB added first. Then it builds the canvas with the main view and its panels.
        /// Last it sets the references each script needs. Buttons are bound to methods while they
        /// are created, before those references exist.
        /// </summary>
        public static void Construir()
        {
            var scripts = Objeto("Scripts");
            // This single connection goes to CreacionDeRegistros, MostrarEmpleados,
            // CreacionDeEmpleado, OpcionesGeneralesEmpleados and LecturaDeRegistros below.
            var db = scripts.AddComponent<ConexionDB>();
            var cambiar = scripts.AddComponent<CambiarEscena>();
            var hasheo = scripts.AddComponent<HasheoDeContrasena>();
            var visibilidad = scripts.AddComponent<VisibilidadContrasena>();
            var registros = scripts.AddComponent<CreacionDeRegistros>();
            var errores = scripts.AddComponent<ErrorDuplicados>();
            var mostrar = scripts.AddComponent<MostrarEmpleados>();
            var creacion = scripts.AddComponent<CreacionDeEmpleado>();
            var generales = scripts.AddComponent<OpcionesGeneralesEmpleados>();
            var lectura = scripts.AddComponent<LecturaDeRegistros>();

            // Every panel is parented to this Canvas. It also goes to ErrorDuplicados together
            // with the error panel template.
            var canvas = Con<Canvas>("Canvas", null);
            var principal = Objeto("Principal", canvas.gameObject);
            Texto("Titulo", principal, "Empleados");
            Boton("BotonOpciones", principal, generales.MostrarOpcionesGenerales);
            var lista = Objeto("Lista", principal);

            // General options: children 4, 5 and 6 are bound by OpcionesGeneralesEmpleados.
            var opcionesGenerales = Panel("PanelOpcionesGenerales", canvas.gameObject, "Opciones");
            Texto("Descripcion", opcionesGenerales, "¿Qué querés hacer?");
            Boton("BotonCerrar", opcionesGenerales, generales.CerrarPanelOpcionesGenerales);
            // Crear, Registros and Volver get no listener here. Their position, not their name, is
            // what gets bound, so inserting a child before them shifts every binding.
            Boton("BotonCrear", opcionesGenerales);
            Boton("BotonRegistros", opcionesGenerales);
            Boton("BotonVolver", opcionesGenerales);

            // One employee's options: children 4, 5 and 6 are bound by MostrarEmpleados.
            var opciones = Panel("PanelOpcionesEmpleado", canvas.gameObject, "Opciones del empleado");
            Texto("Descripcion", opciones, "Elegí una opción.");
            Boton("BotonCerrar", opciones, mostrar.CerrarPanelOpciones);
            // The same holds for these three: DatosPersonales, Editar and Eliminar are reached by
            // index.
            Boton("BotonDatosPersonales", opciones);
            Boton("BotonEditar", opciones);
            Boton("BotonEliminar", opciones);

            // Contact card: 1 full name, 2 back, 3 the data (0 join date, 1 DNI, 2 email, 3 phone).
            var contacto = Panel("PanelContactoEmpleado", canvas.gameObject);
            Texto("NombreCompleto", contacto);
            Boton("BotonVolver", contacto);
            Textos(Objeto("Datos", contacto), "FechaIngreso", "Dni", "Email", "Telefono");

            // The create form starts hidden. It is made with Objeto rather than Panel, so it has
            // no background or title children of its own.
            var crear = Objeto("PanelCrearEmpleado", canvas.gameObject, false);
            Texto("Titulo", crear, "Nuevo empleado");
            Boton("BotonCerrar", crear, creacion.CerrarPanelCrearEmpleado);
            // The form container is discarded here; only the list of controls is used.
            var camposCrear = Formulario(crear, out _);
            // camposCrear[5] is the password InputField, so its parent is the "Contrasena" row and
            // the eye button is placed beside the field. The edit form gets no such button.
            Boton("BotonOjo", camposCrear[5].transform.parent.gameObject, creacion.ToggleMostrarContrasena);
            // The error text starts empty and inactive and reaches CreacionDeEmpleado as errorTxt.
            var errorTxt = Texto("ErrorTxt", crear, "", false);
            var crearBtn = Boton("BotonCrear", crear);

            var editar = Objeto("PanelEditarEmpleado", canvas.gameObject, false);
            Texto("Titulo", editar, "Editar empleado");
            Boton("BotonCerrar", editar, mostrar.CerrarPanelEditarEmpleado);
            // The edit form keeps its container, since MostrarEmpleados receives that container's
            // transform as formularioEdicionContainer.
            var camposEditar = Formulario(editar, out var formularioEdicion);
            var confirmarEdicion = Boton("BotonConfirmar", editar);

            // Delete warning: 2 the message, 4 confirm, 5 cancel.
            var eliminar = Panel("PanelEliminarEmpleado", canvas.gameObject, "Eliminar empleado");
            Texto("Aviso", eliminar);
            Imagen("Icono", eliminar);
            Boton("BotonConfirmar", eliminar);
            Boton("BotonCancelar", eliminar);

            // The log view starts hidden. Its back button already calls
            // LecturaDeRegistros.CerrarRegistros.
            var vistaRegistros = Objeto("Registros", canvas.gameObject, false);
            Texto("Titulo", vistaRegistros, "Registros de empleados");
            Boton("BotonVolver", vistaRegistros, lectura.CerrarRegistros);
            var listaRegistros = Objeto("Lista", vistaRegistros);

            registros.DBScript = db;
            // ErrorDuplicados gets the panel built by PanelError as prefabPanelError, rather than
            // an object taken from this scene tree.
            errores.prefabPanelError = PanelError();
            errores.canvas = canvas;

            mostrar.DBScript = db;
            mostrar.CambiarEscenaScript = cambiar;
            mostrar.HasheoDeContrasenaScript = hasheo;
            mostrar.CreacionDeRegistrosScript = registros;
            mostrar.ErrorDuplicadosScript = errores;
            mostrar.empleadosContainer = lista;
            mostrar.prefabEmpleado = PrefabEmpleado();
            // The whole control list goes in as selectables, and then each control is assigned by
            // index.
            mostrar.selectables = camposEditar;
            mostrar.panelOpcionesEmpleados = opciones;
            mostrar.panelContactoEmpleado = contacto;
            mostrar.panelEditarEmpleado = editar;
            mostrar.formularioEdicionContainer = formularioEdicion.transform;
            mostrar.editarEmpleadoBtn = confirmarEdicion;
            // The casts rely on Formulario's order. Index 2 is the only Dropdown, so casting any
            // other index to Dropdown, or index 2 to InputField, throws InvalidCastException.
            mostrar.nombreIF = (InputField)camposEditar[0];
            mostrar.apellidoIF = (InputField)camposEditar[1];
            mostrar.puestoDropdown = (Dropdown)camposEditar[2];
            mostrar.emailIF = (InputField)camposEditar[3];
            mostrar.comisionIF = (InputField)camposEditar[4];
            mostrar.contrasenaIF = (InputField)camposEditar[5];
            mostrar.dniIF = (InputField)camposEditar[6];
            mostrar.ventaHistoricaIF = (InputField)camposEditar[7];
            // Index 8 is the join-date field, named ingresoIF here and fechaDeIngresoIF in
            // CreacionDeEmpleado.
            mostrar.ingresoIF = (InputField)camposEditar[8];
            mostrar.telefonoIF = (InputField)camposEditar[9];
            mostrar.panelEliminarEmpleado = eliminar;

            creacion.DBScript = db;
            // CreacionDeEmpleado gets OpcionesGeneralesEmpleados here, and
            // OpcionesGeneralesEmpleados gets CreacionDeEmpleado back below, so each refers to the
            // other.
            creacion.OpcionesGeneralesEmpleadosScript = generales;
            creacion.HasheoContrasenaScript = hasheo;
            creacion.VisibilidadContrasenaScript = visibilidad;
            creacion.CreacionDeRegistrosScript = registros;
            creacion.ErrorDuplicadosScript = errores;
            creacion.panelCrearEmpleado = crear;
            creacion.nombreIF = (InputField)camposCrear[0];
            creacion.apellidoIF = (InputField)camposCrear[1];
            creacion.puestoDropdown = (Dropdown)camposCrear[2];
            creacion.emailIF = (InputField)camposCrear[3];
            creacion.comisionIF = (InputField)camposCrear[4];
            creacion.contrasenaIF = (InputField)camposCrear[5];
            creacion.dniIF = (InputField)camposCrear[6];
            creacion.ventaHistoricaIF = (InputField)camposCrear[7];
            creacion.fechaDeIngresoIF = (InputField)camposCrear[8];
            creacion.telefonoIF = (InputField)camposCrear[9];
            creacion.crearEmpleadoBtn = crearBtn;
            creacion.errorTxt = errorTxt;
            creacion.selectables = camposCrear;

            generales.DBScript = db;
            generales.CambiarEscenaScript = cambiar;
            generales.CreacionDeEmpleadoScript = creacion;
            generales.LecturaDeRegistrosScript = lectura;
            generales.panelOpcionesGenerales = opcionesGenerales;

            lectura.DBScript = db;
            lectura.registroEscenaContainer = vistaRegistros;
            lectura.registrosContainer = listaRegistros;
            lectura.prefabRegistro = PrefabRegistro();
            // The main view is in both arrays, while the general options panel appears only in the
            // hide list.
            lectura.objetosAOcultar = new[] { principal, opcionesGenerales };
            lectura.objetosAMostrar = new[] { principal };
        }

        /// <summary>The employee form, one row per field in the order MostrarEmpleados reads the
        /// edit form: 0 name, 1 surname, 2 role, 3 email, 4 commission, 5 password, 6 DNI,
        /// 7 sales total, 8 join date, 9 phone; each row holds its control as child 0.</summary>
        static List<Selectable> Formulario(GameObject panel, out GameObject formulario)
        {
            // Rows are created in the array's order, one control each, so a row's position in
            // campos equals its position in the array: "Contrasena" is the sixth name and lands at
            // index 5.
            formulario = Objeto("Formulario", panel);
            var campos = new List<Selectable>();
            foreach (var fila in new[] { "Nombre", "Apellido", "Puesto", "Email", "Comision", "Contrasena", "Dni", "VentaHistorica", "FechaIngreso", "Telefono" })
            {
                var go = Objeto(fila, formulario);
                // The role row is the only one holding a Dropdown, with three fixed options. The
                // continue skips the InputField setup below.
                if (fila == "Puesto")
                {
                    campos.Add(Desplegable("PuestoDropdown", go, "Vendedor@", "Encargad@", "Dueñ@"));
                    continue;
                }
                // Each field is named after its row plus "IF", for example "DniIF".
                var campo = Campo(fila + "IF", go);
                // The Password content type masks the typed characters in the field.
                if (fila == "Contrasena") campo.contentType = InputField.ContentType.Password;
                // Only the email field gets a placeholder, created as a child of the field itself.
                if (fila == "Email") campo.placeholder = Texto("Placeholder", campo.gameObject, "...");
                campos.Add(campo);
            }
            return campos;
        }

        static GameObject PrefabEmpleado()
        {
            // The info button is added after the five texts, so it follows them in the prefab.
            var prefab = Textos(Prefab("Empleado"), "Nombre", "Apellido", "Puesto", "VentaHistorica", "Comision");
            Boton("BotonInfo", prefab);
            return prefab;
        }

        /// <summary>A log line (0 when, 1 what), for LecturaDeRegistros.</summary>
        static GameObject PrefabRegistro() => Textos(Prefab("Registro"), "Cuando", "Texto");
    }
}
