/*
 * Tests the Empleados scene on two seeded rows: an owner with a hashed password and a salesman
 * without one. It covers the list, the contact sheet, creating, editing and deleting, and the
 * scene's log. Paths are built from the Lista, Crear and Editar prefixes. Tipear turns each
 * "Row=value" into a type command for that form row's input field; a value holding '=' keeps only
 * its part before the next '='. Each write is checked in the stored Empleados row, the newest
 * Registros entry and the reloaded list. Required fields show up as buttons turning clickable or
 * not as fields are filled.
 */
using static Jugador;
using System;
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class EmpleadosTests
{
    /// <summary>
    /// The prefixes end in a slash so a row or child name can be appended directly.
    /// </summary>
    const string Lista = "Canvas/Principal/Lista/", Crear = "Canvas/PanelCrearEmpleado/", Editar = "Canvas/PanelEditarEmpleado/";

    /// <summary>The scene after the setup wizard: the owner as RegistroDeDueno stores it and a
    /// salesman as RegistroDeEmpleado stores it (no password).</summary>
    static Jugador Escena()
    {
        return new Jugador("Empleados", () =>
        {
            const string sql = "INSERT INTO Empleados (nombre, apellido, puesto, 'venta historica', 'fecha de ingreso', dni, email, telefono, contrasena, comision) VALUES (@0, @1, @2, @3, @4, @5, @6, @7, @8, @9)";
            // Venta historica 1234.5 is listed as 1234.50 and the commission 10.0 as 10, as the
            // first test shows.
            Jugador.Sql(sql, "Ana", "Pérez", "Dueñ@", 1234.5, "01/03/2026", "30111222", "ana@tienda.com", "3415550000", Hash("clave"), 10.0);
            Jugador.Sql(sql, "Luis", "Gómez", "Vendedor@", 0.0, "02/03/2026", "-", "-", "-", "", 5.0);
        });
    }

    /// <summary>
    /// Reads the first five columns, by index, of list row i.
    /// </summary>
    static string[] Fila(Jugador j, int i) => Enumerable.Range(0, 5).Select(c => j.Texto(Lista + i + "/" + c)).ToArray();

    /// <summary>
    /// Opens the creation form through the general options panel.
    /// </summary>
    static void AbrirCrear(Jugador j) => j.Ejecutar("click Canvas/Principal/BotonOpciones", "click Canvas/PanelOpcionesGenerales/BotonCrear");

    /// <summary>Types each "Fila=value" in the form's row of that name.</summary>
    static void Tipear(Jugador j, string panel, params string[] filas) =>
        j.Ejecutar(filas.Select(f => f.Split('=')).Select(f => $"type {panel}Formulario/{f[0]}/{f[0]}IF {f[1]}").ToArray());

    [Fact]
    public void LaListaMuestraATodosLosEmpleadosConElDuenoYElEmpleadoDelAsistente()
    {
        using (var j = Escena())
        {
            Assert.Equal(new[] { "Ana", "Pérez", "Dueñ@", "1234.50", "10" }, Fila(j, 0));
            Assert.Equal(new[] { "Luis", "Gómez", "Vendedor@", "0.00", "5" }, Fila(j, 1));
            // Checks the screen dump for the first row's info button being clickable.
            Assert.Contains(Lista + "Empleado(Clone)/BotonInfo: Button (clickable)", j.Pantalla(), StringComparison.Ordinal);
        }
    }

    [Fact]
    public void LosDatosPersonalesMuestranLaFichaYVolverLaCierra()
    {
        using (var j = Escena())
        {
            // Choosing personal data closes the options panel. The sheet shows the full name in
            // upper case, then fecha de ingreso, dni, email and telefono in that order.
            j.Ejecutar("click " + Lista + "0/BotonInfo", "click Canvas/PanelOpcionesEmpleado/BotonDatosPersonales");
            Assert.False(Activo(j, "Canvas/PanelOpcionesEmpleado"));
            Assert.Equal("ANA PÉREZ", j.Texto("Canvas/PanelContactoEmpleado/NombreCompleto"));
            Assert.Equal(new[] { "01/03/2026", "30111222", "ana@tienda.com", "3415550000" },
                Enumerable.Range(0, 4).Select(i => j.Texto("Canvas/PanelContactoEmpleado/Datos/" + i)));

            j.Ejecutar("click Canvas/PanelContactoEmpleado/BotonVolver");
            Assert.False(Activo(j, "Canvas/PanelContactoEmpleado"));
        }
    }

    [Fact]
    public void CrearUnVendedorPideNombreApellidoYComisionLoRegistraYRecarga()
    {
        using (var j = Escena())
        {
            AbrirCrear(j);
            Tipear(j, Crear, "Nombre=Eva", "Apellido=Ruiz");
            // Name and surname alone leave BotonCrear disabled. For a salesman the commission is
            // the third required field, and the password row stays hidden.
            Assert.False(Clicable(j, Crear + "BotonCrear"));
            Tipear(j, Crear, "Comision=7.5");
            Assert.True(Clicable(j, Crear + "BotonCrear"));
            Assert.False(Activo(j, Crear + "Formulario/Contrasena"));

            j.Ejecutar("click " + Crear + "BotonCrear", "");
            // The new row gets id 3 after the two seeded ones. A salesman is stored with venta
            // historica 0, "-" for email and dni, an empty password and the commission as typed.
            Assert.Equal(new[] { "Eva", "Ruiz", "Vendedor@", "0", "-", "-", "", "7.5" },
                Jugador.Filas("SELECT nombre, apellido, puesto, [venta historica], email, dni, contrasena, comision FROM Empleados WHERE id = 3")[0]);
            // The log names the actor "Anónimo" and quotes the full name in single quotes.
            Assert.Equal(new[] { "Anónimo", "registró al empleado", "'Eva Ruiz'", "Empleados" }, UltimoRegistro());
            Assert.False(Activo(j, Crear));
            Assert.Equal(new[] { "Eva", "Ruiz", "Vendedor@", "0.00", "7.5" }, Fila(j, 2));
        }
    }

    [Fact]
    public void EncargadoYDuenoPidenContrasenaYEmailYLaContrasenaSeGuardaHasheada()
    {
        using (var j = Escena())
        {
            AbrirCrear(j);
            Tipear(j, Crear, "Nombre=Eva", "Apellido=Ruiz", "Comision=3");
            // Index 2 of the role dropdown stores Dueñ@. It shows the password row and marks email
            // as required through its placeholder.
            j.Ejecutar("choose " + Crear + "Formulario/Puesto/PuestoDropdown 2", "");
            Assert.True(Activo(j, Crear + "Formulario/Contrasena"));
            Assert.Equal("Campo obligatorio...", j.Texto(Crear + "Formulario/Email/EmailIF/Placeholder"));
            Assert.False(Clicable(j, Crear + "BotonCrear"));
            // A password alone still leaves BotonCrear disabled until an email is typed as well.
            Tipear(j, Crear, "Contrasena=secreta");
            Assert.False(Clicable(j, Crear + "BotonCrear"));
            Tipear(j, Crear, "Email=eva@tienda.com");
            Assert.True(Clicable(j, Crear + "BotonCrear"));

            j.Ejecutar("click " + Crear + "BotonCrear", "");
            // The stored password is Hash("secreta"), not the typed text.
            Assert.Equal(new[] { "Dueñ@", "eva@tienda.com", Hash("secreta") }, Jugador.Filas("SELECT puesto, email, contrasena FROM Empleados WHERE id = 3")[0]);

            // Editing: a role other than Vendedor@ asks for email and password of two or more characters.
            j.Ejecutar("click " + Lista + "1/BotonInfo", "click Canvas/PanelOpcionesEmpleado/BotonEditar");
            // Luis's form opens valid as a salesman. Index 1 of the dropdown disables Confirmar
            // until email and password are filled, and a one-letter name disables it again.
            Assert.True(Clicable(j, Editar + "BotonConfirmar"));
            j.Ejecutar("choose " + Editar + "Formulario/Puesto/PuestoDropdown 1", "");
            Assert.True(Activo(j, Editar + "Formulario/Contrasena"));
            Assert.False(Clicable(j, Editar + "BotonConfirmar"));
            Tipear(j, Editar, "Email=luis@tienda.com", "Contrasena=clave");
            Assert.True(Clicable(j, Editar + "BotonConfirmar"));
            Tipear(j, Editar, "Nombre=L");
            Assert.False(Clicable(j, Editar + "BotonConfirmar"));
        }
    }

    [Fact]
    public void UnNombreYApellidoYaUsadosSeRechazanAlCrearYAlEditar()
    {
        using (var j = Escena())
        {
            AbrirCrear(j);
            // "ana" and "PÉREZ" still collide with Ana Pérez, so the comparison ignores case,
            // including the accented É.
            Tipear(j, Crear, "Nombre=ana", "Apellido=PÉREZ", "Comision=1");
            j.Ejecutar("click " + Crear + "BotonCrear");
            Assert.Equal("Error: Empleado duplicado", j.Texto("Canvas/PanelError(Clone)/Titulo"));
            // The error panel hides the form while it is open and brings it back when closed.
            Assert.False(Activo(j, Crear));
            j.Ejecutar("click Canvas/PanelError(Clone)/BotonCerrar");
            Assert.True(Activo(j, Crear));
            j.Ejecutar("click " + Crear + "BotonCerrar");

            j.Ejecutar("click " + Lista + "1/BotonInfo", "click Canvas/PanelOpcionesEmpleado/BotonEditar");
            Tipear(j, Editar, "Nombre=ANA", "Apellido=Pérez");
            j.Ejecutar("click " + Editar + "BotonConfirmar");
            Assert.Equal("Ya existe un empleado registrado con ese nombre y apellido.", j.Texto("Canvas/PanelError(Clone)/Mensaje"));
            // Luis's row was not renamed, and nothing was logged.
            Assert.Equal(2, Jugador.Filas("SELECT id FROM Empleados WHERE nombre IN ('Ana', 'Luis')").Count);
            Assert.Empty(Jugador.Filas("SELECT id FROM Registros"));
        }
    }

    [Fact]
    public void EditarLlenaElFormularioDesdeLaFilaGuardaRegistraYRecarga()
    {
        using (var j = Escena())
        {
            j.Ejecutar("click " + Lista + "1/BotonInfo", "click Canvas/PanelOpcionesEmpleado/BotonEditar");
            // Rows are read by index from their first child's InputField. A row without one falls
            // back to the caption of row 2's dropdown, so only row 2 may lack an InputField.
            Assert.Equal(new[] { "Luis", "Gómez", "Vendedor@", "-", "5", "", "-", "0.00", "02/03/2026", "-" },
                Enumerable.Range(0, 10).Select(i => j.En(Editar + "Formulario/" + i + "/0").GetComponent<InputField>()?.text
                    ?? j.En(Editar + "Formulario/2/0").GetComponent<Dropdown>().captionText.text));

            // Only the typed fields change: comision and telefono are saved, while nombre and
            // puesto stay as they were.
            Tipear(j, Editar, "Comision=6", "Telefono=3415551111");
            j.Ejecutar("click " + Editar + "BotonConfirmar", "");
            Assert.Equal(new[] { "Luis", "Vendedor@", "6", "3415551111" }, Jugador.Filas("SELECT nombre, puesto, comision, telefono FROM Empleados WHERE id = 2")[0]);
            Assert.Equal(new[] { "Anónimo", "editó al empleado", "'Luis Gómez'", "Empleados" }, UltimoRegistro());
            Assert.Equal("6", Fila(j, 1)[4]);

            // The password field opens with the stored hash: kept as is, and hashed only when retyped.
            j.Ejecutar("click " + Lista + "0/BotonInfo", "click Canvas/PanelOpcionesEmpleado/BotonEditar");
            Tipear(j, Editar, "Comision=7");
            j.Ejecutar("click " + Editar + "BotonConfirmar", "");
            Assert.Equal(new[] { "7", Hash("clave") }, Jugador.Filas("SELECT comision, contrasena FROM Empleados WHERE id = 1")[0]);
            j.Ejecutar("click " + Lista + "0/BotonInfo", "click Canvas/PanelOpcionesEmpleado/BotonEditar");
            Tipear(j, Editar, "Contrasena=nueva");
            j.Ejecutar("click " + Editar + "BotonConfirmar", "");
            Assert.Equal(Hash("nueva"), Jugador.Filas("SELECT contrasena FROM Empleados WHERE id = 1")[0][0]);
        }
    }

    [Fact]
    public void EliminarAvisaBorraRegistraYRecarga()
    {
        using (var j = Escena())
        {
            j.Ejecutar("click " + Lista + "1/BotonInfo", "click Canvas/PanelOpcionesEmpleado/BotonEliminar");
            // The warning names the employee in upper case, and the log then quotes that
            // upper-case form, unlike the edit log's 'Luis Gómez'.
            Assert.Equal("¿Eliminar permanentemente al empleado LUIS GÓMEZ?\nSe borrarán todos sus datos del sistema.", j.Texto("Canvas/PanelEliminarEmpleado/Aviso"));

            j.Ejecutar("click Canvas/PanelEliminarEmpleado/BotonConfirmar", "");
            // One employee and one list row remain after the reload.
            Assert.Single(Jugador.Filas("SELECT id FROM Empleados"));
            Assert.Equal(new[] { "Anónimo", "eliminó al empleado", "'LUIS GÓMEZ'", "Empleados" }, UltimoRegistro());
            Assert.Equal(1, j.En("Canvas/Principal/Lista").transform.childCount);
        }
    }

    [Fact]
    public void LosRegistrosSonLosDeEmpleadosYVolverPideLaEscenaInicio()
    {
        using (var j = Escena())
        {
            // One entry is for Empleados and one for Mayoristas. Only the first is listed, as
            // persona, accion and objetivo joined by spaces.
            Jugador.Sql("INSERT INTO Registros (persona, accion, objetivo, cuando, donde) VALUES ('Ana', 'registró al empleado', '''Luis Gómez''', '02/03/2026 - 10:00:00 AM', 'Empleados'), ('Ana', 'creó al mayorista', '''Sol''', '-', 'Mayoristas')");
            j.Ejecutar("click Canvas/Principal/BotonOpciones", "click Canvas/PanelOpcionesGenerales/BotonRegistros");
            Assert.False(Activo(j, "Canvas/Principal"));
            Assert.Equal(1, j.En("Canvas/Registros/Lista").transform.childCount);
            Assert.Equal("Ana registró al empleado 'Luis Gómez'", j.Texto("Canvas/Registros/Lista/0/Texto"));

            j.Ejecutar("click Canvas/Registros/BotonVolver");
            Assert.True(Activo(j, "Canvas/Principal"));
            Assert.False(Activo(j, "Canvas/Registros"));

            // BotonVolver in the general options leaves for the Inicio scene.
            j.Ejecutar("click Canvas/Principal/BotonOpciones", "click Canvas/PanelOpcionesGenerales/BotonVolver");
            Assert.Equal("Inicio", Jugador.Escena);
        }
    }
}
