/*
 * Exercises the payment-methods scene: the list built from MediosDePago, the create, edit and
 * delete panels, the log panel and the duplicate-name checks. Medios turns row arrays into a setup
 * action that the Jugador runs before the scene loads. Tabla reads the table back in id order, and
 * Fila reads one displayed row, whose children come in a different order from the table's columns.
 * Every change is also checked against the last log entry and the reloaded list.
 */
using static Jugador;
using System;
using static System.StringComparison;
using System.Linq;
using Xunit;

public class MediosDePagoTests
{
    const string Lista = "Canvas/Lista/Contenido/", Crear = "Canvas/PanelCrearMedio/Campos/", Editar = "Canvas/PanelEditarMedioDePago/Campos/";
    static readonly object[] Efectivo = { "Efectivo", "Pago en caja", "Habilitado", "01/02/2026", "No" };
    static readonly object[] Tarjeta = { "Tarjeta", "-", "Deshabilitado", "03/02/2026", "Sí" };

    /// <summary>The payment methods as CreacionMdepago stores them.</summary>
    static Action Medios(params object[][] filas) => () =>
    {
        foreach (var f in filas)
            Jugador.Sql("INSERT INTO MediosDePago (medio, descripcion, estado, 'fecha de creacion', cuotas) VALUES (@0, @1, @2, @3, @4)", f);
    };

    /// <summary>
    /// Children 0 to 4 of a row show medio, cuotas, estado, descripcion and fecha, so Efectivo
    /// reads back as Efectivo, No, Habilitado, Pago en caja, then its date.
    /// </summary>
    static string[] Fila(Jugador j, int fila) => Enumerable.Range(0, 5).Select(i => j.Texto(Lista + fila + "/" + i)).ToArray();

    static string[][] Tabla() => Jugador.Filas("SELECT medio, descripcion, estado, [fecha de creacion], cuotas FROM MediosDePago ORDER BY id").ToArray();

    static void AbrirOpciones(Jugador j, int fila, string boton) => j.Ejecutar($"click {Lista}{fila}/OpcionesBtn", $"click Canvas/PanelOpcionesMdpago/{boton}Btn");

    [Fact]
    public void LaListaMuestraCadaMedioConSusDatosYSuBotonDeOpciones()
    {
        using (var j = new Jugador("MediosDePago", Medios(Efectivo, Tarjeta)))
        {
            // List rows are instances named FilaMedio(Clone), so their paths carry that name.
            Assert.Contains("Canvas/Lista/Contenido/FilaMedio(Clone)/OpcionesBtn: Button (clickable)", j.Pantalla(), Ordinal);
            Assert.Equal(new[] { "Efectivo", "No", "Habilitado", "Pago en caja", "01/02/2026" }, Fila(j, 0));
            Assert.Equal(new[] { "Tarjeta", "Sí", "Deshabilitado", "-", "03/02/2026" }, Fila(j, 1));
        }
    }

    [Fact]
    public void CrearGuardaElMedioConEstadoYCuotasElegidosLoRegistraYRecargaLaLista()
    {
        using (var j = new Jugador("MediosDePago"))
        {
            // The details field is filled with "-", then the panel is closed and reopened. The
            // details come back empty, which shows that closing clears the form.
            j.Ejecutar("click Canvas/OpcionesBtn", "click Canvas/PanelOpcionesGenerales/CrearBtn", $"type {Crear}Detalles/DetallesIF -",
                "click Canvas/PanelCrearMedio/CerrarBtn", "click Canvas/OpcionesBtn", "click Canvas/PanelOpcionesGenerales/CrearBtn");
            Assert.Equal("", j.Campo($"{Crear}Detalles/DetallesIF"));
            // With no name typed, Crear stays off.
            Assert.False(Clicable(j, "Canvas/PanelCrearMedio/CrearBtn"));
            // Estado option 1 is Deshabilitado, and Cuotas option 1 is Sí.
            j.Ejecutar($"type {Crear}Nombre/NombreIF Transferencia", $"choose {Crear}Estado/EstadoDropdown 1", $"choose {Crear}Cuotas/CuotasDropdown 1",
                "click Canvas/PanelCrearMedio/CrearBtn");

            var hoy = DateTime.Now.ToString("dd/MM/yyyy");
            // The details left empty are stored as "-", and the creation date is today's.
            Assert.Equal(new[] { "Transferencia", "-", "Deshabilitado", hoy, "Sí" }, Tabla().Single());
            Assert.Equal(new[] { "Anónimo", "creó el medio de pago", "'Transferencia'", "MediosDePago" }, UltimoRegistro());
            Assert.Equal(new[] { "Transferencia", "Sí", "Deshabilitado", "-", hoy }, Fila(j, 0));
        }
    }

