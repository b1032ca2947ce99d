// Stand-in for the support site's mail script (POST /tienda-personalizada/enviarMail.php). Instead
// of sending through SMTP it writes each mail into the outbox folder as correo-NNN.eml: the sending
// account (dbUsuario at dbHost:dbPort; the password is not written), the recipient
// (emailEmpleado, nombreEmpleado), the shop (nombreTienda / nombreContacto), the date it was
// asked for (fechaActual), then the HTML message (mensaje). It answers
// "Correo enviado correctamente."; a form without recipient or message gets 400.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

class ScriptCorreo
{
    readonly string bandeja;

    public ScriptCorreo(string bandeja) { this.bandeja = bandeja; }

    public Respuesta Enviar(HttpListenerRequest req)
    {
        Dictionary<string, string> f = LeerFormulario(req);
        string Campo(string k) => f.TryGetValue(k, out string v) ? v : "";

        string destinatario = Campo("emailEmpleado").Trim(), mensaje = Campo("mensaje");
        if (destinatario.Length == 0 || mensaje.Trim().Length == 0)
            return new Respuesta(400, "Faltan el destinatario o el mensaje.", "correo rechazado");

        string tienda = Campo("nombreTienda").Length > 0 ? Campo("nombreTienda") : Campo("nombreContacto");
        var eml = new StringBuilder();
        eml.Append("From: ").Append(Campo("nombreContacto")).Append(" <").Append(Campo("dbUsuario")).Append(">\r\n");
        eml.Append("X-Servidor-SMTP: ").Append(Campo("dbHost")).Append(':').Append(Campo("dbPort")).Append("\r\n");
        eml.Append("To: ").Append(Campo("nombreEmpleado")).Append(" <").Append(destinatario).Append(">\r\n");
        eml.Append("X-Tienda: ").Append(tienda).Append("\r\n");
        eml.Append("X-Fecha-Solicitud: ").Append(Campo("fechaActual")).Append("\r\n");
        eml.Append("Subject: Restablecimiento de contraseña\r\n");
        eml.Append("Content-Type: text/html; charset=utf-8\r\n\r\n");
        eml.Append(mensaje).Append("\r\n");

        Directory.CreateDirectory(bandeja);
        string nombre;
        int n = 1;
        while (File.Exists(nombre = Path.Combine(bandeja, "correo-" + n.ToString("000") + ".eml"))) n++;
        File.WriteAllText(nombre, eml.ToString(), new UTF8Encoding(false));

        return new Respuesta(200, "Correo enviado correctamente.", "correo a " + destinatario + " en " + Path.GetFileName(nombre));
    }

    /// <summary>The urlencoded form that UnityWebRequest.Post sends.</summary>
    static Dictionary<string, string> LeerFormulario(HttpListenerRequest req)
    {
        using (var lector = new StreamReader(req.InputStream, Encoding.UTF8))
        {
            var formulario = HttpUtility.ParseQueryString(lector.ReadToEnd(), Encoding.UTF8);
            var campos = new Dictionary<string, string>();
            foreach (string k in formulario.AllKeys) if (k != null) campos[k] = formulario[k];
            return campos;
        }
    }
}
