/*
 * Drives the Inicio scene through a scene player, checking the licence countdown, the login gate
 * in front of menu scenes, options, cash-box opening, quitting, password mail, licence activation,
 * notifications and tester presets. Each test first seeds the database and PlayerPrefs as the
 * setup wizard would through Abrir, then sends UI commands and inspects the screen, prefs,
 * database rows and loaded scene. Web requests go to the URL in UNITY_WEB_SERVER. The constructor
 * points it at an unused loopback port, so calls fail. Tests that need replies create Servidores
 * before Abrir, which launches a helper process and repoints the variable to it.
 */
using static Jugador;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The Inicio scene on the data the setup wizard leaves. Every test points the web
/// requests at a loopback port: a free one (no server) or the servers' stand-in.</summary>
public class InicioTests : IDisposable
{
    /// <summary>
    /// Captured when xUnit builds the instance for one test, before the constructor overwrites the
    /// variable, so Dispose can restore whatever the process had.
    /// </summary>
    readonly string servidorOriginal = Environment.GetEnvironmentVariable("UNITY_WEB_SERVER");
    /// <summary>
    /// Twelve-hour hours plus an AM/PM designator under the invariant culture; the licence prefs
    /// are parsed and produced with this pattern.
    /// </summary>
    const string Formato = "dd/MM/yyyy hh:mm:ss tt";
    /// <summary>
    /// Every front-panel menu button; the expired-trial test checks that each one is greyed and not
    /// clickable.
    /// </summary>
    static readonly string[] Menu = { "NuevaCaja", "Fichaje", "Mercaderia", "Cajas", "Empleados", "Registros", "MediosDePago", "Mayoristas", "OpcionesBtn" };

    /// <summary>
    /// With nothing listening on the chosen port, every web request in a test without Servidores
    /// fails to connect.
    /// </summary>
    public InicioTests() { Environment.SetEnvironmentVariable("UNITY_WEB_SERVER", "http://127.0.0.1:" + PuertoLibre()); }

    public void Dispose() { Environment.SetEnvironmentVariable("UNITY_WEB_SERVER", servidorOriginal); }

    static int PuertoLibre()
    {
        // Binding to port 0 makes the operating system pick an unused port; reading LocalEndpoint
        // after Start gives its number.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
        // Stopping releases the port again, so the caller gets a number that was free a moment ago
        // and can bind it or leave it idle.
        l.Stop();
        return puerto;
    }

    /// <summary>
    /// Produces the same text shape the scene stores in fechaInicioLicencia, so tests can plant
    /// past start dates.
    /// </summary>
    static string Fecha(DateTime d) => d.ToString(Formato, CultureInfo.InvariantCulture);

    /// <summary>Inicio after the wizard: the shop, its owner and the prefs it leaves.</summary>
    static Jugador Abrir(Action antes = null) => new Jugador("Inicio", () =>
    {
        // The shop name written here and in the nombreTienda pref is what the greeting and the
        // mail's shop header are expected to show.
        Jugador.Sql("INSERT INTO DatosTienda (nombre) VALUES ('Kiosco Ana')");
        // The stored email is mixed case, while Ingresar defaults to a different casing, so a
        // successful login shows that the lookup ignores case. Parameter @0 receives Hash applied
        // to the password.
        Jugador.Sql("INSERT INTO Empleados (nombre, apellido, puesto, email, contrasena, comision) VALUES ('Ana', 'Paz', 'Dueñ@', 'Ana@Kiosco.com', @0, 5)", Hash("clave123"));
        PlayerPrefs.SetString("nombreTienda", "Kiosco Ana");
        PlayerPrefs.SetString("introduccion", "finalizado");
        // A baseline dollar rate of 100; the options test sets 110 and expects prices scaled by
        // 110/100.
        PlayerPrefs.SetString("VALOR_DOLAR", "100");
        // Runs after the defaults so a test can override them, for example a past licence start
        // date or safe mode off.
        antes?.Invoke();
    });

    static void Esperar(Jugador j, Func<bool> hasta)
    {
        // Polls up to 100 times with 0.1 s waits, roughly ten seconds, stopping as soon as the
        // condition holds.
        for (int i = 0; i < 100 && !hasta(); i++) j.Ejecutar("wait 0.1");
        // Re-evaluating after the loop makes a timeout fail the test instead of passing silently.
        Assert.True(hasta());
    }

