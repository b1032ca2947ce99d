// Helpers that build a scene's objects in code, as Unity's editor would have laid them out.
// Calls passed as alClic / alCambiar / alTerminar are the persistent calls set in the editor.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Escenas
{
    public static class Construir
    {
        public static GameObject Objeto(string nombre, GameObject padre = null, bool activo = true)
        {
            var go = new GameObject(nombre);
            if (padre != null) go.transform.SetParent(padre.transform, false);
            go.SetActive(activo);
            return go;
        }

        /// <summary>A prefab: kept outside the scene, for the scripts to instantiate.</summary>
        public static GameObject Prefab(string nombre) => Player.Prefab(nombre);

        public static T Con<T>(string nombre, GameObject padre, bool activo = true) where T : Component, new()
            => Objeto(nombre, padre, activo).AddComponent<T>();

        public static Text Texto(string nombre, GameObject padre, string texto = "", bool activo = true)
        {
            var t = Con<Text>(nombre, padre, activo);
            t.text = texto;
            return t;
        }

        public static Button Boton(string nombre, GameObject padre, UnityAction alClic = null, bool activo = true)
        {
            var b = Con<Button>(nombre, padre, activo);
            if (alClic != null) b.onClick.AddPersistentListener(alClic);
            return b;
        }

        public static InputField Campo(string nombre, GameObject padre, UnityAction<string> alCambiar = null, UnityAction<string> alTerminar = null, bool activo = true)
        {
            var f = Con<InputField>(nombre, padre, activo);
            if (alCambiar != null) f.onValueChanged.AddPersistentListener(alCambiar);
            if (alTerminar != null) f.onEndEdit.AddPersistentListener(alTerminar);
            return f;
        }

        public static Dropdown Desplegable(string nombre, GameObject padre, params string[] opciones)
        {
            var d = Con<Dropdown>(nombre, padre);
            d.captionText = Texto("Etiqueta", d.gameObject);
            d.AddOptions(new System.Collections.Generic.List<string>(opciones));
            return d;
        }

        public static Toggle Conmutador(string nombre, GameObject padre, UnityAction<bool> alCambiar = null, bool activo = true)
        {
            var t = Con<Toggle>(nombre, padre, activo);
            if (alCambiar != null) t.onValueChanged.AddPersistentListener(alCambiar);
            return t;
        }

        public static Image Imagen(string nombre, GameObject padre, bool activo = true) => Con<Image>(nombre, padre, activo);

        /// <summary>A button with its label as child 0.</summary>
        public static Button BotonConTexto(string nombre, GameObject padre, string etiqueta, UnityAction alClic = null, bool activo = true)
        {
            var boton = Boton(nombre, padre, alClic, activo);
            Texto("Texto", boton.gameObject, etiqueta);
            return boton;
        }

        /// <summary>An inactive panel: 0 its background, then its title where given.</summary>
        public static GameObject Panel(string nombre, GameObject padre, string titulo = null)
        {
            var panel = Objeto(nombre, padre, false);
            Imagen("Fondo", panel);
            if (titulo != null) Texto("Titulo", panel, titulo);
            return panel;
        }

        /// <summary>One empty Text child for each name, in order (the children the scripts fill by index).</summary>
        public static GameObject Textos(GameObject padre, params string[] nombres)
        {
            foreach (var nombre in nombres) Texto(nombre, padre);
            return padre;
        }

        /// <summary>The duplicate error, for ErrorDuplicados: 1 title, 2 close, 3 message.</summary>
        public static GameObject PanelError()
        {
            var prefab = Prefab("PanelError");
            Imagen("Fondo", prefab);
            Texto("Titulo", prefab);
            Boton("BotonCerrar", prefab);
            Texto("Mensaje", prefab);
            return prefab;
        }
    }
}
