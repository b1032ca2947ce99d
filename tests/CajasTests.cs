/*
 * Drives the Cajas scene through Jugador. Each test seeds VentasDelDia, Empleados, Registros or
 * PlayerPrefs with rows shaped like the ones the other scenes write, then clicks through the
 * screen and checks texts, active panels and tables. Venta builds one sold line, Archivar moves
 * the open rows into a named table, and DosVentas gives the shared data set that most expected
 * numbers are derived from. In these tests the open register is row 0 of the list and an archived
 * one is row 1. Closing the register is checked for its effects and for leaving everything
 * untouched when it fails.
 */
using static Jugador;
using System.Linq;
using UnityEngine;
using Xunit;

public class CajasTests
{
    const string Archivada = "CAJA_CERRADA: 11/03/2026 - 11/03/2026 - 08:00:00 PM";

    /// <summary>One sold line as CierreDeVenta writes it: the row's texts as parameters.</summary>
    internal static void Venta(string codigo, string producto, double precio, int cantidad, double descuento, string vendedor, string mdpago, string fecha, string observaciones = "")
    {
        // Subtotal is price times quantity, and total is subtotal less the unit discount. Every
        // amount is stored as two-decimal text, and the global discount is always "0.00". For
        // example, Venta("A1", "Yerba", 5, 2, 1, ...) stores 5.00, 2, 10.00, 1.00, 0.00 and 9.00.
        double subtotal = precio * cantidad;
        Jugador.Sql("INSERT INTO VentasDelDia (codigo, producto, 'precio unitario', cantidad, subtotal, 'descuento unitario', 'descuento global', total, vendedor, 'medio de pago', observaciones, 'fecha de venta') VALUES (@0, @1, @2, @3, @4, @5, @6, @7, @8, @9, @10, @11)",
            codigo, producto, precio.ToString("0.00"), cantidad.ToString(), subtotal.ToString("0.00"), descuento.ToString("0.00"), "0.00", (subtotal - descuento).ToString("0.00"), vendedor, mdpago, observaciones, fecha);
    }

    /// <summary>The open register's sales archived as CierreDeCaja does it.</summary>
    static void Archivar(string tabla)
    {
        // The name is wrapped in double quotes because archive names contain spaces, colons and
        // slashes. CREATE TABLE ... AS SELECT copies the rows, and only then does the DELETE empty
        // the open register; in the other order nothing would be copied.
        Jugador.Sql("CREATE TABLE \"" + tabla + "\" AS SELECT * FROM VentasDelDia");
        Jugador.Sql("DELETE FROM VentasDelDia");
    }

    /// <summary>An employee as the Empleados scene stores one (the commission as typed).</summary>
    static void Empleado(string nombre, string apellido, string comision) =>
        Jugador.Sql("INSERT INTO Empleados (nombre, apellido, puesto, 'venta historica', 'fecha de ingreso', dni, email, telefono, contrasena, comision) VALUES (@0, @1, 'Vendedor@', 0, '01/01/2026', '1', 'a@b.c', '1', '', @2)", nombre, apellido, comision);

    /// <summary>Two sales in the open register: Ana's of two lines, Luis's of two lines paid in two parts.</summary>
    static void DosVentas()
    {
        // Ana's sale is Yerba at 5 × 2 = 10.00, less 1.00, giving 9.00, plus Azúcar at 3.00. That
        // makes 3 units, subtotal 13.00, discount 1.00 and total 12.00. Both lines share one date
        // and show as one sale.
        Venta("A1", "Yerba", 5, 2, 1, "Ana Ruiz", "Efectivo (1)", "12/03/2026 - 10:00:00 AM");
        Venta("B2", "Azúcar", 3, 1, 0, "Ana Ruiz", "Efectivo (1)", "12/03/2026 - 10:00:00 AM");
        // Luis's two identical lines give 4 units and 20.00, and each carries the whole
        // split-payment text. Added to Ana's sale, the open register totals 7 units, 33.00, a
        // discount of 1.00 and 32.00.
        for (int i = 0; i < 2; i++)
            Venta("A1", "Yerba", 5, 2, 0, "Luis Paz", "Efectivo (1 cuotas | $15), Tarjeta (3 cuotas | $5)", "12/03/2026 - 11:00:00 AM", "regalo");
    }