    /// <summary>
    /// Clicking a menu button opens the login panel; the email and password are typed and the login
    /// button pressed in one command batch.
    /// </summary>
    static void Ingresar(Jugador j, string boton, string email = "ANA@kiosco.COM", string clave = "clave123") =>
        j.Ejecutar("click PanelFrontal/" + boton, "type PanelIniciarSesion/EmailIF " + email, "type PanelIniciarSesion/ContrasenaIF " + clave, "click PanelIniciarSesion/IniciarSesionBtn");

    /// <summary>The servers' stand-in, built with the solution, on a free loopback port.</summary>
    sealed class Servidores : IDisposable
    {
        /// <summary>
        /// The helper process; it is killed in Dispose.
        /// </summary>
        readonly Process proceso;
        /// <summary>
        /// A fresh GUID-named folder under the temp directory keeps parallel or repeated runs from
        /// sharing files.
        /// </summary>
        public readonly string Carpeta = Path.Combine(Path.GetTempPath(), "servidores-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The mail folder passed to the process; the password test expects exactly one file here
        /// after a successful send.
        /// </summary>
        public string Bandeja => Path.Combine(Carpeta, "correos");

        public Servidores(string notificaciones = null)
        {
            Directory.CreateDirectory(Carpeta);
            // n.json is written only when notifications are supplied; otherwise the path passed to
            // the process points to no file.
            if (notificaciones != null) File.WriteAllText(Path.Combine(Carpeta, "n.json"), notificaciones);
            // Climbs parent directories from the test binaries until the one holding Tienda.slnx,
            // which is taken as the repository root.
            string dir = AppDomain.CurrentDomain.BaseDirectory, raiz = dir;
            while (!File.Exists(Path.Combine(raiz, "Tienda.slnx"))) raiz = Path.GetDirectoryName(raiz.TrimEnd('/'));
            // Mirrors the test output subpath under stubs/Servidores: if the base directory is
            // root/tests/bin/Debug/, the remainder after root/tests is bin/Debug, and the
            // executable is looked for in stubs/Servidores/bin/Debug.
            string exe = Path.Combine(raiz, "stubs/Servidores", dir.Substring(Path.Combine(raiz, "tests").Length).Trim('/'), "Servidores.exe");
            int puerto = PuertoLibre();
            // Arguments are the port, the notifications file and the mailbox folder. Standard
            // output is redirected, so it must be read.
            proceso = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {puerto} \"{Carpeta}/n.json\" \"{Bandeja}\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // Asynchronous reading drains the redirected output so the process cannot block on a
            // full pipe.
            proceso.BeginOutputReadLine();
            // Retries a TCP connect until the process accepts connections. The filter catches
            // failures only while i < 100, so the 101st failure, after about ten seconds of 100 ms
            // sleeps, propagates and fails the test.
            for (int i = 0; ; i++)
                try { using (new TcpClient("127.0.0.1", puerto)) break; }
                catch (SocketException) when (i < 100) { System.Threading.Thread.Sleep(100); }
            // Set after the process listens and, because each test constructs Servidores before
            // Abrir, before the scene reads the URL; the test class's Dispose restores the
            // original value.
            Environment.SetEnvironmentVariable("UNITY_WEB_SERVER", "http://127.0.0.1:" + puerto);
        }

        public void Dispose()
        {
            // Kill then WaitForExit ensures the process no longer holds files in the folder before
            // it is deleted recursively.
            proceso.Kill();
            proceso.WaitForExit();
            Directory.Delete(Carpeta, true);
        }
    }

    [Fact]
    public void ElSaludoLlevaElNombreDeLaTienda()
    {
        using (var j = Abrir())
            Ve("PanelFrontal/Saludo: Text \"¡Hola, Kiosco Ana!\"", j.Pantalla());
    }

