/*
 * Tests the Fichaje sale scene on a seeded catalogue of three items, two employees, three payment
 * methods (one disabled, one taking installments) and an optional wholesaler with an empty ledger
 * table. Typing a code adds a row using the quantity in CantidadIF, which then resets to 1. Each
 * row's eight texts and the five totals are read back as space-joined strings. The tests trace how
 * per-item, global and wholesaler discounts combine in each row, how one or several payment
 * methods are chosen and checked, and what closing or cancelling writes to sales, stock, sellers,
 * the wholesaler and its ledger.
 */
using static Jugador;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FichajeTests
{
    /// <summary>The register open on data stored as the wizard and the scenes store it: prices
    /// and stock as typed text, payment methods with estado and cuotas as chosen, a wholesaler's
    /// discount as "x.xx%" with its ledger table, and the register's name from NuevaCaja.</summary>
    static Jugador Venta(bool mayorista = true, Action mas = null)
    {
        var j = new Jugador("Fichaje", () =>
        {
            // Price and stock go in as typed text such as "50.5" or "20" and are shown with two
            // decimals.
            const string art = "INSERT INTO Mercaderia (codigo, producto, 'precio unitario', promocion, stock, 'unidades vendidas', fabricante, proveedor, 'fecha de creacion') VALUES (@0, @1, @2, 0, @3, '0', '-', '-', '01/01/2026')";
            Jugador.Sql(art, "111", "Yerba", "150", "20");
            Jugador.Sql(art, "222", "Azúcar", "50.5", "10");
            Jugador.Sql(art, "333", "Café", "100.3", "5");
            const string emp = "INSERT INTO Empleados (nombre, apellido, puesto, 'venta historica', 'fecha de ingreso', dni, email, telefono, contrasena, comision) VALUES (@0, @1, @2, 0.0, '01/01/2026', '1', 'e', 't', 'x', 0.0)";
            Jugador.Sql(emp, "Ana", "Ruiz", "Dueñ@");
            Jugador.Sql(emp, "Beto", "Paz", "Vendedor@");
            const string mdp = "INSERT INTO MediosDePago (medio, descripcion, estado, 'fecha de creacion', cuotas) VALUES (@0, '-', @1, '01/01/2026', @2)";
            Jugador.Sql(mdp, "Efectivo", "Habilitado", "No");
            Jugador.Sql(mdp, "Tarjeta", "Habilitado", "Sí");
            Jugador.Sql(mdp, "Cheque", "Deshabilitado", "No");
            if (mayorista)
            {
                // The discount is text with a percent sign. The WHERE 1=0 copy gives the ledger
                // VentasDelDia's columns and no rows.
                Jugador.Sql("INSERT INTO Mayoristas (nombre, descuento, registro, 'ultima venta', 'venta total', email, telefono, domicilio) VALUES ('Acme', '10.00%', '01/01/2026', '-', '0', 'e', 't', 'd')");
                Jugador.Sql("CREATE TABLE \"MAYORISTA: Acme\" AS SELECT * FROM VentasDelDia WHERE 1=0");
            }
            // mas runs last, so a test can add rows after the shared data.
            PlayerPrefs.SetString("nombreCajaActual", "CAJA_ABIERTA: 01/01/2026");
            mas?.Invoke();
        });
        j.Ejecutar("wait 0");
        return j;
    }

    /// <summary>
    /// A row's first eight children in order: code, product, unit price, quantity, subtotal, unit
    /// discount, global discount and total.
    /// </summary>
    static string Fila(Jugador j, int i) =>
        string.Join(" ", Enumerable.Range(0, 8).Select(k => j.En("Venta/Articulos/" + i).transform.GetChild(k).GetComponent<Text>().text));

    static string Totales(Jugador j) =>
        string.Join(" ", new[] { "Unidades", "Subtotal", "DescuentosUnitarios", "DescuentosGlobales", "Total" }.Select(n => j.Texto("Venta/Totales/" + n)));

    /// <summary>
    /// The table name goes straight into the SQL, so quoted names such as "MAYORISTA: Acme" must be
    /// passed with their quotes.
    /// </summary>
    static int Cuenta(string tabla) => int.Parse(Jugador.Filas("SELECT COUNT(*) FROM " + tabla)[0][0]);

    [Fact]
    public void FicharAgregaLaFilaYLosTotalesYUnCodigoDesconocidoAvisa()
    {
        using (var j = Venta())
        {
            // A quantity of 0 is replaced by 1.
            j.Ejecutar("type Venta/CodigoIF 111", "type Venta/CantidadIF 0");
            Assert.Equal("1", j.Campo("Venta/CantidadIF"));
            j.Ejecutar("type Venta/CantidadIF 3", "type Venta/CodigoIF 222");

            // Yerba went in with quantity 1 and Azúcar with 3: 50.50 × 3 = 151.50. The totals add
            // to 4 units and 301.50.
            Assert.Equal("111 Yerba 150.00 1 150.00 0.00 0.00 150.00", Fila(j, 0));
            Assert.Equal("222 Azúcar 50.50 3 151.50 0.00 0.00 151.50", Fila(j, 1));
            Assert.Equal("4 301.50 0.00 0.00 301.50", Totales(j));
            Assert.Equal("1", j.Campo("Venta/CantidadIF"));

            // Rounding set after the scene opened still applies to the next item. 150.00 + 151.50
            // + 100.30 = 401.80 stays as the subtotal, while the total shows 402.00. At .80,
            // rounding to nearest and rounding up agree, so this case does not tell them apart.
            PlayerPrefs.SetInt("MODO_REDONDEO_ESTADO", 1);
            j.Ejecutar("type Venta/CodigoIF 333");
            Assert.Equal("5 401.80 0.00 0.00 402.00", Totales(j));

            j.Ejecutar("type Venta/CodigoIF 999");
            string pantalla = j.Pantalla();
            Ve("PanelAdvertencia/Titulo: Text \"Código inexistente\"", pantalla);
            Ve("PanelAdvertencia/Descripcion: Text \"No hay ninguna mercadería registrada con el código '999'.\"", pantalla);
            Assert.Equal(3, j.En("Venta/Articulos").transform.childCount);

            j.Ejecutar("click PanelAdvertencia/CerrarBtn");
            Assert.False(j.En("PanelAdvertencia").activeSelf);
            // Closing the warning also clears its title and description.
            Assert.Equal("", j.Texto("PanelAdvertencia/Titulo") + j.Texto("PanelAdvertencia/Descripcion"));
        }
    }

    [Fact]
    public void ElDescuentoPorArticuloMuestraSusResultadosYSeAplicaALaFila()
    {
        using (var j = Venta())
        {
            j.Ejecutar("type Venta/CodigoIF 111", "type Venta/CodigoIF 222", "click Venta/Articulos/0/OpcionesBtn", "click PanelOpcionesArtFichado/DescuentoBtn");
            Assert.False(j.En("PanelOpcionesArtFichado").activeSelf);
            Assert.Equal("$150.00", j.Texto("PanelDescuentoIndividual/SubtotalActual"));

            // 150.00 less 10 is 140.00. The percent 150 is capped at 100, which leaves 0.00 of
            // that 140.00.
            j.Ejecutar("type PanelDescuentoIndividual/DescuentoNumeroIF 10", "type PanelDescuentoIndividual/DescuentoPorcentualIF 150");
            Assert.Equal("100", j.Campo("PanelDescuentoIndividual/DescuentoPorcentualIF"));
            Assert.Equal("140.00 0.00", j.Texto("PanelDescuentoIndividual/DescuentoPesoTxt") + " " + j.Texto("PanelDescuentoIndividual/DescuentoPorcentualTxt"));

            j.Ejecutar("type PanelDescuentoIndividual/DescuentoPorcentualIF 20", "click PanelDescuentoIndividual/AplicarBtn");
            // The fixed amount comes off first, then the percent: 150 − 10 = 140, and 20% of 140 =
            // 28. That gives a unit discount of 38.00 and a row total of 112.00; with Azúcar's
            // 50.50 the totals are 200.50 and 162.50.
            Assert.Equal("111 Yerba 150.00 1 150.00 38.00 0.00 112.00", Fila(j, 0));
            Assert.Equal("2 200.50 38.00 0.00 162.50", Totales(j));
            Assert.False(j.En("PanelDescuentoIndividual").activeSelf);
        }
    }

    [Fact]
    public void ElDescuentoGlobalRepartePesosYLuegoAplicaElPorcentaje()
    {
        using (var j = Venta())
        {
            j.Ejecutar("type Venta/CodigoIF 111", "type Venta/CodigoIF 222", "click Venta/DescuentoGlobalBtn");
            // The panel shows the sum of the row totals before this discount.
            Assert.Equal("$200.50", j.Texto("PanelDescuentoGlobal/TotalActual"));

            j.Ejecutar("type PanelDescuentoGlobal/DescuentoNumeroIF 20", "type PanelDescuentoGlobal/DescuentoPorcentualIF 10");
            // 200.50 − 20 = 180.50, and 10% off that gives 162.45.
            Assert.Equal("180.50 162.45", j.Texto("PanelDescuentoGlobal/DescuentoPesoTxt") + " " + j.Texto("PanelDescuentoGlobal/DescuentoPorcentualTxt"));

            j.Ejecutar("click PanelDescuentoGlobal/AplicarBtn");
            // The pesos are split evenly over the rows, 10 each, and the percent is then taken
            // from each row's remainder. Yerba gets 10 + 10% of 140 = 24.00, Azúcar 10 + 10% of
            // 40.50 = 14.05, 38.05 in all.
            Assert.Equal("111 Yerba 150.00 1 150.00 0.00 24.00 126.00", Fila(j, 0));
            Assert.Equal("222 Azúcar 50.50 1 50.50 0.00 14.05 36.45", Fila(j, 1));
            Assert.Equal("2 200.50 0.00 38.05 162.45", Totales(j));
            Assert.False(j.En("PanelDescuentoGlobal").activeSelf);
        }
    }

    [Fact]
    public void ElMayoristaAplicaSuPorcentajeYSinMayoristaLoQuita()
    {
        // With no wholesaler stored, the option button is disabled.
        using (var j = Venta(mayorista: false))
            Ve("PanelOpcionesGenerales/MayoristaBtn: Button (not clickable)", j.Ejecutar("click Venta/OpcionesBtn", "show"));

        using (var j = Venta())
        {
            j.Ejecutar("type Venta/CodigoIF 111", "type Venta/CodigoIF 222", "click Venta/OpcionesBtn", "click PanelOpcionesGenerales/MayoristaBtn");
            string pantalla = j.Pantalla();
            // Index 0 is a placeholder, 1 removes the wholesaler, and from 2 onward come the
            // stored ones with their discount.
            Ve("MayoristasDropdown: Dropdown \"Elegir mayorista...\" [0: Elegir mayorista... | 1: Sin mayorista (0%) | 2: Acme (-10.00%)]", pantalla);
            Ve("PanelSeleccionMayorista/SeleccionarBtn: Button (not clickable)", pantalla);
            Assert.False(j.En("PanelOpcionesGenerales").activeSelf);

            j.Ejecutar("choose PanelSeleccionMayorista/MayoristasDropdown 2", "click PanelSeleccionMayorista/SeleccionarBtn", "type Venta/CodigoIF 222");
            // The 10% reaches every row, those added before choosing and the one after: 15.00 +
            // 5.05 + 5.05 = 25.10, which is 10% of 251.00.
            Assert.Equal("222 Azúcar 50.50 1 50.50 0.00 5.05 45.45", Fila(j, 2));
            Assert.Equal("3 251.00 0.00 25.10 225.90", Totales(j));
            // Choosing the wholesaler also writes its name and discount into the observations.
            Assert.Equal("MAYORISTA: Acme (-10.00%)", j.Campo("Venta/ObservacionesIF"));

            j.Ejecutar("click Venta/OpcionesBtn", "click PanelOpcionesGenerales/MayoristaBtn", "choose PanelSeleccionMayorista/MayoristasDropdown 1", "click PanelSeleccionMayorista/SeleccionarBtn");
            // "Sin mayorista" removes the global discount from every row and empties the
            // observations.
            Assert.Equal("3 251.00 0.00 0.00 251.00", Totales(j));
            Assert.Equal("", j.Campo("Venta/ObservacionesIF"));
        }
    }

    [Fact]
    public void VendedoresYMediosDePagoHabilitadosConCuotasSoloSiLasAcepta()
    {
        using (var j = Venta())
        {
            string pantalla = j.Pantalla();
            Ve("Venta/VendedorDropdown: Dropdown \"Ana Ruiz\" [0: Ana Ruiz | 1: Beto Paz]", pantalla);
            // The disabled Cheque is left out, the multiple-payment entry comes last, and the
            // first seller and method start selected.
            Ve("Venta/MedioDePagoDropdown: Dropdown \"Efectivo\" [0: Efectivo | 1: Tarjeta | 2: Múltiples medios de pago]", pantalla);
            // Installments can be typed only for Tarjeta, the method stored with cuotas "Sí".
            Ve("Venta/CuotasIF: InputField \"1\" (not editable)", pantalla);
            Ve("Venta/CuotasIF: InputField \"1\" (editable)", j.Ejecutar("choose Venta/MedioDePagoDropdown 1", "show"));
            Ve("Venta/CuotasIF: InputField \"1\" (not editable)", j.Ejecutar("choose Venta/MedioDePagoDropdown 0", "show"));
        }
    }

    [Fact]
    public void VariosMediosDePagoDebenSumarElTotalYSeGuardanJuntos()
    {
        using (var j = Venta())
        {
            // Closing the multiple-payment panel without accepting puts the method dropdown back
            // on index 0.
            j.Ejecutar("type Venta/CodigoIF 111", "type Venta/CodigoIF 222", "choose Venta/MedioDePagoDropdown 2", "click PanelMultiplesPagos/CerrarBtn");
            Assert.Equal(0, j.En("Venta/MedioDePagoDropdown").GetComponent<Dropdown>().value);

            string pantalla = j.Ejecutar("choose Venta/MedioDePagoDropdown 2", "show");
            // The panel shows the total to be covered, 200.50.
            Ve("$200.50\"", pantalla);
            Ve("PrimerMdpagoDropdown: Dropdown \"Elegir primer medio de pago\" [0: Elegir primer medio de pago | 1: Efectivo | 2: Tarjeta]", pantalla);
            // The second method stays disabled while no first one is chosen.
            Ve("PanelMultiplesPagos/SegundoMdpagoDropdown: Dropdown \"Elegir segundo medio de pago\" [0: Elegir segundo medio de pago | 1: Efectivo | 2: Tarjeta] (disabled)", pantalla);

            j.Ejecutar("choose PanelMultiplesPagos/PrimerMdpagoDropdown 1", "type PanelMultiplesPagos/PrimerMontoIF 100", "type PanelMultiplesPagos/PrimerCuotaIF 1",
                "choose PanelMultiplesPagos/SegundoMdpagoDropdown 2", "type PanelMultiplesPagos/SegundoMontoIF 100", "type PanelMultiplesPagos/SegundaCuotaIF 3");
            // 100 + 100 = 200.00 falls short of 200.50, so Aceptar stays disabled.
            Ve("AceptarBtn: Button (not clickable)", j.Pantalla());

            // The second method back to its placeholder and chosen again: the amounts are matched anew.
            j.Ejecutar("type PanelMultiplesPagos/SegundoMontoIF 100.5", "choose PanelMultiplesPagos/SegundoMdpagoDropdown 0", "choose PanelMultiplesPagos/SegundoMdpagoDropdown 2",
                "type PanelMultiplesPagos/SegundoMontoIF 50", "type PanelMultiplesPagos/SegundaCuotaIF 3");
            Ve("AceptarBtn: Button (not clickable)", j.Pantalla());

            // Amounts are saved as typed, with each method's installments. Both rows carry the
            // same text, so DISTINCT returns one.
            j.Ejecutar("type PanelMultiplesPagos/SegundoMontoIF 100.5", "click PanelMultiplesPagos/AceptarBtn", "click Venta/CerrarVentaBtn", "click PanelConfirmacionCierreVenta/ConfirmarBtn");
            Assert.Equal(new[] { "Efectivo (1 cuotas | $100), Tarjeta (3 cuotas | $100.5)" }, Jugador.Filas("SELECT DISTINCT \"medio de pago\" FROM VentasDelDia").Select(f => f[0]));
            // No wholesaler was chosen, so its ledger stays empty.
            Assert.Equal(0, Cuenta("\"MAYORISTA: Acme\""));
        }
    }

    [Fact]
    public void CerrarLaVentaLaRegistraDescuentaStockYSumaAlVendedorYAlMayorista()
    {
        using (var j = Venta())
        {
            // The quantity 2 applies only to Yerba (300.00); Azúcar gets the reset quantity of 1.
            // Acme's 10% takes 30 and 5.05, Beto is index 1, and Tarjeta has 3 installments.
            j.Ejecutar("type Venta/CantidadIF 2", "type Venta/CodigoIF 111", "type Venta/CodigoIF 222",
                "click Venta/OpcionesBtn", "click PanelOpcionesGenerales/MayoristaBtn", "choose PanelSeleccionMayorista/MayoristasDropdown 2", "click PanelSeleccionMayorista/SeleccionarBtn",
                "choose Venta/VendedorDropdown 1", "choose Venta/MedioDePagoDropdown 1", "type Venta/CuotasIF 3",
                "click Venta/CerrarVentaBtn", "click PanelConfirmacionCierreVenta/VolverBtn");
            Assert.False(j.En("PanelConfirmacionCierreVenta").activeSelf);
            // Backing out of the confirmation saves nothing.
            Assert.Equal(0, Cuenta("VentasDelDia"));

            j.Ejecutar("click Venta/CerrarVentaBtn", "click PanelConfirmacionCierreVenta/ConfirmarBtn");
            const string columnas = "SELECT codigo, cantidad, \"descuento global\", total, vendedor, \"medio de pago\", observaciones, \"fecha de venta\" FROM ";
            var ventas = Jugador.Filas(columnas + "VentasDelDia");
            // Whole amounts are stored without decimals, as in "30" and "270", while 5.05 and
            // 45.45 keep theirs. The method reads "Tarjeta (3)".
            Assert.Equal(new[] { "111 2 30 270 Beto Paz Tarjeta (3) MAYORISTA: Acme (-10.00%)", "222 1 5.05 45.45 Beto Paz Tarjeta (3) MAYORISTA: Acme (-10.00%)" },
                ventas.Select(f => string.Join(" ", f.Take(7))));
            // Both rows of one sale share one date and time.
            Assert.Equal(ventas[0][7], ventas[1][7]);
            // The ledger receives exactly the rows written to VentasDelDia.
            Assert.Equal(ventas.Select(f => string.Join("|", f)), Jugador.Filas(columnas + "\"MAYORISTA: Acme\"").Select(f => string.Join("|", f)));
            // The wholesaler's last sale is today's date, and its total is 270 + 45.45 = 315.45.
            Assert.Equal(new[] { DateTime.Now.ToString("dd/MM/yyyy"), "315.45" }, Jugador.Filas("SELECT \"ultima venta\", \"venta total\" FROM Mayoristas")[0]);
            // Stock drops by the quantities sold, 20 − 2 and 10 − 1, while Café's 5 is untouched.
            Assert.Equal("18 9 5", string.Join(" ", Jugador.Filas("SELECT stock FROM Mercaderia ORDER BY codigo").Select(f => f[0])));
            // Only the chosen seller's venta historica grows, by the sale total of 315.45.
            Assert.Equal("0 315.45", string.Join(" ", Jugador.Filas("SELECT \"venta historica\" FROM Empleados ORDER BY id").Select(f => f[0])));
            j.Ejecutar("wait 0");
            // After closing, the rows and totals are cleared for the next sale.
            Assert.Equal(0, j.En("Venta/Articulos").transform.childCount);
            Assert.Equal("0 0.00 0.00 0.00 0.00", Totales(j));
        }
    }

    [Fact]
    public void CancelarLaVentaRecargaSinGuardarYVolverSoloCierra()
    {
        using (var j = Venta())
        {
            j.Ejecutar("type Venta/CodigoIF 111", "click Venta/OpcionesBtn", "click PanelOpcionesGenerales/CancelarVentaBtn");
            Assert.False(j.En("PanelOpcionesGenerales").activeSelf);
            j.Ejecutar("click PanelCancelarVenta/VolverBtn");
            // Volver only closes the warning; the row stays.
            Assert.False(j.En("PanelCancelarVenta").activeSelf);
            Assert.Equal(1, j.En("Venta/Articulos").transform.childCount);

            j.Ejecutar("click Venta/OpcionesBtn", "click PanelOpcionesGenerales/CancelarVentaBtn", "click PanelCancelarVenta/ConfirmarBtn");
            Assert.Equal(0, j.En("Venta/Articulos").transform.childCount);
            Assert.Equal(0, Cuenta("VentasDelDia"));
            // Cancelling writes nothing and leaves the stock at 20.
            Assert.Equal("20", Jugador.Filas("SELECT stock FROM Mercaderia WHERE codigo = '111'")[0][0]);
        }
    }

    [Fact]
    public void LosRegistrosDeLaCajaOcultanLaVentaYOpcionesLlevaAInicio()
    {
        const string reg = "INSERT INTO Registros (persona, accion, objetivo, cuando, donde) VALUES (@0, @1, @2, '01/01/2026 - 10:00:00 AM', @3)";
        using (var j = Venta(mas: () =>
        {
            Jugador.Sql(reg, "", "Se abrió una nueva caja:", "'CAJA_ABIERTA: 01/01/2026'", "Cajas");
            Jugador.Sql(reg, "Ana Ruiz", "creó la mercadería", "'Yerba'", "Mercadería");
        }))
        {
            j.Ejecutar("type Venta/CodigoIF 111", "click Venta/RegistrosBtn");
            Assert.False(j.En("Venta").activeSelf);
            Assert.Equal(1, j.En("RegistrosCaja/Registros").transform.childCount);
            // Only the Cajas entry is listed, and its empty person leaves the leading space.
            Assert.Equal(" Se abrió una nueva caja: 'CAJA_ABIERTA: 01/01/2026'", j.Texto("RegistrosCaja/Registros/0/Descripcion"));

            j.Ejecutar("click RegistrosCaja/CerrarBtn");
            Assert.True(j.En("Venta").activeSelf);
            Assert.False(j.En("RegistrosCaja").activeSelf);
            // Closing empties the log list but keeps the sale in progress.
            Assert.Equal(0, j.En("RegistrosCaja/Registros").transform.childCount);
            Assert.Equal(1, j.En("Venta/Articulos").transform.childCount);

            j.Ejecutar("click Venta/OpcionesBtn", "click PanelOpcionesGenerales/InicioBtn");
            Assert.Equal("Inicio", Jugador.Escena);
        }
    }

    [Fact]
    public void LosDescuentosSeCombinanYElGlobalSeReparteDeNuevoAlFichar()
    {
        using (var j = Venta())
        {
            j.Ejecutar("type Venta/CodigoIF 111", "click Venta/DescuentoGlobalBtn", "type PanelDescuentoGlobal/DescuentoNumeroIF 20", "click PanelDescuentoGlobal/AplicarBtn");
            // With one row, the whole 20 pesos fall on it.
            Assert.Equal("111 Yerba 150.00 1 150.00 0.00 20.00 130.00", Fila(j, 0));

            j.Ejecutar("type Venta/CodigoIF 222", "click Venta/Articulos/1/OpcionesBtn", "click PanelOpcionesArtFichado/DescuentoBtn",
                "type PanelDescuentoIndividual/DescuentoNumeroIF 0.5", "click PanelDescuentoIndividual/AplicarBtn");
            // Adding Azúcar splits the same 20 pesos again, 10 per row. Azúcar also loses its 0.50
            // unit discount: 50.50 − 0.50 − 10 = 40.00.
            Assert.Equal("111 Yerba 150.00 1 150.00 0.00 10.00 140.00", Fila(j, 0));
            Assert.Equal("222 Azúcar 50.50 1 50.50 0.50 10.00 40.00", Fila(j, 1));
            Assert.Equal("2 200.50 0.50 20.00 180.00", Totales(j));
        }

        // The percent comes off what the per-item discount left, as the preview shows it.
        using (var j = Venta())
        {
            j.Ejecutar("type Venta/CodigoIF 111", "type Venta/CodigoIF 222", "click Venta/Articulos/0/OpcionesBtn", "click PanelOpcionesArtFichado/DescuentoBtn",
                "type PanelDescuentoIndividual/DescuentoNumeroIF 10", "click PanelDescuentoIndividual/AplicarBtn",
                "click Venta/DescuentoGlobalBtn", "type PanelDescuentoGlobal/DescuentoPorcentualIF 20");
            // 200.50 less the 10.00 unit discount is 190.50, and 20% off that leaves 152.40.
            Assert.Equal("152.40", j.Texto("PanelDescuentoGlobal/DescuentoPorcentualTxt"));

            j.Ejecutar("click PanelDescuentoGlobal/AplicarBtn");
            // Each row loses 20% of what remains: Yerba 20% of 140 = 28.00 and Azúcar 20% of 50.50
            // = 10.10, 38.10 in all.
            Assert.Equal("111 Yerba 150.00 1 150.00 10.00 28.00 112.00", Fila(j, 0));
            Assert.Equal("2 200.50 10.00 38.10 152.40", Totales(j));
        }
    }

    [Fact]
    public void ElDescuentoDeOtraFilaNoTocaLaFilaAbiertaAntes()
    {
        using (var j = Venta())
        {
            j.Ejecutar("type Venta/CodigoIF 111", "type Venta/CodigoIF 222", "click Venta/Articulos/0/OpcionesBtn", "click PanelOpcionesArtFichado/DescuentoBtn",
                "type PanelDescuentoIndividual/DescuentoNumeroIF 10", "click PanelDescuentoIndividual/AplicarBtn",
                "click Venta/Articulos/1/OpcionesBtn", "click PanelOpcionesArtFichado/DescuentoBtn");
            // The panel opens on Azúcar's 50.50 with empty fields, not on the 10 typed for Yerba.
            Assert.Equal("$50.50 50.50 50.50", j.Texto("PanelDescuentoIndividual/SubtotalActual") + " " + j.Texto("PanelDescuentoIndividual/DescuentoPesoTxt") + " " + j.Texto("PanelDescuentoIndividual/DescuentoPorcentualTxt"));

            j.Ejecutar("click PanelDescuentoIndividual/AplicarBtn");
            // Applying empty fields changes neither row.
            Assert.Equal("111 Yerba 150.00 1 150.00 10.00 0.00 140.00", Fila(j, 0));
            Assert.Equal("2 200.50 10.00 0.00 190.50", Totales(j));
        }
    }

    [Fact]
    public void LosMontosSeComparanAlCentavoYUnMedioSoloDejaElPagoMultiple()
    {
        using (var j = Venta())
        {
            // Café costs 100.30, and the two parts 60.10 + 40.20 add up to it.
            j.Ejecutar("type Venta/CodigoIF 333", "choose Venta/MedioDePagoDropdown 2",
                "choose PanelMultiplesPagos/PrimerMdpagoDropdown 1", "type PanelMultiplesPagos/PrimerMontoIF 60.10", "type PanelMultiplesPagos/PrimerCuotaIF 1",
                "choose PanelMultiplesPagos/SegundoMdpagoDropdown 2", "type PanelMultiplesPagos/SegundoMontoIF 40.20", "type PanelMultiplesPagos/SegundaCuotaIF 1");
            // Sums are compared to the cent, so any floating-point remainder in 60.10 + 40.20 does
            // not reject the match.
            Ve("AceptarBtn: Button (clickable)", j.Pantalla());
            // Choosing a third method without an amount disables Aceptar; putting it back on its
            // placeholder enables it again.
            Ve("AceptarBtn: Button (not clickable)", j.Ejecutar("choose PanelMultiplesPagos/TercerMdpagoDropdown 1", "show"));
            Ve("AceptarBtn: Button (clickable)", j.Ejecutar("choose PanelMultiplesPagos/TercerMdpagoDropdown 0", "show"));

            j.Ejecutar("click PanelMultiplesPagos/AceptarBtn", "choose Venta/MedioDePagoDropdown 0", "click Venta/CerrarVentaBtn", "click PanelConfirmacionCierreVenta/ConfirmarBtn");
            // Switching back to a single method after accepting the split saves only "Efectivo
            // (1)".
            Assert.Equal("Efectivo (1)", Jugador.Filas("SELECT \"medio de pago\" FROM VentasDelDia")[0][0]);
        }
    }
}
