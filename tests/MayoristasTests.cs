/*
 * Exercises the wholesalers scene: a list of customers from the Mayoristas table, each with a
 * ledger table named "MAYORISTA: " followed by the customer's name, plus panels to create, edit,
 * delete, show contact, show sales and show the log. Before the scene opens, Escena seeds two
 * customers and three sold lines for the first one through Mayorista and Venta. Tests then press
 * buttons with Opcion and Tipear and check the rows, the ledger tables that Tablas lists, the last
 * log entry and the reloaded list. Because a ledger's name comes from its customer's name,
 * renaming or deleting a customer must rename or drop that table as well.
 */
using static Jugador;
using System;
using System.Linq;
using Xunit;

public class MayoristasTests
{
    /// <summary>
    /// Every prefix ends in a slash: Lista and Ventas take a child index appended to them, and
    /// Crear and Editar take Tipear's "Campos/" path.
    /// </summary>
    const string Lista = "Canvas/Principal/Scroll/Lista/", Ventas = "Canvas/PanelVentas/Lista/", Crear = "Canvas/PanelCrearMayorista/", Editar = "Canvas/PanelEditarMayorista/";

    /// <summary>A wholesaler as CreacionMayorista stores it, with its ledger table.</summary>
    static void Mayorista(string nombre, string descuento)
    {
        // The email's user part is the first word of the name in lower case, so Óptica Ávila gets
        // "óptica", as the contact test expects.
        Jugador.Sql("INSERT INTO Mayoristas (nombre, descuento, registro, 'ultima venta', 'venta total', email, telefono, domicilio) VALUES (@0, @1, '01/03/2026', '-', '0', @2, '3415550000', 'Córdoba 1234')", nombre, descuento, nombre.Split(' ')[0].ToLower() + "@mail.com");
        // WHERE 1=0 copies VentasDelDia's columns but none of its rows, giving an empty ledger of
        // the same shape.
        Jugador.Sql("CREATE TABLE \"MAYORISTA: " + nombre + "\" AS SELECT * FROM VentasDelDia WHERE 1=0");
    }

    /// <summary>A ledger row as CierreDeVenta writes it: prices as "0.00" text, the rest as shown.</summary>
    static void Venta(string mayorista, string cantidad, string subtotal, string total, string fecha) =>
        Jugador.Sql("INSERT INTO \"MAYORISTA: " + mayorista + "\" (codigo, producto, 'precio unitario', cantidad, subtotal, 'descuento unitario', 'descuento global', total, vendedor, 'medio de pago', observaciones, 'fecha de venta') VALUES ('779', 'Yerba', '5.00', @0, @1, '0', '1.00', @2, 'Ana Pérez', 'Efectivo (1)', 'Sin bolsa', @3)", cantidad, subtotal, total, fecha);

    /// <summary>Two wholesalers, the first with three sold lines in two sales.</summary>
    static Jugador Escena()
    {
        // The first two lines share one timestamp and so form one sale: quantity 2+1=3, subtotal
        // 10.00+5.00=15.00 and total 9.00+4.50=13.50. The third line is a second sale worth 14.00.
        // The UPDATE gives id 1 its last sale date and a venta total of 13.50+14.00=27.50. The
        // second customer keeps "-" and "0".
        return new Jugador("Mayoristas", () =>
        {
            Mayorista("Kiosco Sol", "10.00%");
            Mayorista("Óptica Ávila", "5.00%");
            Venta("Kiosco Sol", "2", "10.00", "9.00", "01/03/2026 - 10:00:00 AM");
            Venta("Kiosco Sol", "1", "5.00", "4.50", "01/03/2026 - 10:00:00 AM");
            Venta("Kiosco Sol", "3", "15.00", "14.00", "02/03/2026 - 11:00:00 AM");
            Jugador.Sql("UPDATE Mayoristas SET 'ultima venta' = '02/03/2026', 'venta total' = '27.50' WHERE id = 1");
        });
    }