    [Fact]
    public void ElPrimerInicioEmpiezaLaPruebaConSuCuentaRegresivaYElMenuUsable()
    {
        using (var j = Abrir())
        {
            // Reads the countdown once so it can be compared after a pause.
            string pantalla = j.Pantalla(), antes = j.Texto("AvisoLicencia/TiempoRestante");
            Ve("AvisoLicencia/Titulo: Text \"Prueba iniciada\"", pantalla);
            // A fresh start shows fourteen days and 23:59 remaining, matching a fifteen-day trial
            // begun within the last minute.
            Ve("14 días, 23:59:", antes);
            // A first start must store its own start date, parsed with the same pattern and
            // checked to lie within 60 seconds of now.
            var inicio = DateTime.ParseExact(PlayerPrefs.GetString("fechaInicioLicencia"), Formato, CultureInfo.InvariantCulture);
            Assert.InRange((DateTime.Now - inicio).TotalSeconds, 0, 60);
            Assert.True(Clicable(j, "PanelFrontal/Empleados") && Clicable(j, "PanelFrontal/OpcionesBtn") && Clicable(j, "PanelFrontal/NuevaCaja"));
            // Waiting just over a second guarantees the seconds part of the countdown has changed.
            j.Ejecutar("wait 1.1");
            Assert.NotEqual(antes, j.Texto("AvisoLicencia/TiempoRestante"));
        }
    }

    [Fact]
    public void ConLaPruebaVencidaTodoElMenuQuedaGrisYNoSePuedeUsar()
    {
        // 15.1 days back is just past a fifteen-day trial.
        string inicio = Fecha(DateTime.Now.AddDays(-15.1));
        using (var j = Abrir(() => PlayerPrefs.SetString("fechaInicioLicencia", inicio)))
        {
            string pantalla = j.Pantalla();
            Ve("AvisoLicencia/Titulo: Text \"Prueba finalizada\"", pantalla);
            foreach (var b in Menu)
            {
                Ve($"PanelFrontal/{b}: Button (not clickable)", pantalla);
                Ve($"PanelFrontal/{b}/Fondo: Image boton-inicio-desactivado", pantalla);
            }
            Ve("cannot click Empleados: it is not interactable", j.Ejecutar("click PanelFrontal/Empleados"));
            // The scene must not rewrite an existing start date when the trial has ended.
            Assert.Equal(inicio, PlayerPrefs.GetString("fechaInicioLicencia"));
        }
    }

    [Fact]
    public void ElMenuPideIniciarSesionYConElDuenoCargaLaEscenaDelBoton()
    {
        using (var j = Abrir())
        {
            // A wrong password must leave the front panel hidden and show the not-found message.
            Ingresar(j, "Registros", clave: "otra");
            Assert.Equal("No se encontró una cuenta con esos datos.", j.Texto("PanelIniciarSesion/ErrorMsg"));
            Assert.False(Activo(j, "PanelFrontal"));
            // Only the password is retyped; the email typed by Ingresar is still in its field.
            j.Ejecutar("type PanelIniciarSesion/ContrasenaIF clave123", "click PanelIniciarSesion/IniciarSesionBtn");
            Assert.Equal("Registros", Jugador.Escena);
            // The session name joins first name and surname of the matched employee.
            Assert.Equal("Ana Paz", PlayerPrefs.GetString("sesionIniciada-nombre"));
        }
    }

    [Fact]
    public void ElPanelDeSesionSubeSobreElAvisoMuestraLaClaveYSeLimpiaAlCerrar()
    {
        using (var j = Abrir())
        {
            foreach (var b in new[] { "Empleados", "MediosDePago", "Mayoristas" })
            {
                j.Ejecutar("click PanelFrontal/" + b);
                // The login panel is placed at y = 90 whichever protected button opened it.
                Assert.Equal(90f, ((RectTransform)j.En("PanelIniciarSesion").transform).anchoredPosition.y);
                j.Ejecutar("click PanelIniciarSesion/CerrarBtn");
            }
            // With this email and password typed, the login button stays not clickable.
            Ve("IniciarSesionBtn: Button (not clickable)", j.Ejecutar("click PanelFrontal/Empleados", "type PanelIniciarSesion/EmailIF ana@kiosco", "type PanelIniciarSesion/ContrasenaIF secreta", "show"));
            // Seven asterisks, one per character of the typed password, while the field is in
            // password mode.
            Ve("ContrasenaIF: InputField \"*******\"", j.Pantalla());
            // The eye button reveals the text and swaps its icon to the hide variant.
            Ve("ContrasenaIF: InputField \"secreta\"", j.Ejecutar("click PanelIniciarSesion/OjoBtn", "show"));
            Ve("OjoBtn/Icono: Image icono-ocultarContrasena-blanco", j.Pantalla());
            j.Ejecutar("click PanelIniciarSesion/CerrarBtn");
            Assert.True(Activo(j, "PanelFrontal"));
            var clave = j.En("PanelIniciarSesion/ContrasenaIF").GetComponent<InputField>();
            // Closing the panel must clear the password and return the field to password mode, so
            // reopening never shows the previous entry.
            Assert.Equal("", clave.text);
            Assert.Equal(InputField.ContentType.Password, clave.contentType);
            foreach (var b in new[] { "Mercaderia", "Cajas" })
            {
                // Reloading Inicio between clicks shows that Mercaderia and Cajas open their
                // scenes directly, with no login panel.
                Player.LoadNow("Inicio");
                j.Ejecutar("click PanelFrontal/" + b);
                Assert.Equal(b, Jugador.Escena);
            }
        }
    }

