// Stand-in for the notifications server (GET /api/getNotifications). It serves the notifications
// kept in a JSON file, read on every request: an array of objects with the string fields
// "notification" and "redirect" (redirect may be missing or empty). It answers with a compact JSON array of
// {"notification":"…","redirect":"…"} objects, in that field order and without spaces, as
// LecturaNotificaciones splits it; "[]" where the file does not exist or is empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;

class ServidorNotificaciones
{
    readonly string archivo;

    public ServidorNotificaciones(string archivo) { this.archivo = archivo; }

    public Respuesta Listar()
    {
        var json = new StringBuilder("[");
        int cuantas = 0;
        string texto = File.Exists(archivo) ? File.ReadAllText(archivo, Encoding.UTF8) : "";
        if (texto.Trim().Length > 0)
        {
            object raiz;
            try { raiz = new JavaScriptSerializer().DeserializeObject(texto); }
            catch (Exception e) { return new Respuesta(500, "Archivo de notificaciones no válido: " + e.Message); }

            foreach (object elemento in raiz as IEnumerable ?? new object[0])
            {
                if (!(elemento is Dictionary<string, object> n) || !n.ContainsKey("notification")) continue;
                if (cuantas++ > 0) json.Append(',');
                json.Append("{\"notification\":").Append(Cadena(n["notification"]))
                    .Append(",\"redirect\":").Append(Cadena(n.ContainsKey("redirect") ? n["redirect"] : null))
                    .Append('}');
            }
        }
        json.Append(']');
        return new Respuesta(200, json.ToString(), cuantas + " notificaciones") { Tipo = "application/json; charset=utf-8" };
    }

    /// <summary>A JSON string escaping only what JSON requires: '/' and non-ASCII letters stay as
    /// they are, since the client takes the text between the quotes literally.</summary>
    static string Cadena(object valor)
    {
        string s = Convert.ToString(valor, System.Globalization.CultureInfo.InvariantCulture) ?? "";
        var sb = new StringBuilder("\"");
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        return sb.Append('"').ToString();
    }
}