    /// <summary>
    /// Returns the texts of the listed child indices under ruta, in the order given; indices not
    /// listed are left out.
    /// </summary>
    static string[] Textos(Jugador j, string ruta, params int[] hijos) => hijos.Select(i => j.Texto(ruta + "/" + i)).ToArray();

    /// <summary>
    /// Ledger tables sorted by SQLite's default byte order. That order puts Óptica after Kiosco and
    /// Almacén, because the accented capital's UTF-8 bytes are above ASCII.
    /// </summary>
    static string[] Tablas() => Jugador.Filas("SELECT name FROM sqlite_master WHERE name LIKE 'MAYORISTA: %' ORDER BY name").Select(f => f[0]).ToArray();

    /// <summary>
    /// Opens the options panel of the list row at index fila and presses the named button.
    /// </summary>
    static void Opcion(Jugador j, int fila, string boton) => j.Ejecutar("click " + Lista + fila + "/BotonOpciones", "click Canvas/PanelOpcionesMayorista/" + boton);

    /// <summary>Types each "Fila=value" in the form's row of that name.</summary>
    static void Tipear(Jugador j, string panel, params string[] filas) =>
        j.Ejecutar(filas.Select(f => f.Split('=')).Select(f => $"type {panel}Campos/{f[0]}/{f[0]}IF {f[1]}").ToArray());

    [Fact]
    public void LaListaMuestraCadaMayoristaConSusDatosYSuBotonDeOpciones()
    {
        using (var j = Escena())
        {
            // Child 5 of a row is not read; children 6 to 8 hold email, phone and address.
            Assert.Equal(new[] { "Kiosco Sol", "10.00%", "01/03/2026", "02/03/2026", "27.50", "kiosco@mail.com", "3415550000", "Córdoba 1234" }, Textos(j, Lista + 0, 0, 1, 2, 3, 4, 6, 7, 8));
            Assert.Equal(new[] { "Óptica Ávila", "5.00%", "-", "0" }, Textos(j, Lista + 1, 0, 1, 3, 4));
            Assert.True(Clicable(j, Lista + "1/BotonOpciones"));
        }
    }

    [Fact]
    public void CrearPideLosSeisCamposGuardaElDescuentoConPorcentajeYCreaSuLibro()
    {
        using (var j = Escena())
        {
            j.Ejecutar("click Canvas/Principal/BotonOpciones", "click Canvas/PanelOpcionesGenerales/BotonCrear");
            Assert.False(Activo(j, "Canvas/PanelOpcionesGenerales"));
            Tipear(j, Crear, "Nombre=Almacén Ñandú", "Email=nandu@mail.com", "Telefono=3415551111", "Domicilio=Mitre 50");
            // With the discount still empty, Guardar stays off; typing it turns Guardar on.
            Assert.False(Clicable(j, Crear + "BotonGuardar"));
            Tipear(j, Crear, "Descuento=12.5");
            Assert.True(Clicable(j, Crear + "BotonGuardar"));

            j.Ejecutar("click " + Crear + "BotonGuardar", "");
            // The discount 12.5 is stored as "12.50%" and the registration date is today's. A new
            // customer starts with "-" and "0". Id 3 follows the two seeded rows.
            Assert.Equal(new[] { "Almacén Ñandú", "12.50%", DateTime.Now.ToString("dd/MM/yyyy"), "-", "0", "nandu@mail.com", "3415551111", "Mitre 50" },
                Jugador.Filas("SELECT nombre, descuento, registro, [ultima venta], [venta total], email, telefono, domicilio FROM Mayoristas WHERE id = 3")[0]);
            Assert.Equal(new[] { "MAYORISTA: Almacén Ñandú", "MAYORISTA: Kiosco Sol", "MAYORISTA: Óptica Ávila" }, Tablas());
            Assert.Equal(new[] { "Anónimo", "creó al mayorista", "'Almacén Ñandú'", "Mayoristas" }, UltimoRegistro());
            // The list is reloaded, and the new customer appears as child 2.
            Assert.Equal("Almacén Ñandú", j.Texto(Lista + "2/Nombre"));
        }
    }