    [Fact]
    public void NuevaCajaAbreLaCajaLaRegistraYDejaSoloFichaje()
    {
        using (var j = Abrir())
        {
            Assert.True(Clicable(j, "PanelFrontal/NuevaCaja"));
            // Fichaje is not clickable until a cash box is open.
            Assert.False(Clicable(j, "PanelFrontal/Fichaje"));
            j.Ejecutar("click PanelFrontal/NuevaCaja");
            Assert.Equal("Fichaje", Jugador.Escena);
            // The cash box name is a fixed prefix plus today's date as dd/MM/yyyy.
            string nombre = "CAJA_ABIERTA: " + DateTime.Now.ToString("dd/MM/yyyy");
            Assert.Equal(nombre, PlayerPrefs.GetString("nombreCajaActual"));
            // Opening a box must log exactly one Registros row with the action, the quoted name
            // and Cajas as its place.
            var fila = Assert.Single(Jugador.Filas("SELECT accion, objetivo, donde FROM Registros"));
            Assert.Equal(new[] { "Se abrió una nueva caja:", "'" + nombre + "'", "Cajas" }, fila);
            Player.LoadNow("Inicio");
            Ve($"PanelFrontal/NombreCajaActual: Text \"NOMBRE CAJA ACTUAL: '{nombre}'\"", j.Pantalla());
            // Once a box is open, NuevaCaja is disabled and Fichaje becomes usable.
            Assert.False(Clicable(j, "PanelFrontal/NuevaCaja"));
            j.Ejecutar("click PanelFrontal/Fichaje");
            Assert.Equal("Fichaje", Jugador.Escena);
        }
    }

    [Fact]
    public void SalirTerminaSinVentasYConVentasAvisaPrimero()
    {
        using (var j = Abrir())
        {
            // With no rows in VentasDelDia, Salir quits immediately.
            j.Ejecutar("click PanelFrontal/SalirBtn");
            Assert.True(Player.QuitRequested);
        }
        // One sales row is enough to make Fichaje clickable and to make Salir warn first.
        using (var j = Abrir(() => Jugador.Sql("INSERT INTO VentasDelDia (codigo, cantidad) VALUES ('1', 2)")))
        {
            Assert.True(Clicable(j, "PanelFrontal/Fichaje"));
            j.Ejecutar("click PanelFrontal/SalirBtn");
            Assert.False(Player.QuitRequested);
            Assert.False(Activo(j, "PanelFrontal"));
            Ve("AvisoCajaAbierta/Mensaje", j.Pantalla());
            j.Ejecutar("click AvisoCajaAbierta/CerrarBtn");
            Assert.True(Activo(j, "PanelFrontal"));
            Assert.False(Activo(j, "AvisoCajaAbierta"));
            // The warning's own exit button is what finally requests quitting.
            j.Ejecutar("click PanelFrontal/SalirBtn", "click AvisoCajaAbierta/SalirBtn");
            Assert.True(Player.QuitRequested);
        }
    }

