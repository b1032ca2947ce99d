using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the program's scenes in the engine stand-in's player on a fresh data folder,
/// with the typed commands a user would give.</summary>
public sealed class Jugador : IDisposable
{
    public readonly string Carpeta = Path.Combine(Path.GetTempPath(), "tienda-tests-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter salida = new StringWriter();

    public Jugador(string escena = "Introduccion", Action antes = null)
    {
        Directory.CreateDirectory(Carpeta);
        // Web requests go to a closed port of this machine unless a test starts the servers.
        if (Environment.GetEnvironmentVariable("UNITY_WEB_SERVER") == null) Environment.SetEnvironmentVariable("UNITY_WEB_SERVER", "http://127.0.0.1:9");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Carpeta);
        Player.Reset();
        Player.Out = salida;
        Escenas.Program.RegistrarEscenas();
        antes?.Invoke();
        Player.LoadNow(escena);
    }

    /// <summary>Each command, then one frame; what the program printed meanwhile.</summary>
    public string Ejecutar(params string[] comandos)
    {
        int desde = salida.GetStringBuilder().Length;
        foreach (var comando in comandos)
        {
            Player.Execute(comando);
            if (!Player.QuitRequested) Player.Frame();
        }
        return salida.ToString().Substring(desde);
    }

    public string Pantalla() => Ejecutar("show");

    public static string Escena => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    public GameObject En(string ruta) => Player.FindPath(ruta);

    public static bool Activo(Jugador j, string ruta) => j.En(ruta.TrimEnd('/'))?.activeInHierarchy == true;

    public static bool Clicable(Jugador j, string ruta) => j.En(ruta).GetComponent<Button>().interactable;

    public static void Ve(string parte, string texto) => Assert.True(texto.Contains(parte), $"\"{parte}\" no está en:\n{texto}");

    /// <summary>A password as HasheoDeContrasena stores it.</summary>
    public static string Hash(string clave) => Convert.ToBase64String(System.Security.Cryptography.SHA256.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(clave)));

    public static string[] UltimoRegistro() => Filas("SELECT persona, accion, objetivo, donde FROM Registros").Last();

    public string Texto(string ruta) => En(ruta).GetComponent<Text>().text;

    /// <summary>What an InputField holds.</summary>
    public string Campo(string ruta) => En(ruta).GetComponent<InputField>().text;

    public static string BaseDeDatos => Path.Combine(Application.persistentDataPath, "TiendaDB.db");

    /// <summary>Runs SQL on the program's database (made from the schema when missing), with
    /// @0, @1, ... taking the values.</summary>
    public static void Sql(string sql, params object[] valores)
    {
        var conexion = new GameObject("ConexionDePrueba").AddComponent<ConexionDB>();
        conexion.AbrirDB();
        using (var comando = conexion.dbConnection.CreateCommand())
        {
            comando.CommandText = sql;
            for (int i = 0; i < valores.Length; i++) comando.Parameters.Add(new SqliteParameter("@" + i, valores[i]));
            comando.ExecuteNonQuery();
        }
        conexion.CerrarDB();
        UnityEngine.Object.Destroy(conexion.gameObject);
    }

    /// <summary>The rows of a query on the program's database, each as text.</summary>
    public static List<string[]> Filas(string sql)
    {
        var filas = new List<string[]>();
        using (var conexion = new SqliteConnection("URI=file:" + BaseDeDatos))
        {
            conexion.Open();
            using (var comando = conexion.CreateCommand())
            {
                comando.CommandText = sql;
                using (var lector = comando.ExecuteReader())
                    while (lector.Read())
                    {
                        var fila = new string[lector.FieldCount];
                        for (int i = 0; i < fila.Length; i++) fila[i] = Convert.ToString(lector.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
                        filas.Add(fila);
                    }
            }
        }
        return filas;
    }

    public void Dispose()
    {
        Player.Reset();
        Player.Out = Console.Out;
        try { Directory.Delete(Carpeta, true); } catch (IOException) { }
    }
}