    /// <summary>
    /// Joins with " | " the texts found under ruta at each child name or index, so one assertion
    /// checks a whole row.
    /// </summary>
    static string Fila(Jugador j, string ruta, params string[] hijos) => string.Join(" | ", hijos.Select(h => j.Texto(ruta + "/" + h)));

    [Fact]
    public void LaListaMuestraLaCajaAbiertaYCadaCajaArchivadaConSusSumas()
    {
        // The archived register holds one line of Té at 2 × 3 = 6.00, so its row reads 3 units and
        // 6.00 with no discount. DosVentas runs after Archivar, so only its rows stay open.
        using (var j = new Jugador("Cajas", () => { Venta("C3", "Té", 2, 3, 0, "Ana Ruiz", "Efectivo (1)", "11/03/2026 - 06:00:00 PM"); Archivar(Archivada); DosVentas(); }))
        {
            var pantalla = j.Pantalla();
            Ve("PanelCajas/Cajas/Caja(Clone)/Nombre: Text \"CAJA ABIERTA ACTUAL\"", pantalla);
            Assert.Equal("CAJA ABIERTA ACTUAL | 7 | 33.00 | 1.00 | 32.00", Fila(j, "PanelCajas/Cajas/0", "Nombre", "Unidades", "Subtotal", "Descuentos", "Total"));
            Assert.Equal(Archivada + " | 3 | 6.00 | 0.00 | 6.00", Fila(j, "PanelCajas/Cajas/1", "Nombre", "Unidades", "Subtotal", "Descuentos", "Total"));
        }
    }

    [Fact]
    public void ElDetalleMuestraCadaVentaConSusTotalesYSusDetallesQueSeAlternanYVolverRecargaLaLista()
    {
        using (var j = new Jugador("Cajas", DosVentas))
        {
            j.Ejecutar("click PanelCajas/Cajas/0/BotonVer");
            const string v = "PanelCajaMostrada/DetalleCaja/Ventas/";
            Assert.Equal("CAJA ABIERTA ACTUAL", j.Texto("PanelCajaMostrada/TituloCaja"));
            Assert.False(j.En("PanelCajas").activeSelf);
            // Each sale: its totals block, its details footer (hidden), then its rows.
            Assert.Equal("Calculos Detalles Venta Venta Calculos Detalles Venta", string.Join(" ", Enumerable.Range(0, 7).Select(i => j.En(v + i).name)));
            Assert.Equal("3 | 13.00 | 1.00 | 0.00 | 12.00", Fila(j, v + "0", "Unidades", "Subtotal", "DescuentosUnitarios", "DescuentosGlobales", "Total"));
            Assert.Equal("4 | 20.00 | 0.00 | 0.00 | 20.00", Fila(j, v + "4", "Unidades", "Subtotal", "DescuentosUnitarios", "DescuentosGlobales", "Total"));
            Assert.Equal("Yerba | 5.00 | 2 | 10.00 | 1.00 | 0.00 | 9.00", Fila(j, v + "2", "Producto", "PrecioUnitario", "Cantidad", "Subtotal", "DescuentoUnitario", "DescuentoGlobal", "Total"));
            Assert.False(j.En(v + "5").activeSelf);

            // BotonDetalles hides this sale's totals block and shows its footer, while the other
            // sale's block at index 0 is left as it was.
            j.Ejecutar("click " + v + "4/BotonDetalles");
            Assert.False(j.En(v + "4").activeSelf);
            Assert.True(j.En(v + "0").activeSelf);
            Assert.Equal("VENDEDOR(A): Luis Paz | MEDIO DE PAGO: Efectivo (1 cuotas | $15), Tarjeta (3 cuotas | $5) | OBSERVACIONES: regalo | VENDIDO EL: 12/03/2026 - 11:00:00 AM",
                Fila(j, v + "5", "Vendedor", "MedioDePago", "Observaciones", "FechaDeVenta"));
            j.Ejecutar("click " + v + "5/BotonTotales");
            Assert.True(j.En(v + "4").activeSelf);
            Assert.False(j.En(v + "5").activeSelf);

            j.Ejecutar("click BotonVolverCajas");
            Assert.True(j.En("PanelCajas").activeSelf);
            Assert.False(j.En("PanelCajaMostrada").activeSelf);
            // One child means the list was rebuilt on return; had it been appended to, the single
            // open register would appear twice.
            Assert.Equal(1, j.En("PanelCajas/Cajas").transform.childCount);
        }
    }

