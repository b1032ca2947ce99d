/*
 * End-to-end tests of the merchandise screen. Each test opens the "Mercaderia" scene through
 * Jugador, optionally seeding the database first with the Action passed to its constructor. It
 * then drives the UI with "click"/"type" commands through Ejecutar. Results are checked three
 * ways: against the text dump from Pantalla, against field and label texts, and against rows read
 * back with Jugador.Filas. The shared arrays Campos, Yerba and Azucar give the form-field order
 * and two seed articles, and the small helpers build the scene paths those commands and assertions
 * use.
 */
using static Jugador;
using System;
using static System.StringComparison;
using System.Linq;
using Xunit;

public class MercaderiaTests
{
    /// <summary>
    /// Lista ends with a slash so that a row index or child name can be appended directly, as in
    /// Lista + "1/Producto".
    /// </summary>
    const string Lista = "Canvas/Lista/Contenido/", Crear = "Canvas/PanelCrearMercaderia", Editar = "Canvas/PanelEditarMercaderia";
    static readonly string[] Campos = { "Codigo", "Nombre", "Precio", "Stock", "Promocion", "UnidadesVendidas", "Fabricante", "Proveedor", "Fecha" };
    /// <summary>
    /// Values follow the INSERT column order, so for Yerba 1500.5 is the price, 10 the promocion,
    /// 20 the stock and 3 the units sold.
    /// </summary>
    static readonly object[] Yerba = { "ABC1", "Yerba", 1500.5, 10.0, 20.0, 3.0, "Taragüi", "Distri SA", "01/02/2026" };
    static readonly object[] Azucar = { "DEF2", "Azúcar", 900.0, 0.0, 5.0, 0.0, "Ledesma", "-", "02/02/2026" };

    /// <summary>The articles as CreacionMercaderia stores them.</summary>
    static Action Articulos(params object[][] filas) => () =>
    {
        // Returns a deferred seeding step for the Jugador constructor; each row's nine values bind
        // in order to @0..@8.
        foreach (var f in filas)
            Jugador.Sql("INSERT INTO Mercaderia (codigo, producto, 'precio unitario', promocion, stock, 'unidades vendidas', fabricante, proveedor, 'fecha de creacion') VALUES (@0, @1, @2, @3, @4, @5, @6, @7, @8)", f);
    };

    /// <summary>
    /// Builds an input-field path, e.g. Campo(Crear, "Precio") gives
    /// "Canvas/PanelCrearMercaderia/Campos/Precio/PrecioIF".
    /// </summary>
    static string Campo(string panel, string nombre) => $"{panel}/Campos/{nombre}/{nombre}IF";

    /// <summary>
    /// Reads the nine cell texts of list row fila by child index, e.g.
    /// "Canvas/Lista/Contenido/0/3"; the list shows promocion before stock and ends with date,
    /// proveedor, fabricante.
    /// </summary>
    static string[] Fila(Jugador j, int fila) => Enumerable.Range(0, 9).Select(i => j.Texto(Lista + fila + "/" + i)).ToArray();

    /// <summary>
    /// Yields the start of a button's dump line, trailing space included, so callers append
    /// "(clickable)" or "(not clickable)"; panel is given without the "Canvas/" prefix.
    /// </summary>
    static string Boton(string panel, string boton) => $"Canvas/{panel}/{boton}Btn: Button ";

    [Fact]
    public void LaListaMuestraCadaArticuloConSusDatosYSuBotonDeOpciones()
    {
        using (var j = new Jugador("Mercaderia", Articulos(Yerba, Azucar)))
        {
            Assert.Contains("Canvas/Lista/Contenido/FilaMercaderia(Clone)/OpcionesBtn: Button (clickable)", j.Pantalla(), Ordinal);
            // The list formats the price with two decimals (1500.5 becomes "1500.50") and whole
            // numbers without decimals (10.0 becomes "10").
            Assert.Equal(new[] { "ABC1", "Yerba", "1500.50", "10", "20", "3", "01/02/2026", "Distri SA", "Taragüi" }, Fila(j, 0));
            Assert.Equal("Azúcar", j.Texto(Lista + "1/Producto"));
        }
    }

