/*
 * Drives the first-run wizard scene through a Jugador, typing and clicking by object path, and
 * checks what each step writes to the database and to PlayerPrefs. Pasos holds the commands of
 * every panel in order, and Hasta replays a prefix of them so that a test starts on a given panel.
 * PuntoEncendido reads which dot of the slider is lit. Reiniciar rebuilds the player on the same
 * data folder, showing that the saved step decides where the wizard reopens. Elegir answers the
 * file dialog through Player.In and always puts Console.In back afterwards.
 */
using static Jugador;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IntroduccionTests
{
    // A bare "Inicio" in place of the real scene shows that the wizard loads it.
    static void ConInicio() => Player.AddScene("Inicio", () => new GameObject("PantallaInicio"));

    /// <summary>
    /// Each test builds a fresh player on the Introduccion scene, with ConInicio as its setup, so
    /// that finishing the wizard lands on the bare Inicio scene.
    /// </summary>
    static Jugador Nuevo() => new Jugador("Introduccion", ConInicio);

    /// <summary>Quitting the program and starting it again on the same data folder.</summary>
    static void Reiniciar()
    {
        // Reset comes first, then the real scenes are registered, and only after that is ConInicio
        // run again. LoadNow then opens Introduccion, which chooses its panel from the data saved
        // before the reset.
        Player.Reset();
        Escenas.Program.RegistrarEscenas();
        ConInicio();
        Player.LoadNow("Introduccion");
    }

    // Each step of the wizard: its required fields, then its Siguiente.
    static readonly string[][] Pasos =
    {
        new[] { "click PanelBienvenida/SiguienteBtn" },
        new[] { "type PanelTienda/NombreIF Almacén Sol", "click PanelTienda/SiguienteBtn" },
        new[] { "type PanelDueno/NombreIF Ana", "type PanelDueno/ApellidoIF Pérez", "type PanelDueno/EmailIF ana@sol.com", "type PanelDueno/ContrasenaIF clave1", "type PanelDueno/ComisionIF 5", "click PanelDueno/SiguienteBtn" },
        new[] { "type PanelEmpleado/NombreIF Luis", "type PanelEmpleado/ApellidoIF Gómez", "choose PanelEmpleado/PuestoDropdown 1", "type PanelEmpleado/ComisionIF 3", "click PanelEmpleado/SiguienteBtn" },
        new[] { "type PanelMercaderia/CodigoIF 779", "type PanelMercaderia/NombreIF Yerba", "type PanelMercaderia/PrecioUnitarioIF 1500", "type PanelMercaderia/StockIF 10", "click PanelMercaderia/SiguienteBtn" },
        new[] { "type PanelMedioDePago/NombreIF Efectivo", "click PanelMedioDePago/SiguienteBtn" },
        new[] { "type PanelDolar/ValorDolarIF 1000.5", "click PanelDolar/SiguienteBtn" },
    };

    /// <summary>
    /// Runs the first panel lists, which leaves the wizard on panel index panel. For example,
    /// Hasta(j, 3) passes welcome, store and owner and stops on PanelEmpleado, while Hasta(j,
    /// Pasos.Length) reaches PanelTodoListo.
    /// </summary>
    static void Hasta(Jugador j, int panel) { foreach (var paso in Pasos.Take(panel)) j.Ejecutar(paso); }

    /// <summary>The one lit dot of the slider.</summary>
    static int PuntoEncendido()
    {
        var puntos = Player.FindPath("IndicadorSlider").transform;
        // A dot counts as lit when its Image has a red channel of exactly 0. Single throws if no
        // dot or more than one dot matches, so every call also checks that exactly one dot is lit.
        return Enumerable.Range(0, puntos.childCount).Single(i => puntos.GetChild(i).GetComponent<Image>().color.r == 0f);
    }

    /// <summary>
    /// Writes a one-byte file of that name into the player's data folder and returns its full path,
    /// giving the file dialog an existing file to answer with.
    /// </summary>
    static string Archivo(Jugador j, string nombre)
    {
        string ruta = Path.Combine(j.Carpeta, nombre);
        File.WriteAllBytes(ruta, new byte[] { 1 });
        return ruta;
    }

    /// <summary>Clicks the icon button and answers the file dialog with that line; the image
    /// loads over the next frames.</summary>
    static void Elegir(Jugador j, string linea)
    {
        // The trailing newline ends the line the dialog reads, so an empty linea answers with an
        // empty line, as a cancelled dialog would. The wait lets the image load, and the finally
        // restores Console.In even if a command throws.
        Player.In = new StringReader(linea + "\n");
        try { j.Ejecutar("click PanelTienda/IconoBtn", "wait 0.3"); }
        finally { Player.In = Console.In; }
    }

    /// <summary>
    /// Null while the store image has no texture, otherwise the texture's name, which the tests
    /// compare with the chosen file's name.
    /// </summary>
    static string Icono(Jugador j) => j.En("PanelTienda/IconoTienda").GetComponent<RawImage>().texture?.name;

    [Fact]
    public void ElAsistenteGuardaCadaPasoYFinalizarLlevaAInicio()
    {
        using (var j = Nuevo())
        {
            Hasta(j, Pasos.Length);
            Ve("PanelTodoListo/FinalizarBtn: Button (clickable)", j.Pantalla());
            j.Ejecutar("click PanelTodoListo/FinalizarBtn");

            Assert.StartsWith("scene Inicio", j.Pantalla());
            Assert.Equal("Almacén Sol", Jugador.Filas("SELECT nombre FROM DatosTienda").Single()[0]);
            var empleados = Jugador.Filas("SELECT nombre, puesto, email, contrasena, comision FROM Empleados ORDER BY id");
            // The owner's password is stored only as its hash. The employee on puesto 1 gets "-"
            // as email and an empty password because that post asks for neither.
            Assert.Equal(new[] { "Ana", "Dueñ@", "ana@sol.com", Hash("clave1"), "5" }, empleados[0]);
            Assert.Equal(new[] { "Luis", "Vendedor@", "-", "", "3" }, empleados[1]);
            Assert.Equal(new[] { "779", "Yerba", "1500", "10" }, Jugador.Filas("SELECT codigo, producto, \"precio unitario\", stock FROM Mercaderia").Single());
            Assert.Equal(new[] { "Efectivo", "Habilitado", "No" }, Jugador.Filas("SELECT medio, estado, cuotas FROM MediosDePago").Single());
            Assert.Equal("1000.5", PlayerPrefs.GetString("VALOR_DOLAR"));
            Assert.Equal("finalizado", PlayerPrefs.GetString("introduccion"));
            // Only checked for being non-empty, since the licence start depends on the clock.
            Assert.NotEqual("", PlayerPrefs.GetString("fechaInicioLicencia"));

            // With introduccion saved as "finalizado", a restart skips the wizard and opens Inicio
            // at once.
            Reiniciar();
            Assert.StartsWith("scene Inicio", j.Pantalla());
        }
    }

    [Fact]
    public void ElIconoElegidoPasaALaImagenDeLaTienda()
    {
        using (var j = Nuevo())
        {
            j.Ejecutar(Pasos[0]);
            Elegir(j, Archivo(j, "logo.png"));
            Ve("PanelTienda/IconoTienda: RawImage logo.png", j.Pantalla());
        }
    }

    [Fact]
    public void UnDialogoCanceladoUOtraExtensionDejanElIcono()
    {
        using (var j = Nuevo())
        {
            j.Ejecutar(Pasos[0]);
            // The jpg is accepted first. The txt file and the empty answer, which stands for a
            // cancelled dialog, must both leave that image in place.
            Elegir(j, Archivo(j, "foto.jpg"));
            Elegir(j, Archivo(j, "notas.txt"));
            Elegir(j, "");
            Assert.Equal("foto.jpg", Icono(j));
        }
    }

    [Fact]
    public void SiguienteEsperaLosCamposObligatoriosYElPuntoSigueAlPanel()
    {
        using (var j = Nuevo())
        {
            // Dot 0 belongs to the welcome panel, which has no required fields, so its step is
            // just the click.
            Assert.Equal(0, PuntoEncendido());
            j.Ejecutar(Pasos[0]);
            for (int i = 1; i < Pasos.Length; i++)
            {
                Assert.Equal(i, PuntoEncendido());
                // Strips the "click " verb to get the path of that panel's Siguiente button.
                string siguiente = Pasos[i].Last().Substring("click ".Length);
                foreach (var comando in Pasos[i].Take(Pasos[i].Length - 1))
                {
                    // Siguiente must stay off until every listed command has run, which proves
                    // each field is required. The command is passed as the failure message, so a
                    // failure names the field that turned out optional.
                    Assert.False(Clicable(j, siguiente), comando);
                    j.Ejecutar(comando);
                }
                Assert.True(Clicable(j, siguiente), siguiente);
                j.Ejecutar(Pasos[i].Last());
            }
            // After the last list the wizard is on PanelTodoListo, whose dot comes right after the
            // last step's, index 7.
            Assert.Equal(Pasos.Length, PuntoEncendido());
        }
    }

    [Fact]
    public void ElPuestoDecideSiLaContrasenaYElEmailSonObligatorios()
    {
        using (var j = Nuevo())
        {
            Hasta(j, 3);
            // With every other field valid, the two-letter name "Lu" leaves Siguiente off, and
            // "Luz" turns it on.
            j.Ejecutar("type PanelEmpleado/NombreIF Lu", "type PanelEmpleado/ApellidoIF Gómez", "type PanelEmpleado/ComisionIF 3", "choose PanelEmpleado/PuestoDropdown 1");
            Assert.False(Clicable(j, "PanelEmpleado/SiguienteBtn"));
            j.Ejecutar("type PanelEmpleado/NombreIF Luz");
            Assert.True(Clicable(j, "PanelEmpleado/SiguienteBtn"));
            // A negative commission switches Siguiente off again. On puesto 1 the password field
            // is not even shown.
            j.Ejecutar("type PanelEmpleado/ComisionIF -1");
            Assert.False(Clicable(j, "PanelEmpleado/SiguienteBtn"));
            Assert.False(j.En("PanelEmpleado/ContrasenaIF").activeInHierarchy);

            // Puesto 2 shows the password field, and the email placeholder "Campo obligatorio..."
            // marks email as required too.
            j.Ejecutar("type PanelEmpleado/ComisionIF 3", "choose PanelEmpleado/PuestoDropdown 2", "type PanelEmpleado/ContrasenaIF 1234");
            Ve("PanelEmpleado/EmailIF/Placeholder: Text \"Campo obligatorio...\"", j.Pantalla());
            Assert.False(Clicable(j, "PanelEmpleado/SiguienteBtn"));
            j.Ejecutar("type PanelEmpleado/EmailIF luz@sol.com");
            Assert.True(Clicable(j, "PanelEmpleado/SiguienteBtn"));

            j.Ejecutar("click PanelEmpleado/SiguienteBtn");
            // The filter on puesto skips the owner row that Hasta already saved, leaving only this
            // employee, stored with a hashed password.
            Assert.Equal(new[] { "Luz", "Encargad@", "luz@sol.com", Hash("1234") }, Jugador.Filas("SELECT nombre, puesto, email, contrasena FROM Empleados WHERE puesto <> 'Dueñ@'").Single());
            // The saved step has moved on to the next panel, so a restart would resume there.
            Assert.Equal("mercaderia", PlayerPrefs.GetString("introduccion"));
        }
    }

    [Fact]
    public void CadaOjoAlternaSuContrasenaYUnaComisionNoNumericaNoAvanza()
    {
        using (var j = Nuevo())
        {
            Hasta(j, 2);
            var campo = j.En("PanelDueno/ContrasenaIF").GetComponent<InputField>();
            var ojo = j.En("PanelDueno/ContrasenaIF/OjoBtn").GetComponent<Image>();
            j.Ejecutar("click PanelDueno/ContrasenaIF/OjoBtn");
            // The first click shows the password as plain text and swaps the icon to OjoCerrado;
            // the second click hides it again with OjoAbierto.
            Assert.Equal((InputField.ContentType.Standard, "OjoCerrado"), (campo.contentType, ojo.sprite.name));
            j.Ejecutar("click PanelDueno/ContrasenaIF/OjoBtn");
            Assert.Equal((InputField.ContentType.Password, "OjoAbierto"), (campo.contentType, ojo.sprite.name));

            // A third click leaves the owner's password visible. The owner step then runs with the
            // commission "cinco", which must keep the panel open, save no employee and leave the
            // saved step at "dueno".
            j.Ejecutar("click PanelDueno/ContrasenaIF/OjoBtn");
            j.Ejecutar(Pasos[2].Select(c => c.Replace("ComisionIF 5", "ComisionIF cinco")).ToArray());
            Assert.True(j.En("PanelDueno").activeSelf);
            Assert.Empty(Jugador.Filas("SELECT * FROM Empleados"));
            Assert.Equal("dueno", PlayerPrefs.GetString("introduccion"));

            // One click on the employee's eye shows that field, so that eye starts hidden on its
            // own, whatever state the owner's eye was left in.
            j.Ejecutar("type PanelDueno/ComisionIF 5", "click PanelDueno/SiguienteBtn", "choose PanelEmpleado/PuestoDropdown 2", "click PanelEmpleado/ContrasenaIF/OjoBtn");
            Assert.Equal(InputField.ContentType.Standard, j.En("PanelEmpleado/ContrasenaIF").GetComponent<InputField>().contentType);
        }
    }

    [Fact]
    public void UnaPromocionNoNumericaNoAvanzaNiBorraLaMercaderiaGuardada()
    {
        using (var j = Nuevo())
        {
            Hasta(j, 4);
            // A product is inserted straight into the table, before this step, to show that a
            // rejected step does not wipe stored goods.
            Jugador.Sql("INSERT INTO Mercaderia (codigo, producto) VALUES ('1', 'Mate')");
            // A non-numeric promotion, then the full step including Siguiente: the panel must stay
            // open, only the Mate row may remain, and the saved step stays "mercaderia".
            j.Ejecutar("type PanelMercaderia/PromocionIF diez");
            j.Ejecutar(Pasos[4]);
            Assert.True(j.En("PanelMercaderia").activeSelf);
            Assert.Equal(new[] { "1", "Mate" }, Jugador.Filas("SELECT codigo, producto FROM Mercaderia").Single());
            Assert.Equal("mercaderia", PlayerPrefs.GetString("introduccion"));
        }
    }

    [Fact]
    public void AlVolverAEmpezarSigueEnElPasoGuardado()
    {
        using (var j = Nuevo())
        {
            Hasta(j, 3);
            // The name is typed without pressing Siguiente, then the program quits. After the
            // restart that unconfirmed name is gone and the button is off, yet the wizard resumes
            // on PanelEmpleado with dot 3 lit and no welcome panel.
            j.Ejecutar("type PanelEmpleado/NombreIF Luis", "quit");
            Reiniciar();
            string pantalla = j.Pantalla();
            Ve("PanelEmpleado/NombreIF: InputField \"\"", pantalla);
            Ve("PanelEmpleado/SiguienteBtn: Button (not clickable)", pantalla);
            Assert.False(pantalla.Contains("PanelBienvenida"), pantalla);
            Assert.Equal(3, PuntoEncendido());
        }
    }
}