    [Fact]
    public void LasEstadisticasDanPorVendedorPorProductoYPorMedioDePagoYElBotonVuelveAlDetalle()
    {
        using (var j = new Jugador("Cajas", () => { Empleado("Ana", "Ruiz", "10"); DosVentas(); }))
        {
            j.Ejecutar("click PanelCajas/Cajas/0/BotonVer", "click BotonEstadisticas");
            const string e = "PanelCajaMostrada/PanelEstadisticas/";
            Assert.Equal("ESTADÍSTICAS DE ''CAJA ABIERTA ACTUAL''", j.Texto("PanelCajaMostrada/TituloEstadisticas"));
            Assert.False(j.En("PanelCajaMostrada/DetalleCaja").activeSelf);
            // Ana's two lines are one sale; Luis is no employee, so he gets no commission.
            Assert.Equal("Ana Ruiz | 1 | 12.00 | 1.20", Fila(j, e + "Vendedores/0", "Nombre", "Ventas", "Total", "Comision"));
            Assert.Equal("Luis Paz | 1 | 20.00 | 0.00", Fila(j, e + "Vendedores/1", "Nombre", "Ventas", "Total", "Comision"));
            // Azúcar comes first although Yerba was sold first. Yerba sums 2 + 2 + 2 units and
            // 9.00 + 10.00 + 10.00 = 29.00.
            Assert.Equal("Azúcar | 1 | 3.00", Fila(j, e + "Productos/0", "Nombre", "Unidades", "Total"));
            Assert.Equal("Yerba | 6 | 29.00", Fila(j, e + "Productos/1", "Nombre", "Unidades", "Total"));
            // Cash is Ana's 12.00 plus the $15 part of Luis's payment, 27.00, and card is his $5.
            // The split counts once for his sale rather than once per line; otherwise cash would
            // reach 42.00.
            Assert.Equal("EFECTIVO | 27.00", Fila(j, e + "MediosDePago/0", "Nombre", "Total"));
            Assert.Equal("TARJETA | 5.00", Fila(j, e + "MediosDePago/1", "Nombre", "Total"));

            j.Ejecutar("click BotonEstadisticas");
            Assert.True(j.En("PanelCajaMostrada/DetalleCaja").activeSelf);
            Assert.False(j.En("PanelCajaMostrada/PanelEstadisticas").activeSelf);
            Assert.Equal("CAJA ABIERTA ACTUAL", j.Texto("PanelCajaMostrada/TituloCaja"));

            // Shown again, the lists are rebuilt and the payment sums start over.
            j.Ejecutar("click BotonEstadisticas");
            // If the sums were not reset, cash would read 54.00 on the second showing and extra
            // rows would pile up.
            Assert.Equal(2, j.En(e + "MediosDePago").transform.childCount);
            Assert.Equal("EFECTIVO | 27.00", Fila(j, e + "MediosDePago/0", "Nombre", "Total"));
        }
    }

    [Fact]
    public void LasEstadisticasDeUnaCajaArchivadaCuentanVentasPorFechaYConComisionEquitativaUsanElPorcentajeComun()
    {
        using (var j = new Jugador("Cajas", () =>
        {
            Empleado("Ana", "Ruiz", "10");
            // Ana's two lines are five minutes apart, so they count as two sales, while Luis's
            // single line of 4 units is one. Both sellers total 20.00.
            Venta("A1", "Yerba", 5, 2, 0, "Ana Ruiz", "Efectivo (1)", "11/03/2026 - 10:00:00 AM");
            Venta("A1", "Yerba", 5, 2, 0, "Ana Ruiz", "Efectivo (1)", "11/03/2026 - 10:05:00 AM");
            Venta("A1", "Yerba", 5, 4, 0, "Luis Paz", "Efectivo (1)", "11/03/2026 - 11:00:00 AM");
            Archivar(Archivada);
            // With this mode on, every seller gets VALOR_COMISION percent: 7.5% of 20.00 = 1.50.
            // That holds for Ana, whose own rate is 10, and for Luis, who is no employee.
            PlayerPrefs.SetInt("MODO_COMISION_ESTADO", 1);
            // double.ToString() writes the number with the current culture's decimal separator.
            PlayerPrefs.SetString("VALOR_COMISION", 7.5.ToString());
        }))
        {
            j.Ejecutar("click PanelCajas/Cajas/1/BotonVer", "click BotonEstadisticas");
            Assert.Equal(Archivada, j.Texto("PanelCajaMostrada/TituloEstadisticas"));
            Assert.Equal("Ana Ruiz | 2 | 20.00 | 1.50", Fila(j, "PanelCajaMostrada/PanelEstadisticas/Vendedores/0", "Nombre", "Ventas", "Total", "Comision"));
            Assert.Equal("Luis Paz | 1 | 20.00 | 1.50", Fila(j, "PanelCajaMostrada/PanelEstadisticas/Vendedores/1", "Nombre", "Ventas", "Total", "Comision"));
        }
    }