    [Fact]
    public void CrearGuardaElArticuloConLosValoresPorDefectoLoRegistraYRecargaLaLista()
    {
        using (var j = new Jugador("Mercaderia"))
        {
            // Typing into the create form, closing it and reopening it sets up the check that
            // reopening clears the fields.
            j.Ejecutar("click Canvas/OpcionesBtn", "click Canvas/PanelOpcionesGenerales/CrearBtn", $"type {Campo(Crear, "Codigo")} C300", $"type {Campo(Crear, "Nombre")} yerba",
                "click Canvas/PanelCrearMercaderia/CerrarBtn", "click Canvas/OpcionesBtn", "click Canvas/PanelOpcionesGenerales/CrearBtn");
            Assert.Equal(new[] { "", "" }, new[] { "Codigo", "Nombre" }.Select(c => j.Campo(Campo(Crear, c))));
            j.Ejecutar($"type {Campo(Crear, "Codigo")} P1", $"type {Campo(Crear, "Nombre")} Pan", $"type {Campo(Crear, "Precio")} 2.5");
            Assert.Contains(Boton("PanelCrearMercaderia", "Crear") + "(not clickable)", j.Pantalla(), Ordinal);
            j.Ejecutar($"type {Campo(Crear, "Stock")} 4", "click Canvas/PanelCrearMercaderia/CrearBtn");

            // The creation date is stored and shown as today's date in dd/MM/yyyy form.
            var hoy = DateTime.Now.ToString("dd/MM/yyyy");
            // Fields not on the form get defaults: promocion and units sold "0", fabricante and
            // proveedor "-". The price keeps its stored form "2.5".
            Assert.Equal(new[] { "P1", "Pan", "2.5", "0", "4", "0", "-", "-", hoy },
                Jugador.Filas("SELECT codigo, producto, [precio unitario], promocion, stock, [unidades vendidas], fabricante, proveedor, [fecha de creacion] FROM Mercaderia").Single());
            // With no session the log entry is signed "Anónimo", and the product name is quoted as
            // the target.
            Assert.Equal(new[] { "Anónimo", "creó la mercadería", "'Pan'", "Mercadería" }, UltimoRegistro());
            // After a successful create the list is reloaded and the panel is closed.
            Assert.Equal(new[] { "P1", "Pan", "2.50", "0", "4", "0", hoy, "-", "-" }, Fila(j, 0));
            Assert.False(j.En(Crear).activeSelf);
        }
    }

    [Fact]
    public void EditarLlenaElFormularioDesdeLaFilaYGuardaPorElCodigoAnterior()
    {
        using (var j = new Jugador("Mercaderia", Articulos(Yerba, Azucar)))
        {
            j.Ejecutar($"click {Lista}0/OpcionesBtn", "click Canvas/PanelOpcionesMercaderia/EditarBtn");
            // The edit form is filled from the chosen row, with stock 20 and promocion 10 mapped
            // back to their own fields.
            Assert.Equal(new[] { "ABC1", "Yerba", "1500.50", "20", "10", "3", "Taragüi", "Distri SA", "01/02/2026" },
                Campos.Select(c => j.Campo(Campo(Editar, c))));
            // Blanking a required field such as Stock disables Confirmar.
            j.Ejecutar($"type {Campo(Editar, "Stock")} ");
            Assert.Contains(Boton("PanelEditarMercaderia", "Confirmar") + "(not clickable)", j.Pantalla(), Ordinal);
            // The code itself is changed and Fabricante is blanked, so the save has to locate the
            // row by its previous code.
            j.Ejecutar($"type {Campo(Editar, "Stock")} 7", $"type {Campo(Editar, "Codigo")} XYZ9", $"type {Campo(Editar, "Nombre")} Yerba Mate",
                $"type {Campo(Editar, "Fabricante")} ", "click Canvas/PanelEditarMercaderia/ConfirmarBtn");

            // The first row by id now carries the new code, so the row was updated in place rather
            // than inserted. The blank fabricante was stored as "-" and the untouched price kept
            // its value.
            Assert.Equal(new[] { "XYZ9", "Yerba Mate", "1500.5", "7", "-" },
                Jugador.Filas("SELECT codigo, producto, [precio unitario], stock, fabricante FROM Mercaderia ORDER BY id").First());
            Assert.Equal(new[] { "Anónimo", "editó la mercadería", "'Yerba Mate'", "Mercadería" }, UltimoRegistro());
            Assert.Equal("Yerba Mate", j.Texto(Lista + "0/Producto"));
        }
    }

