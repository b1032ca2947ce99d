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
    }
}
