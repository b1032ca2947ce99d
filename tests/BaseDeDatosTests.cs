/*
 * Writes one log entry through CreacionDeRegistros, wired to a ConexionDB on the same object, then
 * reads Registros back and expects exactly one row whose five columns hold the arguments in the
 * order they were passed.
 */
using UnityEngine;
using Xunit;

public class BaseDeDatosTests
{
    [Fact]
    public void UnRegistroQuedaEnLaBaseQueConexionDBCreaDelEsquema()
    {
        using (new Jugador("Ninguna"))
        {
            var objeto = new GameObject("Registros");
            var registros = objeto.AddComponent<CreacionDeRegistros>();
            registros.DBScript = objeto.AddComponent<ConexionDB>();

            registros.CrearRegistro("Ana", "creó la mercadería", "Yerba", "01/01/2026 10:00", "Mercadería");

            var filas = Jugador.Filas("SELECT persona, accion, objetivo, cuando, donde FROM Registros");
            Assert.Single(filas);
            Assert.Equal(new[] { "Ana", "creó la mercadería", "Yerba", "01/01/2026 10:00", "Mercadería" }, filas[0]);
        }
    }
}