    [Fact]
    public void LasOpcionesSeGuardanDolarizanRegistranYRecarganInicio()
    {
        using (var j = Abrir(() => Jugador.Sql("INSERT INTO Mercaderia (codigo, producto, [precio unitario]) VALUES ('1', 'Yerba', 10000)")))
        {
            Ingresar(j, "OpcionesBtn");
            // The rate field stays hidden until dolarization is toggled on; the licence notice
            // hides while options are open.
            Assert.False(Activo(j, "PanelOpciones/ValorDolarIF"));
            Assert.False(Activo(j, "AvisoLicencia"));
            j.Ejecutar("toggle PanelOpciones/ModoDolarizacionToggle on", "type PanelOpciones/ValorDolarIF 110", "toggle PanelOpciones/ModoComisionToggle on",
                "type PanelOpciones/ValorComisionIF 7", "toggle PanelOpciones/ModoRedondeoToggle on", "toggle PanelOpciones/ModoVentanaToggle off", "click PanelOpciones/AceptarBtn");
            // Dolarization scales prices by the new rate over the old: 10000 × 110 / 100 = 11000,
            // compared to six decimals.
            Assert.Equal(11000, double.Parse(Jugador.Filas("SELECT [precio unitario] FROM Mercaderia")[0][0], CultureInfo.InvariantCulture), 6);
            Assert.Equal(new[] { "110", "7" }, new[] { PlayerPrefs.GetString("VALOR_DOLAR"), PlayerPrefs.GetString("VALOR_COMISION") });
            // Selects over the method group PlayerPrefs.GetInt; safe mode reads 1 though the test
            // never set it, and turning window mode off must keep full screen.
            Assert.Equal(new[] { 1, 1, 1, 0, 1 }, new[] { "MODO_DOLARIZACION_ESTADO", "MODO_COMISION_ESTADO", "MODO_REDONDEO_ESTADO", "MODO_VENTANA_ESTADO", "MODO_SEGURO_ESTADO" }.Select(PlayerPrefs.GetInt));
            Assert.True(Screen.fullScreen);
            var filas = Jugador.Filas("SELECT persona, objetivo, donde FROM Registros");
            // Rate and commission changes are logged as separate rows attributed to the logged-in
            // owner, the commission with a leading percent sign.
            Assert.Equal(new[] { "Ana Paz|'110'|Opciones", "Ana Paz|'%7'|Opciones" }, filas.Select(f => string.Join("|", f)));
            Assert.False(Activo(j, "PanelOpciones"));
            Assert.True(Activo(j, "PanelFrontal"));
        }
    }

    [Fact]
    public void UnaCotizacionInvalidaNoCambiaNadaYSinModoSeguroElMenuVaDirecto()
    {
        using (var j = Abrir(() =>
        {
            Jugador.Sql("INSERT INTO Mercaderia (codigo, producto, [precio unitario]) VALUES ('1', 'Yerba', 10000)");
            PlayerPrefs.SetInt("MODO_SEGURO_ESTADO", 0);
            PlayerPrefs.SetString("sesionIniciada-nombre", "Ana Paz");
        }))
        {
            // Both an empty rate and a non-numeric one are submitted with dolarization on; neither
            // may change prices, the rate or the mode flag.
            foreach (var cotizacion in new[] { "", "diez" })
                j.Ejecutar("click PanelFrontal/OpcionesBtn", "toggle PanelOpciones/ModoDolarizacionToggle on", "type PanelOpciones/ValorDolarIF " + cotizacion, "click PanelOpciones/AceptarBtn");
            Assert.Equal("10000", Jugador.Filas("SELECT [precio unitario] FROM Mercaderia")[0][0]);
            Assert.Equal("100", PlayerPrefs.GetString("VALOR_DOLAR"));
            Assert.Equal(0, PlayerPrefs.GetInt("MODO_DOLARIZACION_ESTADO"));
            // With safe mode off, accepting options leaves sesionIniciada-nombre empty although
            // the setup planted a name.
            Assert.Equal("", PlayerPrefs.GetString("sesionIniciada-nombre"));
            j.Ejecutar("click PanelFrontal/Empleados");
            Assert.Equal("Empleados", Jugador.Escena);
            // With safe mode off, protected menu buttons load their scene without the login panel.
            Assert.False(Activo(j, "PanelIniciarSesion"));
        }
    }