    [Fact]
    public void EditarLlenaFormularioYDesplegablesDesdeLaFilaYGuardaLosCambios()
    {
        using (var j = new Jugador("MediosDePago", Medios(Efectivo, Tarjeta)))
        {
            AbrirOpciones(j, 1, "Editar");
            var pantalla = j.Pantalla();
            // The form and both dropdowns are filled from the Tarjeta row, and the dropdowns show
            // their option text.
            foreach (var visto in new[] { "Nombre/NombreIF: InputField \"Tarjeta\"", "Cuotas/CuotasDropdown: Dropdown \"Sí\"",
                "Estado/EstadoDropdown: Dropdown \"Deshabilitado\"", "Detalles/DetallesIF: InputField \"-\"", "Fecha/FechaIF: InputField \"03/02/2026\"" })
                Assert.Contains(Editar + visto, pantalla, Ordinal);
            // An empty name switches Confirmar off.
            j.Ejecutar($"type {Editar}Nombre/NombreIF ");
            Assert.False(Clicable(j, "Canvas/PanelEditarMedioDePago/ConfirmarBtn"));
            // Estado option 0 is Habilitado.
            j.Ejecutar($"type {Editar}Nombre/NombreIF Tarjeta de crédito", $"choose {Editar}Estado/EstadoDropdown 0",
                $"type {Editar}Detalles/DetallesIF Visa", "click Canvas/PanelEditarMedioDePago/ConfirmarBtn");

            // The creation date and cuotas are left as they were.
            Assert.Equal(new[] { "Tarjeta de crédito", "Visa", "Habilitado", "03/02/2026", "Sí" }, Tabla()[1]);
            Assert.Equal(new[] { "Anónimo", "editó el medio de pago", "'Tarjeta de crédito'", "MediosDePago" }, UltimoRegistro());
            Assert.Equal("Tarjeta de crédito", j.Texto(Lista + "1/Medio"));
        }
    }

    [Fact]
    public void EliminarAvisaConElNombreEnMayusculasYSoloBorraAlConfirmar()
    {
        using (var j = new Jugador("MediosDePago", Medios(Efectivo, Tarjeta)))
        {
            AbrirOpciones(j, 0, "Eliminar");
            Assert.Equal("¿Eliminar permanentemente al medio de pago EFECTIVO?\nSe borrarán todos sus datos.", j.Texto("Canvas/PanelEliminarMedioDePago/Mensaje"));
            // Cancel hides the warning and deletes nothing.
            j.Ejecutar("click Canvas/PanelEliminarMedioDePago/CancelarBtn");
            Assert.False(j.En("Canvas/PanelEliminarMedioDePago").activeSelf);
            Assert.Equal(2, Tabla().Length);

            AbrirOpciones(j, 0, "Eliminar");
            j.Ejecutar("click Canvas/PanelEliminarMedioDePago/EliminarBtn");
            Assert.Equal("Tarjeta", Tabla().Single()[0]);
            // Unlike create and edit, the log records the name in upper case, as the warning
            // showed it.
            Assert.Equal(new[] { "Anónimo", "eliminó el medio de pago", "'EFECTIVO'", "MediosDePago" }, UltimoRegistro());
            Assert.Equal(1, j.En("Canvas/Lista/Contenido").transform.childCount);
        }
    }

