// Stand-in for the support site's mail script (POST /tienda-personalizada/enviarMail.php). Instead
// of sending through SMTP it writes each mail into the outbox folder as correo-NNN.eml: the sending
// account (dbUsuario at dbHost:dbPort; the password is not written), the recipient
// (emailEmpleado, nombreEmpleado), the shop (nombreTienda / nombreContacto), the date it was
// asked for (fechaActual), then the HTML message (mensaje). It answers
// "Correo enviado correctamente."; a form without recipient or message gets 400.
// Takes the form urlencoded or as multipart/form-data.
using System;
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
        File.WriteAllText(nombre + ".tmp", eml.ToString(), new UTF8Encoding(false));
        File.Move(nombre + ".tmp", nombre);

        return new Respuesta(200, "Correo enviado correctamente.", "correo a " + destinatario + " en " + Path.GetFileName(nombre));
    }

    static Dictionary<string, string> LeerFormulario(HttpListenerRequest req)
    {
        var campos = new Dictionary<string, string>();
        string cuerpo;
        using (var lector = new StreamReader(req.InputStream, Encoding.UTF8))
            cuerpo = lector.ReadToEnd();
        string tipo = req.ContentType ?? "";

        if (tipo.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
        {
            int b = tipo.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (b < 0) return campos;
            string limite = "--" + tipo.Substring(b + 9).Split(';')[0].Trim().Trim('"');
            foreach (string parte in cuerpo.Split(new[] { limite }, StringSplitOptions.None))
            {
                int fin = parte.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (fin < 0) continue;
                string cabeceras = parte.Substring(0, fin);
                int i = cabeceras.IndexOf("name=\"", StringComparison.OrdinalIgnoreCase);
                if (i < 0) continue;
                string nombre = cabeceras.Substring(i + 6, cabeceras.IndexOf('"', i + 6) - (i + 6));
                string valor = parte.Substring(fin + 4);
                if (valor.EndsWith("\r\n")) valor = valor.Substring(0, valor.Length - 2);
                campos[nombre] = valor;
            }
        }
        else
        {
            foreach (string par in cuerpo.Split('&'))
            {
                if (par.Length == 0) continue;
                int igual = par.IndexOf('=');
                string k = HttpUtility.UrlDecode(igual < 0 ? par : par.Substring(0, igual), Encoding.UTF8);
                campos[k] = igual < 0 ? "" : HttpUtility.UrlDecode(par.Substring(igual + 1), Encoding.UTF8);
            }
        }
        return campos;
    }
}