    [Fact]
    public void UnNombreYaUsadoSeRechazaAlCrear()
    {
        using (var j = Escena())
        {
            j.Ejecutar("click Canvas/Principal/BotonOpciones", "click Canvas/PanelOpcionesGenerales/BotonCrear");
            // The name differs from Kiosco Sol only in case and is still refused: an error panel
            // opens, the form closes, the row count stays at 2 and no log row is written.
            Tipear(j, Crear, "Nombre=KIOSCO SOL", "Email=otro@mail.com", "Telefono=1", "Domicilio=2", "Descuento=3");
            j.Ejecutar("click " + Crear + "BotonGuardar", "");
            Assert.Equal("Error: Mayorista duplicado", j.Texto("Canvas/PanelError(Clone)/Titulo"));
            Assert.False(Activo(j, "Canvas/PanelCrearMayorista"));
            Assert.Equal(2, Jugador.Filas("SELECT id FROM Mayoristas").Count);
            Assert.Empty(Jugador.Filas("SELECT id FROM Registros"));
        }
    }

    [Fact]
    public void ElContactoMuestraNombreEmailTelefonoYDomicilio()
    {
        using (var j = Escena())
        {
            Opcion(j, 1, "BotonContacto");
            // The email shown is the one Mayorista derived from the first word of the name.
            Assert.Equal(new[] { "Óptica Ávila", "óptica@mail.com", "3415550000", "Córdoba 1234" }, Textos(j, "Canvas/PanelContactoMayorista/Datos", 0, 1, 2, 3));
            j.Ejecutar("click Canvas/PanelContactoMayorista/BotonCerrar");
            Assert.False(Activo(j, "Canvas/PanelContactoMayorista"));
        }
    }

    [Fact]
    public void ElHistorialMuestraCadaVentaConSusDetallesYSusTotalesQueSeAlternan()
    {
        using (var j = Escena())
        {
            Opcion(j, 0, "BotonVentas");
            Assert.False(Activo(j, "Canvas/Principal"));
            // The sales panel shows the ledger name in upper case.
            Assert.Equal("MAYORISTA: KIOSCO SOL", j.Texto("Canvas/PanelVentas/Titulo"));
            // Each sale is listed as a Calculos row of totals, then a Detalles row, then one Venta
            // row per line. The first sale's two lines therefore give Calculos Detalles Venta
            // Venta, and the second sale's single line gives Calculos Detalles Venta.
            Assert.Equal("Calculos Detalles Venta Venta Calculos Detalles Venta", string.Join(" ", j.En("Canvas/PanelVentas/Lista").transform.Cast<UnityEngine.Transform>().Select(t => t.name)));
            Assert.Equal(new[] { "VENDEDOR(A): Ana Pérez", "MEDIO DE PAGO: Efectivo (1)", "OBSERVACIONES: Sin bolsa", "VENDIDO EL: 01/03/2026 - 10:00:00 AM" }, Textos(j, Ventas + 1, 0, 1, 2, 3));
            // The unit discount, stored as "0", is shown as "0.00".
            Assert.Equal(new[] { "779", "Yerba", "5.00", "2", "10.00", "0.00", "1.00", "9.00" }, Textos(j, Ventas + 2, 0, 1, 2, 3, 4, 5, 6, 7));
            // The first sale's totals add up its two lines: 2+1=3, 10.00+5.00=15.00, global
            // discounts 1.00+1.00=2.00, and 9.00+4.50=13.50.
            Assert.Equal(new[] { "3", "15.00", "0.00", "2.00", "13.50" }, Textos(j, Ventas + 0, 0, 1, 2, 3, 4));
            Assert.Equal(new[] { "3", "15.00", "0.00", "1.00", "14.00" }, Textos(j, Ventas + 4, 0, 1, 2, 3, 4));
            // Totals start hidden. BotonTotales on the Detalles row swaps them in, and
            // BotonDetalles on the totals row swaps them back.
            Assert.False(Activo(j, Ventas + 0));

            j.Ejecutar("click " + Ventas + "1/BotonTotales");
            Assert.True(Activo(j, Ventas + 0));
            Assert.False(Activo(j, Ventas + 1));
            j.Ejecutar("click " + Ventas + "0/BotonDetalles");
            Assert.True(Activo(j, Ventas + 1));

            // Going back shows the main list again, still with both customers.
            j.Ejecutar("click Canvas/PanelVentas/BotonVolverMayoristas", "");
            Assert.True(Activo(j, "Canvas/Principal"));
            Assert.False(Activo(j, "Canvas/PanelVentas"));
            Assert.Equal(2, j.En("Canvas/Principal/Scroll/Lista").transform.childCount);
        }
    }