    [Fact]
    public void EliminarAvisaConElNombreEnMayusculasYSoloBorraAlConfirmar()
    {
        using (var j = new Jugador("Mercaderia", Articulos(Yerba, Azucar)))
        {
            j.Ejecutar($"click {Lista}0/OpcionesBtn", "click Canvas/PanelOpcionesMercaderia/EliminarBtn");
            // The warning shows the product name in upper case.
            Assert.Equal("¿Eliminar permanentemente la mercadería YERBA?\nSe borrarán todos sus datos.", j.Texto("Canvas/PanelEliminarMercaderia/Mensaje"));
            // Cancelling only hides the warning; both rows stay in the table.
            j.Ejecutar("click Canvas/PanelEliminarMercaderia/CancelarBtn");
            Assert.False(j.En("Canvas/PanelEliminarMercaderia").activeSelf);
            Assert.Equal(2, Jugador.Filas("SELECT codigo FROM Mercaderia").Count);

            // Confirming deletes Yerba and leaves only Azucar (DEF2).
            j.Ejecutar($"click {Lista}0/OpcionesBtn", "click Canvas/PanelOpcionesMercaderia/EliminarBtn", "click Canvas/PanelEliminarMercaderia/EliminarBtn");
            Assert.Equal("DEF2", Jugador.Filas("SELECT codigo FROM Mercaderia").Single()[0]);
            // The log target uses the upper-cased name, matching the warning text.
            Assert.Equal(new[] { "Anónimo", "eliminó la mercadería", "'YERBA'", "Mercadería" }, UltimoRegistro());
            // The list is rebuilt, so only one row remains and Azucar moves to index 0.
            Assert.Equal(1, j.En("Canvas/Lista/Contenido").transform.childCount);
            Assert.Equal("Azúcar", j.Texto(Lista + "0/Producto"));
        }
    }

    [Fact]
    public void LosRegistrosDeMercaderiaOcultanLaListaHastaCerrarlosYHayVueltaAlInicio()
    {
        Action antes = () =>
        {
            Articulos(Yerba)();
            // Two log entries with different places are seeded; only the Mercadería one may appear
            // on this screen. The doubled quotes in SQL store the target as 'Pan'.
            Jugador.Sql("INSERT INTO Registros (persona, accion, objetivo, cuando, donde) VALUES ('Ana', 'creó la mercadería', '''Pan''', '01/02/2026 - 10:00:00 AM', 'Mercadería'), ('Ana', 'creó el medio de pago', '''Efectivo''', '-', 'MediosDePago')");
        };
        using (var j = new Jugador("Mercaderia", antes))
        {
            j.Ejecutar("click Canvas/OpcionesBtn", "click Canvas/PanelOpcionesGenerales/RegistrosBtn");
            var pantalla = j.Pantalla();
            // Each entry's description joins persona, accion and objetivo with spaces.
            Assert.Contains("Registro(Clone)/Cuando: Text \"01/02/2026 - 10:00:00 AM\"", pantalla, Ordinal);
            Assert.Contains("Registro(Clone)/Descripcion: Text \"Ana creó la mercadería 'Pan'\"", pantalla, Ordinal);
            Assert.DoesNotContain("Efectivo", pantalla, Ordinal);
            // While the log panel is open, the article list and the options panel are hidden.
            Assert.DoesNotContain("Canvas/Lista", pantalla, Ordinal);
            Assert.DoesNotContain("PanelOpcionesGenerales", pantalla, Ordinal);

            j.Ejecutar("click Canvas/PanelRegistros/CerrarBtn");
            Assert.Contains("Canvas/Lista/Contenido/FilaMercaderia(Clone)/Producto: Text \"Yerba\"", j.Pantalla(), Ordinal);
            // Closing the panel brings the list back and removes the cloned entries.
            Assert.Equal(0, j.En("Canvas/PanelRegistros/Contenido").transform.childCount);

            // The Inicio option loads the scene named "Inicio".
            j.Ejecutar("click Canvas/OpcionesBtn", "click Canvas/PanelOpcionesGenerales/InicioBtn");
            Assert.Equal("Inicio", Jugador.Escena);
        }
    }