    [Fact]
    public void CadaBotonDeInformacionExplicaSuOpcion()
    {
        using (var j = Abrir(() => PlayerPrefs.SetInt("MODO_SEGURO_ESTADO", 0)))
        {
            j.Ejecutar("click PanelFrontal/OpcionesBtn");
            var titulos = new[] { ("Seguridad", "MODO SEGURO"), ("Nocturno", "MODO NOCTURNO"), ("Redondeo", "REDONDEAR PRECIOS"), ("Dolarizacion", "DOLARIZACIÓN"), ("Comision", "COMISION EQUITATIVA"), ("Ventana", "MODO VENTANA") };
            foreach (var (boton, titulo) in titulos)
            {
                // Each info button hides the options panel and opens a shared information panel
                // with its own title and non-empty text.
                j.Ejecutar($"click PanelOpciones/{boton}InfoBtn");
                Assert.False(Activo(j, "PanelOpciones"));
                Assert.Equal(titulo, j.Texto("PanelInformacion/Titulo"));
                Assert.NotEqual("", j.Texto("PanelInformacion/Informacion"));
                j.Ejecutar("click PanelInformacion/EntendidoBtn");
                Assert.True(Activo(j, "PanelOpciones"));
            }
            // The info panel's close button, unlike Entendido, returns to the front panel instead
            // of the options panel.
            j.Ejecutar("click PanelOpciones/ComisionInfoBtn", "click PanelInformacion/CerrarBtn");
            Assert.False(Activo(j, "PanelInformacion"));
            Assert.True(Activo(j, "PanelFrontal"));
        }
    }

    [Fact]
    public void LaActivacionTomaCuatroBloquesYElServidorLaRechazaSinTocarLasFechas()
    {
        using (new Servidores())
        using (var j = Abrir())
        {
            string inicio = PlayerPrefs.GetString("fechaInicioLicencia");
            j.Ejecutar("click AvisoLicencia/ActivarLicenciaBtn");
            Assert.False(Activo(j, "PanelFrontal"));
            Assert.False(Activo(j, "AvisoLicencia"));
            // The first block keeps only letters and digits and stops at four: ab-c!d9 filters to
            // abcd9, which is cut to abcd.
            j.Ejecutar("type FormularioActivacion/Licencia1 ab-c!d9");
            Assert.Equal("abcd", j.Campo("FormularioActivacion/Licencia1"));
            // A full block moves selection to the next field.
            Assert.Same(j.En("FormularioActivacion/Licencia2"), EventSystem.current.selected);
            Assert.False(Clicable(j, "FormularioActivacion/ActivarBtn"));
            j.Ejecutar("clipboard 1111-2222", "click FormularioActivacion/PegarBtn");
            // A clipboard with only two blocks leaves the third field empty and activation
            // disabled.
            Ve("Licencia3: InputField \"\"", j.Pantalla());
            Assert.False(Clicable(j, "FormularioActivacion/ActivarBtn"));
            // Runs twice to show that after a rejection the form can be closed, reopened and used
            // again.
            for (int vez = 0; vez < 2; vez++)
            {
                // Ctrl+V with four dash-separated blocks fills all fields, the last getting DDDD.
                j.Ejecutar("clipboard AAAA-BBBB-CCCC-DDDD", "key LeftControl+V");
                Ve("Licencia4: InputField \"DDDD\"", j.Pantalla());
                j.Ejecutar("click FormularioActivacion/ActivarBtn");
                Esperar(j, () => Activo(j, "FormularioActivacion/Mensaje") && j.Texto("FormularioActivacion/Mensaje") == "Licencia no válida.");
                j.Ejecutar("click FormularioActivacion/CerrarBtn");
                Assert.True(Activo(j, "PanelFrontal"));
                Ve("AvisoLicencia/Titulo: Text \"Prueba iniciada\"", j.Pantalla());
                j.Ejecutar("click AvisoLicencia/ActivarLicenciaBtn");
            }
            // A rejected licence must not touch the start date or set an expiry.
            Assert.Equal(inicio, PlayerPrefs.GetString("fechaInicioLicencia"));
            Assert.Equal("", PlayerPrefs.GetString("fechaVencimientoLicencia"));
        }
    }

