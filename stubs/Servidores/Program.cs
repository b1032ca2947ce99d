// Stand-in for the three web servers the program calls: the licence server, the notifications
// server and the support site's mail script. One HttpListener on 127.0.0.1 routes each path to the
// class that stands in for that server. Point the program at it with UNITY_WEB_SERVER.
//   mono Servidores.exe PORT NOTIFICATIONS_JSON OUTBOX_FOLDER
using System;
using System.IO;
using System.Net;
using System.Text;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 3 || !int.TryParse(args[0], out int puerto) || puerto <= 0 || puerto > 65535)
        {
            Console.Error.WriteLine("Uso: mono Servidores.exe PUERTO ARCHIVO_NOTIFICACIONES.json CARPETA_SALIDA_CORREOS");
            return 2;
        }
        var notificaciones = new ServidorNotificaciones(Path.GetFullPath(args[1]));
        var correo = new ScriptCorreo(Path.GetFullPath(args[2]));

        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + puerto + "/");
        listener.Start();
        Console.WriteLine("Servidores escuchando en http://127.0.0.1:" + puerto + "/");

        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            HttpListenerRequest req = ctx.Request;
            Respuesta r;
            try
            {
                string ruta = req.Url.AbsolutePath;
                if (ruta == "/api/activateLicense")
                    r = req.HttpMethod == "POST" ? ServidorLicencias.Activar(req) : Respuesta.MetodoNoPermitido();
                else if (ruta == "/api/getNotifications")
                    r = req.HttpMethod == "GET" ? notificaciones.Listar() : Respuesta.MetodoNoPermitido();
                else if (ruta == "/tienda-personalizada/enviarMail.php")
                    r = req.HttpMethod == "POST" ? correo.Enviar(req) : Respuesta.MetodoNoPermitido();
                else
                    r = new Respuesta(404, "No encontrado.");
            }
            catch (Exception e)
            {
                r = new Respuesta(500, "Error del servidor: " + e.Message);
            }
            Console.WriteLine(req.HttpMethod + " " + req.Url.PathAndQuery + " -> " + r.Estado + (r.Nota != null ? " (" + r.Nota + ")" : ""));
            try
            {
                byte[] cuerpo = Encoding.UTF8.GetBytes(r.Cuerpo);
                ctx.Response.StatusCode = r.Estado;
                ctx.Response.ContentType = r.Tipo;
                ctx.Response.ContentLength64 = cuerpo.Length;
                ctx.Response.OutputStream.Write(cuerpo, 0, cuerpo.Length);
                ctx.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("  respuesta no entregada: " + e.Message);
            }
        }
    }
}

class Respuesta
{
    public int Estado;
    public string Cuerpo;
    public string Tipo = "text/plain; charset=utf-8";
    public string Nota; // what the log line adds

    public Respuesta(int estado, string cuerpo, string nota = null) { Estado = estado; Cuerpo = cuerpo; Nota = nota; }

    public static Respuesta MetodoNoPermitido() => new Respuesta(405, "Método no permitido.");
}