    [Fact]
    public void EditarRenombraSuLibroGuardaRegistraYRecarga()
    {
        using (var j = Escena())
        {
            Opcion(j, 0, "BotonEditar");
            // The six edit rows hold name, email, phone, address, discount and registration date,
            // in that order, each read from its field at child 0.
            Assert.Equal(new[] { "Kiosco Sol", "kiosco@mail.com", "3415550000", "Córdoba 1234", "10.00%", "01/03/2026" },
                Enumerable.Range(0, 6).Select(i => j.Campo(Editar + "Campos/" + i + "/0")));
            // Clearing the address alone is enough to switch Confirmar off.
            Tipear(j, Editar, "Domicilio=");
            Assert.False(Clicable(j, Editar + "BotonConfirmar"));
            // The discount is typed with its percent sign and is stored as typed, "15.00%".
            Tipear(j, Editar, "Domicilio=Mitre 50", "Nombre=Kiosco Luna", "Descuento=15.00%");
            Assert.True(Clicable(j, Editar + "BotonConfirmar"));

            j.Ejecutar("click " + Editar + "BotonConfirmar", "");
            // Editing leaves the last sale date as it was.
            Assert.Equal(new[] { "Kiosco Luna", "15.00%", "02/03/2026", "Mitre 50" }, Jugador.Filas("SELECT nombre, descuento, [ultima venta], domicilio FROM Mayoristas WHERE id = 1")[0]);
            // The ledger follows the new name and keeps all three lines.
            Assert.Equal(new[] { "MAYORISTA: Kiosco Luna", "MAYORISTA: Óptica Ávila" }, Tablas());
            Assert.Equal(3, Jugador.Filas("SELECT * FROM \"MAYORISTA: Kiosco Luna\"").Count);
            Assert.Equal(new[] { "Anónimo", "editó al mayorista", "'Kiosco Luna'", "Mayoristas" }, UltimoRegistro());
            Assert.Equal("Kiosco Luna", j.Texto(Lista + "0/Nombre"));
        }
    }

    [Fact]
    public void RenombrarAUnNombreCuyoLibroYaExisteSeRechaza()
    {
        using (var j = Escena())
        {
            Opcion(j, 0, "BotonEditar");
            Tipear(j, Editar, "Nombre=Óptica Ávila");
            j.Ejecutar("click " + Editar + "BotonConfirmar", "");
            // The message names both the current name and the wanted one. The edit panel closes,
            // and neither the row nor the ledger tables change.
            Assert.Equal("Estás queriendo renombrar a 'Kiosco Sol' a 'Óptica Ávila'. Sin embargo, ya existe un mayorista con ese nombre.", j.Texto("Canvas/PanelError(Clone)/Mensaje"));
            Assert.False(Activo(j, "Canvas/PanelEditarMayorista"));
            Assert.Equal("Kiosco Sol", Jugador.Filas("SELECT nombre FROM Mayoristas WHERE id = 1")[0][0]);
            Assert.Equal(new[] { "MAYORISTA: Kiosco Sol", "MAYORISTA: Óptica Ávila" }, Tablas());
        }

        // SQLite names tables without regard to case: another customer's name in other capitals is
        // refused too, while a change of case of the customer's own name keeps its ledger.
        using (var j = Escena())
        {
            Opcion(j, 1, "BotonEditar");
            Tipear(j, Editar, "Nombre=KIOSCO SOL");
            j.Ejecutar("click " + Editar + "BotonConfirmar", "");
            // Checks only the tail of the message, since the names quoted in it differ by case.
            Ve("ya existe un mayorista con ese nombre", j.Texto("Canvas/PanelError(Clone)/Mensaje"));
            Assert.Equal("Óptica Ávila", Jugador.Filas("SELECT nombre FROM Mayoristas WHERE id = 2")[0][0]);
            Assert.Equal(new[] { "MAYORISTA: Kiosco Sol", "MAYORISTA: Óptica Ávila" }, Tablas());
            // A refused rename writes no log row.
            Assert.Empty(Jugador.Filas("SELECT id FROM Registros"));
        }
        using (var j = Escena())
        {
            Opcion(j, 0, "BotonEditar");
            Tipear(j, Editar, "Nombre=KIOSCO SOL");
            j.Ejecutar("click " + Editar + "BotonConfirmar", "");
            // Renaming to a case change of its own name is allowed, and the ledger, now under the
            // new capitals, still has its three lines.
            Assert.Equal("KIOSCO SOL", Jugador.Filas("SELECT nombre FROM Mayoristas WHERE id = 1")[0][0]);
            Assert.Equal(3, Jugador.Filas("SELECT * FROM \"MAYORISTA: KIOSCO SOL\"").Count);
        }
    }