    [Fact]
    public void LosRegistrosDeMediosOcultanLaListaHastaCerrarlosYHayVueltaAlInicio()
    {
        // Seeds Efectivo and two log rows, only one of them from MediosDePago.
        Action antes = () =>
        {
            Medios(Efectivo)();
            Jugador.Sql("INSERT INTO Registros (persona, accion, objetivo, cuando, donde) VALUES ('Ana', 'creó el medio de pago', '''Efectivo''', '01/02/2026 - 10:00:00 AM', 'MediosDePago'), ('Ana', 'creó la mercadería', '''Pan''', '-', 'Mercadería')");
        };
        using (var j = new Jugador("MediosDePago", antes))
        {
            j.Ejecutar("click Canvas/OpcionesBtn", "click Canvas/PanelOpcionesGenerales/RegistrosBtn");
            var pantalla = j.Pantalla();
            Assert.Contains("Registro(Clone)/Descripcion: Text \"Ana creó el medio de pago 'Efectivo'\"", pantalla, Ordinal);
            Assert.DoesNotContain("'Pan'", pantalla, Ordinal);
            // While the log panel is open, the list is gone from the screen.
            Assert.DoesNotContain("Canvas/Lista", pantalla, Ordinal);

            j.Ejecutar("click Canvas/PanelRegistros/CerrarBtn");
            Assert.Contains("Canvas/Lista/Contenido/FilaMedio(Clone)/Medio: Text \"Efectivo\"", j.Pantalla(), Ordinal);
            j.Ejecutar("click Canvas/OpcionesBtn", "click Canvas/PanelOpcionesGenerales/InicioBtn");
            Assert.Equal("Inicio", Jugador.Escena);
        }
    }

    [Fact]
    public void UnNombreEnUsoEnCualquierCasoSeRechazaAlCrearYAlEditar()
    {
        using (var j = new Jugador("MediosDePago", Medios(Efectivo, Tarjeta)))
        {
            // "eFECTIVO" differs from Efectivo only in case and is refused; the message quotes the
            // name in lower case.
            j.Ejecutar("click Canvas/OpcionesBtn", "click Canvas/PanelOpcionesGenerales/CrearBtn", $"type {Crear}Nombre/NombreIF eFECTIVO", "click Canvas/PanelCrearMedio/CrearBtn");
            Assert.Equal("Ya existe un medio de pago registrado con el nombre 'efectivo'.", j.Texto("Canvas/PanelError(Clone)/Mensaje"));
            Assert.False(j.En("Canvas/PanelCrearMedio").activeSelf);
            // Closes both the error panel and the create panel before trying the edit.
            j.Ejecutar("click Canvas/PanelError(Clone)/CerrarBtn", "click Canvas/PanelCrearMedio/CerrarBtn");

            AbrirOpciones(j, 1, "Editar");
            j.Ejecutar($"type {Editar}Nombre/NombreIF EFECTIVO", "click Canvas/PanelEditarMedioDePago/ConfirmarBtn");
            // The edit's error panel is read as the last child of Canvas, reached by its index.
            Assert.Equal("Error: Medio duplicado", j.Texto("Canvas/" + (j.En("Canvas").transform.childCount - 1) + "/Titulo"));
            Assert.False(j.En("Canvas/PanelEditarMedioDePago").activeSelf);
            // Neither the create nor the edit changed any name.
            Assert.Equal(new[] { "Efectivo", "Tarjeta" }, Tabla().Select(f => f[0]).ToArray());
        }
    }

    [Fact]
    public void EliminarFuncionaTambienDespuesDeVerLosRegistros()
    {
        using (var j = new Jugador("MediosDePago", Medios(Efectivo, Tarjeta)))
        {
            // Opening and closing the log first must not stop a later delete from working.
            j.Ejecutar("click Canvas/OpcionesBtn", "click Canvas/PanelOpcionesGenerales/RegistrosBtn", "click Canvas/PanelRegistros/CerrarBtn");
            AbrirOpciones(j, 0, "Eliminar");
            j.Ejecutar("click Canvas/PanelEliminarMedioDePago/EliminarBtn");
            Assert.Equal("Tarjeta", Tabla().Single()[0]);
        }
    }
}