    [Fact]
    public void ContrasenaOlvidadaEnviaElCorreoAlEmpleadoPorElServidor()
    {
        using (var s = new Servidores())
        using (var j = Abrir())
        {
            j.Ejecutar("click PanelFrontal/Empleados", "click PanelIniciarSesion/ContrasenaOlvidadaBtn", "type PanelContrasenaOlvidada/EmailIF nadie@kiosco.com", "click PanelContrasenaOlvidada/EnviarBtn");
            // An unknown email is rejected locally with no request.
            Assert.Equal("No hay ningún empleado con ese email.", j.Texto("PanelContrasenaOlvidada/ErrorTxt"));
            j.Ejecutar("type PanelContrasenaOlvidada/EmailIF Ana@Kiosco.com", "click PanelContrasenaOlvidada/EnviarBtn");
            Esperar(j, () => j.Texto("PanelContrasenaOlvidada/ErrorTxt").StartsWith("¡Email enviado!"));
            // The helper writes each sent mail as one file in Bandeja; the checks cover recipient,
            // a shop header, the greeting and the sender address.
            string correo = File.ReadAllText(Assert.Single(Directory.GetFiles(s.Bandeja)));
            Ve("To: Ana Paz <Ana@Kiosco.com>", correo);
            Ve("X-Tienda: Kiosco Ana", correo);
            Ve("<p>Hola Ana Paz</p>", correo);
            Ve("<tienda@example.invalid>", correo);
            j.Ejecutar("type PanelContrasenaOlvidada/EmailIF nadie@kiosco.com", "click PanelContrasenaOlvidada/EnviarBtn");
            Assert.Equal("No hay ningún empleado con ese email.", j.Texto("PanelContrasenaOlvidada/ErrorTxt"));
            // Error text is shown in red.
            Assert.Equal(UnityEngine.Color.red, j.En("PanelContrasenaOlvidada/ErrorTxt").GetComponent<UnityEngine.UI.Text>().color);
            j.Ejecutar("click PanelContrasenaOlvidada/CerrarBtn");
            Assert.True(Activo(j, "PanelIniciarSesion"));
            Assert.False(Activo(j, "PanelContrasenaOlvidada"));
        }
    }

    [Fact]
    public void SinServidorElCorreoYLaActivacionFallanYNoHayCampana()
    {
        using (var j = Abrir())
        {
            j.Ejecutar("click PanelFrontal/Empleados", "click PanelIniciarSesion/ContrasenaOlvidadaBtn", "type PanelContrasenaOlvidada/EmailIF Ana@Kiosco.com", "click PanelContrasenaOlvidada/EnviarBtn");
            // The prefix is 18 characters, newline included, so Length > 18 requires some detail
            // after it.
            Esperar(j, () => j.Texto("PanelContrasenaOlvidada/ErrorTxt").StartsWith("Ocurrió un error.\n") && j.Texto("PanelContrasenaOlvidada/ErrorTxt").Length > 18);
            j.Ejecutar("click PanelContrasenaOlvidada/CerrarBtn", "click PanelIniciarSesion/CerrarBtn", "click AvisoLicencia/ActivarLicenciaBtn", "clipboard AAAA-BBBB-CCCC-DDDD", "click FormularioActivacion/PegarBtn", "click FormularioActivacion/ActivarBtn");
            Esperar(j, () => j.Texto("FormularioActivacion/Mensaje").StartsWith("Error inesperado: "));
            // With no server reachable, the notification bell never appears and no expiry is
            // stored.
            Assert.False(Activo(j, "PanelFrontal/CampanaBtn"));
            Assert.Equal("", PlayerPrefs.GetString("fechaVencimientoLicencia"));
        }
    }

    [Fact]
    public void LaCampanaMuestraLaNotificacionDelServidorYLaAlterna()
    {
        // One notification entry with its text and redirect target, served by the helper from
        // n.json.
        using (new Servidores("[{\"notification\":\"Nueva versión 2.0\",\"redirect\":\"https://tienda.example/novedades\"}]"))
        using (var j = Abrir())
        {
            // The bell appears only once the notification request has completed.
            Esperar(j, () => Activo(j, "PanelFrontal/CampanaBtn"));
            Assert.True(Activo(j, "PanelFrontal/FondoCampana"));
            j.Ejecutar("click PanelFrontal/CampanaBtn");
            Assert.Equal("Nueva versión 2.0", j.Texto("PanelFrontal/FondoCampana/Notificaciones/1/Texto"));
            // Clicking an entry opens its redirect URL.
            Ve("OpenURL: https://tienda.example/novedades", j.Ejecutar("click PanelFrontal/FondoCampana/Notificaciones/1"));
            // The bell toggles the entries: one click hides entry 1, the next shows it again.
            j.Ejecutar("click PanelFrontal/CampanaBtn");
            Assert.False(Activo(j, "PanelFrontal/FondoCampana/Notificaciones/1"));
            j.Ejecutar("click PanelFrontal/CampanaBtn");
            Assert.True(Activo(j, "PanelFrontal/FondoCampana/Notificaciones/1"));
            // Notificaciones has two children after one notification arrives.
            Assert.Equal(2, j.En("PanelFrontal/FondoCampana/Notificaciones").transform.childCount);
        }
    }