    [Fact]
    public void EliminarBorraLaFilaYSuLibroRegistraYRecarga()
    {
        using (var j = Escena())
        {
            Opcion(j, 1, "BotonEliminar");
            // The warning shows the customer's name in upper case.
            Assert.Equal("¿Eliminar permanentemente al mayorista ÓPTICA ÁVILA?\nSe borrarán todos sus datos.", j.Texto("Canvas/PanelEliminarMayorista/Aviso"));

            j.Ejecutar("click Canvas/PanelEliminarMayorista/BotonConfirmar", "");
            Assert.Single(Jugador.Filas("SELECT id FROM Mayoristas"));
            Assert.Equal(new[] { "MAYORISTA: Kiosco Sol" }, Tablas());
            Assert.Equal(new[] { "Anónimo", "eliminó al mayorista", "'Óptica Ávila'", "Mayoristas" }, UltimoRegistro());
            Assert.Equal(1, j.En("Canvas/Principal/Scroll/Lista").transform.childCount);
        }
    }

    [Fact]
    public void LosRegistrosSonLosDeMayoristasYVolverPideLaEscenaInicio()
    {
        using (var j = Escena())
        {
            // Seeds two log rows, and only the first comes from Mayoristas. The tripled quotes are
            // SQL escapes that store the name wrapped in single quotes.
            Jugador.Sql("INSERT INTO Registros (persona, accion, objetivo, cuando, donde) VALUES ('Ana', 'creó al mayorista', '''Kiosco Sol''', '01/03/2026 - 09:00:00 AM', 'Mayoristas'), ('Ana', 'registró al empleado', '''Luis''', '-', 'Empleados')");
            j.Ejecutar("click Canvas/Principal/BotonOpciones", "click Canvas/PanelOpcionesGenerales/BotonRegistros");
            Assert.False(Activo(j, "Canvas/Principal"));
            // Only the Mayoristas row is listed. Its description joins persona, accion and
            // objetivo with spaces.
            Assert.Equal(1, j.En("Canvas/Registros/Lista").transform.childCount);
            Assert.Equal(new[] { "01/03/2026 - 09:00:00 AM", "Ana creó al mayorista 'Kiosco Sol'" }, Textos(j, "Canvas/Registros/Lista/0", 0, 1));

            j.Ejecutar("click Canvas/Registros/BotonVolver");
            Assert.True(Activo(j, "Canvas/Principal"));

            // Volver in the general options switches the game to the Inicio scene.
            j.Ejecutar("click Canvas/Principal/BotonOpciones", "click Canvas/PanelOpcionesGenerales/BotonVolver");
            Assert.Equal("Inicio", Jugador.Escena);
        }
    }
}