    [Fact]
    public void CrearRechazaUnCodigoOUnNombreEnUsoEnCualquierCaso()
    {
        using (var j = new Jugador("Mercaderia", Articulos(Yerba)))
        {
            // Price and stock are filled first, so only the code and name decide whether Crear is
            // accepted.
            j.Ejecutar("click Canvas/OpcionesBtn", "click Canvas/PanelOpcionesGenerales/CrearBtn", $"type {Campo(Crear, "Precio")} 1", $"type {Campo(Crear, "Stock")} 1");
            // Covers an exact duplicate code, the same code in another case, and an existing name
            // in another case.
            foreach (var (codigo, nombre) in new[] { ("ABC1", "Otro"), ("abc1", "Otro"), ("Z9", "yERBA") })
            {
                j.Ejecutar($"type {Campo(Crear, "Codigo")} {codigo}", $"type {Campo(Crear, "Nombre")} {nombre}", "click Canvas/PanelCrearMercaderia/CrearBtn");
                // The error panel is the last child of Canvas, so its path uses that index.
                var error = "Canvas/" + (j.En("Canvas").transform.childCount - 1);
                Assert.Equal("Error: Producto duplicado", j.Texto(error + "/Titulo"));
                Assert.False(j.En(Crear).activeSelf);
                j.Ejecutar($"click {error}/CerrarBtn");
                // After the error is closed the create form reopens with the typed code kept.
                Assert.Contains($"{Campo(Crear, "Codigo")}: InputField \"{codigo}\"", j.Pantalla(), Ordinal);
            }
            Assert.Single(Jugador.Filas("SELECT codigo FROM Mercaderia"));
        }
    }

    [Fact]
    public void EditarRechazaElNombreDeOtroArticuloEnCualquierCaso()
    {
        using (var j = new Jugador("Mercaderia", Articulos(Yerba, Azucar)))
        {
            // Azucar (row 1) is renamed to "yerba", which clashes with Yerba regardless of case.
            j.Ejecutar($"click {Lista}1/OpcionesBtn", "click Canvas/PanelOpcionesMercaderia/EditarBtn",
                $"type {Campo(Editar, "Nombre")} yerba", "click Canvas/PanelEditarMercaderia/ConfirmarBtn");
            Assert.Equal("Error: Producto duplicado", j.Texto("Canvas/PanelError(Clone)/Titulo"));
            Assert.False(j.En(Editar).activeSelf);
            // Both names are unchanged in the table, so the rejected edit wrote nothing.
            Assert.Equal(new[] { "Yerba", "Azúcar" }, Jugador.Filas("SELECT producto FROM Mercaderia ORDER BY id").Select(f => f[0]));
            j.Ejecutar("click Canvas/PanelError(Clone)/CerrarBtn");
            // Closing the error brings back the edit panel, so the user can correct the name.
            Assert.True(j.En(Editar).activeSelf);
        }
    }

    [Fact]
    public void CrearYConfirmarPidenCodigoNombrePrecioYStock()
    {
        using (var j = new Jugador("Mercaderia", Articulos(Yerba)))
        {
            j.Ejecutar("click Canvas/OpcionesBtn", "click Canvas/PanelOpcionesGenerales/CrearBtn");
            // Fills Codigo, Nombre, Precio and Stock with "1", which makes Crear clickable.
            j.Ejecutar(Campos.Take(4).Select(c => $"type {Campo(Crear, c)} 1").ToArray());
            foreach (var (panel, boton) in new[] { (Crear, "CrearBtn"), (Editar, "ConfirmarBtn") })
            {
                // For the edit pass, the create panel is closed and Yerba's edit form is opened,
                // so its fields start prefilled.
                if (panel == Editar) j.Ejecutar("click Canvas/PanelCrearMercaderia/CerrarBtn", $"click {Lista}0/OpcionesBtn", "click Canvas/PanelOpcionesMercaderia/EditarBtn");
                foreach (var c in Campos.Take(4))
                {
                    // Each required field is blanked and then restored to its previous value. The
                    // button must be disabled while the field is empty and enabled again once it
                    // is refilled.
                    var antes = j.Campo(Campo(panel, c));
                    j.Ejecutar($"type {Campo(panel, c)} ");
                    Assert.False(Clicable(j, panel + "/" + boton));
                    j.Ejecutar($"type {Campo(panel, c)} {antes}");
                    Assert.True(Clicable(j, panel + "/" + boton));
                }
            }
        }
    }
}
