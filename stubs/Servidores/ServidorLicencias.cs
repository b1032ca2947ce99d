// Stand-in for the licence server (POST /api/activateLicense). It refuses every key: HTTP 404 with
// the body "Licencia no válida", which ActivacionLicencia reads from downloadHandler.text on a 404.
using System.IO;
using System.Net;
using System.Text;

static class ServidorLicencias
{
    public static Respuesta Activar(HttpListenerRequest req)
    {
        using (var lector = new StreamReader(req.InputStream, Encoding.UTF8))
            lector.ReadToEnd(); // the licence data (JSON); no key is ever valid here
        return new Respuesta(404, "Licencia no válida", "licencia rechazada");
    }
}