    [Fact]
    public void CerrarLaCajaLaArchivaLaVaciaLoRegistraBorraSuNombreYVaAInicio()
    {
        // The date after the colon in nombreCajaActual becomes the first date in the archive name.
        using (var j = new Jugador("Cajas", () => { DosVentas(); PlayerPrefs.SetString("nombreCajaActual", "CAJA_ABIERTA: 12/03/2026"); }))
        {
            // BotonCerrarCaja opens a warning first; its BotonVolver returns to the navigation
            // panel without closing anything.
            j.Ejecutar("click BotonOpciones", "click PanelNavegacion/BotonCerrarCaja");
            Assert.False(j.En("PanelNavegacion").activeSelf);
            Assert.True(j.En("PanelAdvertenciaCierreCaja").activeSelf);
            j.Ejecutar("click PanelAdvertenciaCierreCaja/BotonVolver");
            Assert.False(j.En("PanelAdvertenciaCierreCaja").activeSelf);
            Assert.True(j.En("PanelNavegacion").activeSelf);

            j.Ejecutar("click PanelNavegacion/BotonCerrarCaja", "click PanelAdvertenciaCierreCaja/BotonConfirmar");
            Assert.Equal("Inicio", Jugador.Escena);
            var tablas = Jugador.Filas("SELECT name FROM sqlite_master WHERE name LIKE 'CAJA_CERRADA%'");
            Assert.Single(tablas);
            // The name keeps the open date and adds the moment of closing as dd/MM/yyyy - hh:mm:ss
            // AM/PM, the same format the failure test builds by hand.
            Assert.True(System.Text.RegularExpressions.Regex.IsMatch(tablas[0][0], @"^CAJA_CERRADA: 12/03/2026 - \d\d/\d\d/\d{4} - \d\d:\d\d:\d\d [AP]M$"), tablas[0][0]);
            Assert.Equal("4", Jugador.Filas("SELECT COUNT(*) FROM \"" + tablas[0][0] + "\"")[0][0]);
            Assert.Equal("0", Jugador.Filas("SELECT COUNT(*) FROM VentasDelDia")[0][0]);
            var registro = Jugador.Filas("SELECT persona, accion, objetivo, donde FROM Registros").Single();
            // The log entry has an empty person and quotes the register's name in single quotes.
            Assert.Equal(new[] { "", "Se cerró la caja", "'CAJA_ABIERTA: 12/03/2026'", "Cajas" }, registro);
            // What Inicio's NuevaCaja reads to offer "Nueva caja" again.
            Assert.Equal("", PlayerPrefs.GetString("nombreCajaActual"));
        }
    }

    [Fact]
    public void SinVentasLaCajaNoSePuedeCerrar()
    {
        using (var j = new Jugador("Cajas"))
        {
            // With VentasDelDia empty, the close button is shown but cannot be clicked.
            Ve("PanelNavegacion/BotonCerrarCaja: Button (not clickable)", j.Ejecutar("click BotonOpciones", "show"));
        }
    }

