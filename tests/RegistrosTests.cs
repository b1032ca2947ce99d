/*
 * Tests of the log screen in the "Registros" scene. Each test seeds three entries whose insertion
 * order differs from their date order. The helpers then read the displayed list as "cuando |
 * descripción | donde" lines and reduce each line to its day of month. Through these, the tests
 * check filtering by place, sorting by date and reset, plus the clear-all action signed by the
 * session name or by "Anónimo".
 */
using static Jugador;
using System.Linq;
using UnityEngine;
using Xunit;

public class RegistrosTests
{
    /// <summary>Log entries as CreacionDeRegistros writes them, out of date order.</summary>
    static void Entradas()
    {
        // Days 10, 12, 11 are inserted in that order, so the date sorts give a visible reordering.
        // The Cajas entry has an empty persona.
        foreach (var e in new[]
        {
            new[] { "Ana Ruiz", "creó la mercadería", "'Yerba'", "10/03/2026 - 08:00:00 AM", "Mercadería" },
            new[] { "", "Se abrió una nueva caja:", "'CAJA_ABIERTA: 12/03/2026'", "12/03/2026 - 09:00:00 AM", "Cajas" },
            new[] { "Ana Ruiz", "editó la mercadería", "'Té'", "11/03/2026 - 08:00:00 AM", "Mercadería" },
        })
            Jugador.Sql("INSERT INTO Registros (persona, accion, objetivo, cuando, donde) VALUES (@0, @1, @2, @3, @4)", e);
    }

    /// <summary>
    /// For each entry under "Registros", joins the texts of its first three children with " | ".
    /// </summary>
    static string[] Lista(Jugador j) => j.En("Registros").transform.Cast<Transform>()
        .Select(r => string.Join(" | ", Enumerable.Range(0, 3).Select(i => r.GetChild(i).GetComponent<UnityEngine.UI.Text>().text))).ToArray();

    /// <summary>
    /// Keeps the first two characters of each line, the day, e.g. "10/03/2026 - ..." gives "10".
    /// </summary>
    static string[] Cuandos(Jugador j) => Lista(j).Select(f => f.Substring(0, 2)).ToArray();

    [Fact]
    public void ElRegistroMuestraCadaEntradaYSeFiltraPorLugarSeOrdenaPorFechaYSeReinicia()
    {
        using (var j = new Jugador("Registros", Entradas))
        {
            Ve("Registros/RegistroGeneral(Clone)/Descripcion: Text \"Ana Ruiz creó la mercadería 'Yerba'\"", j.Pantalla());
            // Before any filter, entries appear in insertion order. The empty persona leaves a
            // leading space in the description, which gives two spaces after the bar.
            Assert.Equal(new[]
            {
                "10/03/2026 - 08:00:00 AM | Ana Ruiz creó la mercadería 'Yerba' | Mercadería",
                "12/03/2026 - 09:00:00 AM |  Se abrió una nueva caja: 'CAJA_ABIERTA: 12/03/2026' | Cajas",
                "11/03/2026 - 08:00:00 AM | Ana Ruiz editó la mercadería 'Té' | Mercadería",
            }, Lista(j));

            j.Ejecutar("click Filtros/FechaDESC");
            Assert.Equal(new[] { "12", "11", "10" }, Cuandos(j));
            j.Ejecutar("click Filtros/FechaASC");
            Assert.Equal(new[] { "10", "11", "12" }, Cuandos(j));

            // A place filter keeps only entries whose donde matches, here the single Cajas entry
            // on day 12.
            j.Ejecutar("click Filtros/Cajas");
            Assert.Equal(new[] { "12" }, Cuandos(j));
            j.Ejecutar("click Filtros/Mercaderia");
            Assert.Equal(new[] { "10", "11" }, Cuandos(j));
            // After a place, the date buttons keep to that place.
            j.Ejecutar("click Filtros/FechaDESC");
            Assert.Equal(new[] { "11", "10" }, Cuandos(j));

            // Reset restores every place and the insertion order.
            j.Ejecutar("click Filtros/BotonReiniciar");
            Assert.Equal(new[] { "10", "12", "11" }, Cuandos(j));
        }
    }

    [Fact]
    public void EliminarLosRegistrosDejaSoloLaEntradaNuevaYElPanelDeOpcionesVaAInicio()
    {
        // Besides the entries, a session name is stored in PlayerPrefs so the clear-all entry is
        // signed with it.
        using (var j = new Jugador("Registros", () => { Entradas(); PlayerPrefs.SetString("sesionIniciada-nombre", "Ana Ruiz"); }))
        {
            j.Ejecutar("click BotonOpciones", "click PanelOpciones/BotonEliminarRegistros");
            Assert.False(j.En("PanelOpciones").activeSelf);
            j.Ejecutar("click PanelAdvertenciaEliminarRegistros/BotonCancelar");
            Assert.False(j.En("PanelAdvertenciaEliminarRegistros").activeSelf);
            // Cancelling the warning deletes nothing; all three rows remain.
            Assert.Equal("3", Jugador.Filas("SELECT COUNT(*) FROM Registros")[0][0]);

            j.Ejecutar("click BotonOpciones", "click PanelOpciones/BotonEliminarRegistros", "click PanelAdvertenciaEliminarRegistros/BotonConfirmar");
            // Confirming empties the table and then writes one entry with empty objetivo and
            // donde.
            Assert.Equal(new[] { "Ana Ruiz", "eliminó todos los registros del sistema.", "", "" }, Jugador.Filas("SELECT persona, accion, objetivo, donde FROM Registros").Single());
            Assert.False(j.En("PanelAdvertenciaEliminarRegistros").activeSelf);
            // Because objetivo and donde are empty, the line ends in two spaces, a bar and a
            // space.
            Assert.EndsWith(" | Ana Ruiz eliminó todos los registros del sistema.  | ", Lista(j).Single());

            j.Ejecutar("click BotonOpciones", "click PanelOpciones/BotonInicio");
            Assert.Equal("Inicio", Jugador.Escena);
        }
    }

    [Fact]
    public void SinSesionLaEliminacionLaFirmaAnonimo()
    {
        using (var j = new Jugador("Registros", Entradas))
        {
            j.Ejecutar("click BotonOpciones", "click PanelOpciones/BotonEliminarRegistros", "click PanelAdvertenciaEliminarRegistros/BotonConfirmar");
            // With no session name stored, the clear-all entry is signed "Anónimo".
            Assert.Equal("Anónimo", Jugador.Filas("SELECT persona FROM Registros").Single()[0]);
        }
    }
}