    [Fact]
    public void EnlacesContactoAnimacionesYModoVentana()
    {
        // The expected output depends on network availability: a browser open with it, otherwise a
        // no-connection message.
        string web = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? "OpenURL: https://" : "No estás conectado a internet";
        using (var j = Abrir(() => PlayerPrefs.SetInt("MODO_VENTANA_ESTADO", 0)))
        {
            Assert.True(Screen.fullScreen);
            Ve(web, j.Ejecutar("click PanelFrontal/WebBtn"));
            Ve(web, j.Ejecutar("click AvisoLicencia/ComprarLicenciaBtn"));
            Ve("PanelFrontal/Contacto: Animator RRSS-Inicio-Abrir", j.Ejecutar("click PanelFrontal/ContactoBtn", "show"));
            j.Ejecutar("hover PanelFrontal/Mayoristas", "unhover PanelFrontal/Mayoristas");
            // While the licence is valid, hovering and leaving a menu button fire the grow then
            // shrink triggers in that order.
            Assert.Equal(new[] { "Agrandar", "Achicar" }, j.En("PanelFrontal/Mayoristas").GetComponent<Animator>().triggers);
        }
        // A start twenty days back expires the trial; with MODO_VENTANA_ESTADO left unset, the
        // scene starts windowed.
        using (var j = Abrir(() => PlayerPrefs.SetString("fechaInicioLicencia", Fecha(DateTime.Now.AddDays(-20)))))
        {
            Assert.False(Screen.fullScreen);
            j.Ejecutar("hover PanelFrontal/Mayoristas", "unhover PanelFrontal/Mayoristas");
            // With the licence expired, hover fires no animation triggers.
            Assert.Empty(j.En("PanelFrontal/Mayoristas").GetComponent<Animator>().triggers);
        }
    }

    [Fact]
    public void LosPresetsDelTesterPonenFechasDe2023YLimpiarEmpiezaDeNuevo()
    {
        using (var j = Abrir())
        {
            // Each tuple is a tester button, the notice title it must produce and the exact start
            // and expiry strings it must store; an empty expiry means none is set.
            var presets = new[] { ("PremiumPorVencer", "Licencia vencida", "24/02/2023 11:58:00 PM", "25/05/2023 11:58:00 PM"), ("GratuitaIniciada", "Prueba finalizada", "25/04/2023 09:14:09 PM", ""),
                ("PremiumIniciada", "Licencia vencida", "27/05/2023 00:31:00 AM", "25/08/2023 12:31:00 AM"), ("GratuitaVencida", "Licencia vencida", "29/03/2023 08:47:10 PM", "25/08/2023 12:31:00 AM"),
                ("PremiumVencida", "Licencia vencida", "01/01/2023 00:00:00 AM", "01/04/2023 12:00:00 AM") };
            foreach (var (boton, titulo, inicio, fin) in presets)
            {
                string pantalla = j.Ejecutar($"click PanelTester/{boton}Btn", "show");
                Assert.Equal(new[] { inicio, fin }, new[] { PlayerPrefs.GetString("fechaInicioLicencia"), PlayerPrefs.GetString("fechaVencimientoLicencia") });
                Ve($"AvisoLicencia/Titulo: Text \"{titulo}\"", pantalla);
                // Every preset leaves the licence ended, so protected buttons stay disabled.
                Ve("PanelFrontal/Empleados: Button (not clickable)", pantalla);
            }
            // The query reports the dates from the last preset applied.
            Ve("INICIO DE LA LICENCIA: 01/01/2023 00:00:00 AM\nFIN DE LA LICENCIA: 01/04/2023 12:00:00 AM", j.Ejecutar("click PanelTester/ConsultarFechasBtn"));
            Ve("AvisoLicencia/Titulo: Text \"Prueba iniciada\"", j.Ejecutar("click PanelTester/LimpiarFechasBtn", "show"));
            // Clearing restarts the trial today; only the first ten characters, the dd/MM/yyyy
            // part, are compared, so the time of day cannot cause a mismatch.
            Assert.Equal(Fecha(DateTime.Now).Substring(0, 10), PlayerPrefs.GetString("fechaInicioLicencia").Substring(0, 10));
        }
    }
}