    [Fact]
    public void SinNombreDeCajaOSinPoderArchivarlaElCierreFallaSinTocarNada()
    {
        using (var j = new Jugador("Cajas", DosVentas))
        {
            var salida = j.Ejecutar("click BotonOpciones", "click PanelNavegacion/BotonCerrarCaja", "click PanelAdvertenciaCierreCaja/BotonConfirmar");
            // Without nombreCajaActual the close throws IndexOutOfRangeException. The checks that
            // follow show that nothing was archived, deleted or logged and that the scene did not
            // change.
            Ve("IndexOutOfRangeException", salida);
            Assert.False(salida.Contains("Inicio"), salida);
            Assert.Equal("4", Jugador.Filas("SELECT COUNT(*) FROM VentasDelDia")[0][0]);
            Assert.Empty(Jugador.Filas("SELECT name FROM sqlite_master WHERE name LIKE 'CAJA_CERRADA%' UNION ALL SELECT id FROM Registros"));
        }

        // A register of the same name already archived in the same second (covered for the next minute).
        using (var j = new Jugador("Cajas", () =>
        {
            PlayerPrefs.SetString("nombreCajaActual", "CAJA_ABIERTA: 12/03/2026");
            // Each name uses the same format the close uses, so whichever of these seconds the
            // close runs in, its CREATE TABLE finds the name taken.
            for (int s = 0; s < 60; s++)
                Archivar("CAJA_CERRADA: 12/03/2026 - " + System.DateTime.Now.AddSeconds(s).ToString("dd/MM/yyyy - hh:mm:ss tt"));
            DosVentas();
        }))
        {
            j.Ejecutar("click BotonOpciones", "click PanelNavegacion/BotonCerrarCaja", "click PanelAdvertenciaCierreCaja/BotonConfirmar");
            Assert.Equal("Cajas", Jugador.Escena);
            Assert.Equal("4", Jugador.Filas("SELECT COUNT(*) FROM VentasDelDia")[0][0]);
            Assert.Empty(Jugador.Filas("SELECT id FROM Registros"));
        }
    }

    [Fact]
    public void ElPanelDeNavegacionVuelveAInicioYMuestraLosRegistrosDeCajas()
    {
        using (var j = new Jugador("Cajas", () =>
        {
            // Only the entry whose donde is Cajas is listed; the Mercadería one is filtered out.
            Jugador.Sql("INSERT INTO Registros (persona, accion, objetivo, cuando, donde) VALUES ('', 'Se abrió una nueva caja:', '''CAJA_ABIERTA: 12/03/2026''', '12/03/2026 - 09:00:00 AM', 'Cajas')");
            Jugador.Sql("INSERT INTO Registros (persona, accion, objetivo, cuando, donde) VALUES ('Ana Ruiz', 'creó la mercadería', '''Yerba''', '12/03/2026 - 09:30:00 AM', 'Mercadería')");
        }))
        {
            j.Ejecutar("click BotonOpciones", "click PanelNavegacion/BotonRegistros");
            Assert.False(j.En("PanelCajas").activeSelf);
            Assert.False(j.En("PanelNavegacion").activeSelf);
            Assert.Equal(1, j.En("PanelRegistros/Registros").transform.childCount);
            // The empty persona leaves a leading space in Descripcion, hence the double space
            // after the separator.
            Assert.Equal("12/03/2026 - 09:00:00 AM |  Se abrió una nueva caja: 'CAJA_ABIERTA: 12/03/2026'", Fila(j, "PanelRegistros/Registros/0", "Cuando", "Descripcion"));

            j.Ejecutar("click PanelRegistros/BotonCerrar");
            Assert.False(j.En("PanelRegistros").activeSelf);
            Assert.True(j.En("PanelCajas").activeSelf);
            // Closing the panel clears its list as well as hiding it.
            Assert.Equal(0, j.En("PanelRegistros/Registros").transform.childCount);

            j.Ejecutar("click BotonOpciones", "click PanelNavegacion/BotonInicio");
            Assert.Equal("Inicio", Jugador.Escena);
        }
    }

    [Fact]
    public void EnElDetalleNoSeAbrenLosRegistros()
    {
        using (var j = new Jugador("Cajas", DosVentas))
        {
            // While a register's detail is shown, BotonRegistros is not interactable, and Ejecutar
            // reports the refused click in its output.
            Ve("cannot click BotonRegistros: it is not interactable", j.Ejecutar("click PanelCajas/Cajas/0/BotonVer", "click BotonOpciones", "click PanelNavegacion/BotonRegistros"));
        }
    }
}
