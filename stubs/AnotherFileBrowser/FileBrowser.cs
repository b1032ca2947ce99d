// Stand-in for the file-dialog plug-in AnotherFileBrowser (namespace AnotherFileBrowser.Windows)
// that FileBrowserUpdate calls to choose the shop's icon. Instead of a window it prints the
// dialog's title and filter to the player's output and takes the next input line as the chosen
// path. An empty line or the end of input cancels; a file that does not exist or does not match
// the filter is refused, as the real dialog would. In both cases the callback is not called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace AnotherFileBrowser.Windows
{
    public class BrowserProperties
    {
        public string title;
        /// <summary>Windows form: "description|patterns|description|patterns...", patterns split by ';'.</summary>
        public string filter;
        /// <summary>Which description/patterns pair applies; 0 and 1 both mean the first, as in Windows.</summary>
        public int filterIndex;
    }

    public class FileBrowser
    {
        public void OpenFileBrowser(BrowserProperties browserProperties, Action<string> filepath)
        {
            BrowserProperties bp = browserProperties ?? new BrowserProperties();
            TextWriter salida = Player.Out;

            salida.WriteLine("[Diálogo de archivo] " + (bp.title ?? ""));
            if (!string.IsNullOrEmpty(bp.filter))
                salida.WriteLine("[Filtro] " + bp.filter);
            salida.WriteLine("Escribe la ruta del archivo (línea vacía para cancelar):");
            salida.Flush();

            string linea = Player.ReadLine();
            if (linea == null || linea.Trim().Length == 0)
            {
                salida.WriteLine("[Diálogo de archivo] Cancelado.");
                return;
            }

            string ruta = Path.GetFullPath(linea.Trim());

            if (!File.Exists(ruta))
            {
                salida.WriteLine("[Diálogo de archivo] El archivo no existe: " + ruta);
                return;
            }

            List<string> patrones = PatronesDelFiltro(bp.filter, bp.filterIndex);
            if (!patrones.Any(p => Coincide(Path.GetFileName(ruta), p)))
            {
                salida.WriteLine("[Diálogo de archivo] El archivo no coincide con el filtro (" + string.Join("; ", patrones) + "): " + ruta);
                return;
            }

            salida.WriteLine("[Diálogo de archivo] Elegido: " + ruta);
            filepath?.Invoke(ruta);
        }

        /// <summary>The patterns of the chosen description/patterns pair (0 and 1 both mean the first).</summary>
        static List<string> PatronesDelFiltro(string filtro, int indice)
        {
            string[] partes = filtro.Split('|');
            return partes[Math.Max(indice, 1) * 2 - 1].Split(';').Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
        }

        /// <summary>Wildcards * and ?, without regard to case, as Windows matches file names.</summary>
        static bool Coincide(string nombre, string patron)
        {
            string regex = "^" + Regex.Escape(patron).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return Regex.IsMatch(nombre, regex, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }
}
