// Stand-in for the Unity engine: the player loop. It keeps the active scene's objects, runs
// Awake, Start, Update and the coroutines in Unity's order, completes Destroy and LoadScene at the
// end of the frame, and takes typed commands (see the README) in place of a mouse and keyboard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        public static TextWriter Out = Console.Out;
        public static TextReader In = Console.In;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string activeScene = "";
        internal static string pendingScene;
        internal static bool building;
        internal static bool quitRequested;

        public static bool QuitRequested => quitRequested;

        /// <summary>Registers a scene under its name, with the code that builds its objects.</summary>
        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>A prefab: an object kept outside every scene, to be instantiated.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, true);

        /// <summary>The next line of input, or null at its end (used by the dialog stand-in).</summary>
        public static string ReadLine() => In.ReadLine();

        /// <summary>Forgets every scene, object and key, once the web requests under way have
        /// ended; for a new start in the same process.</summary>
        public static void Reset()
        {
            Networking.UnityWebRequest.WaitForPending(5000);
            scenes.Clear();
            roots = new List<GameObject>();
            pendingDestroy.Clear();
            coroutines.Clear();
            Input.held.Clear();
            activeScene = "";
            pendingScene = null;
            quitRequested = false;
            EventSystem.current = new EventSystem();
        }

        /// <summary>Loads the first scene and runs the commands of the input until quit or its end.</summary>
        public static void Run(string firstScene)
        {
            LoadNow(firstScene);
            string line;
            while (!quitRequested && (line = ReadLine()) != null)
            {
                Execute(line);
                if (!quitRequested) Frame();
            }
            Networking.UnityWebRequest.WaitForPending(5000);
        }

        internal static void AddRoot(GameObject go) { if (!go.isPrefab && !roots.Contains(go)) roots.Add(go); }

        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        internal static bool IsRoot(GameObject go) => roots.Contains(go);

        internal static List<GameObject> Roots() => roots.Where(r => !r.destroyed).ToList();

        public static void LoadNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Out.WriteLine($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var root in roots.ToList()) DestroyNow(root);
            roots = new List<GameObject>();
            coroutines.Clear();
            EventSystem.current = new EventSystem();
            activeScene = scenes.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var root in roots.ToList()) AwakeTree(root);
            Frame(); // as in Unity, Start and Update run once before the scene shows or takes input
        }

        /// <summary>Awake for every script of an active object that has not had it yet.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb) Awake(mb);
            foreach (var child in go.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        internal static void Awake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        static void Call(MonoBehaviour mb, string method)
        {
            var m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (m == null) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
        {
            if (!go.activeInHierarchy) yield break;
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) yield return mb;
            foreach (var child in go.transform.children.ToList())
                foreach (var mb in Behaviours(child.gameObject)) yield return mb;
        }

        /// <summary>One frame: Start where due, Update, coroutines, then destroys and a scene load.</summary>
        public static void Frame()
        {
            var live = roots.ToList().SelectMany(Behaviours).ToList();
            foreach (var mb in live)
                if (!mb.started && mb.awoken && mb.gameObject.activeInHierarchy) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in live)
                if (mb.started && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "Update");
            foreach (var c in coroutines.ToList()) c.Step();
            coroutines.RemoveAll(c => c.done);
            // Keys from a key command stay held for this one frame only, unlike Unity, where a key
            // stays held until it is released.
            Input.held.Clear();
            foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        /// <summary>
        /// Destroying here only unlinks and marks objects; no OnDisable or OnDestroy message is
        /// sent, unlike Unity.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>Finds an object by a '/'-separated path of names from a root of the active
        /// scene; a number picks the child at that index.</summary>
        public static GameObject FindPath(string path)
        {
            string[] parts = path.Split('/');
            GameObject current = Roots().FirstOrDefault(r => r.name == parts[0]);
            for (int i = 1; current != null && i < parts.Length; i++)
            {
                var kids = current.transform.children;
                Transform next = kids.FirstOrDefault(t => t.gameObject.name == parts[i]);
                if (next == null && int.TryParse(parts[i], out int index) && index >= 0 && index < kids.Count) next = kids[index];
                current = next?.gameObject;
            }
            return current;
        }

        /// <summary>Carries out one typed command.</summary>
        public static void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0) return;
            string[] words = line.Split(new[] { ' ' }, 3);
            string command = words[0];
            try
            {
                switch (command)
                {
                    case "show": Show(); return;
                    case "quit": quitRequested = true; return;
                    case "wait": Wait(double.Parse(words[1], CultureInfo.InvariantCulture)); return;
                    case "key":
                        foreach (var k in words[1].Split('+')) Input.held.Add((KeyCode)Enum.Parse(typeof(KeyCode), k));
                        return;
                    case "clipboard": GUIUtility.systemCopyBuffer = line.Length > 10 ? line.Substring(10) : ""; return;
                }
                if (words.Length < 2) { Out.WriteLine("usage: " + command + " PATH"); return; }
                GameObject target = FindPath(words[1]);
                if (target == null) { Out.WriteLine("no object at " + words[1]); return; }
                string rest = words.Length > 2 ? words[2] : "";
                switch (command)
                {
                    case "click": Click(target); break;
                    case "type": TypeText(target, rest); break;
                    case "choose": Choose(target, int.Parse(rest)); break;
                    case "toggle": SetToggle(target, rest == "on"); break;
                    case "hover":
                        // Only the target's own components get the enter event, unlike Unity,
                        // which also sends it to the target's parents.
                        foreach (var h in target.components.OfType<IPointerEnterHandler>().ToList()) h.OnPointerEnter(new PointerEventData(EventSystem.current));
                        break;
                    case "unhover":
                        foreach (var h in target.components.OfType<IPointerExitHandler>().ToList()) h.OnPointerExit(new PointerEventData(EventSystem.current));
                        break;
                    default: Out.WriteLine("unknown command: " + command); break;
                }
            }
            catch (Exception e) when (!(e is ThreadAbortException))
            {
                Debug.LogException(e);
            }
        }

        static string WhyNot(GameObject target, Selectable s)
        {
            if (s == null) return "it has no such control";
            if (!target.activeInHierarchy) return "it is not active";
            if (!s.interactable) return "it is not interactable";
            return null;
        }

        static void Click(GameObject target)
        {
            var button = target.GetComponent<Button>();
            string why = WhyNot(target, button);
            if (why != null) { Out.WriteLine("cannot click " + target.name + ": " + why); return; }
            button.Select();
            // The click goes straight to Select and onClick, skipping the pointer down, up and
            // click events that Unity sends to every handler on the object.
            button.onClick.Invoke();
        }

        static void TypeText(GameObject target, string text)
        {
            var field = target.GetComponent<InputField>();
            string why = WhyNot(target, field);
            if (why != null) { Out.WriteLine("cannot type in " + target.name + ": " + why); return; }
            field.Select();
            // The text replaces the field's whole content in one step rather than being typed at
            // the caret as in Unity, and onEndEdit follows at once.
            field.text = text;
            field.onEndEdit.Invoke(field.text);
        }

        static void Choose(GameObject target, int index)
        {
            var dropdown = target.GetComponent<Dropdown>();
            string why = WhyNot(target, dropdown);
            if (why != null) { Out.WriteLine("cannot choose in " + target.name + ": " + why); return; }
            dropdown.value = index;
            dropdown.Hide();
        }

        static void SetToggle(GameObject target, bool on)
        {
            var toggle = target.GetComponent<Toggle>();
            string why = WhyNot(target, toggle);
            if (why != null) { Out.WriteLine("cannot toggle " + target.name + ": " + why); return; }
            toggle.isOn = on;
        }

        static void Wait(double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!quitRequested && DateTime.Now < end)
            {
                Thread.Sleep(20);
                Frame();
            }
        }

        /// <summary>Prints the scene's name and every active object that shows something.</summary>
        public static void Show()
        {
            Out.WriteLine("scene " + activeScene);
            foreach (var root in Roots()) Show(root, root.name, 1);
        }

        static void Show(GameObject go, string path, int depth)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components)
            {
                string what = Describe(c);
                if (what != null) Out.WriteLine(new string(' ', depth * 2) + path + ": " + what);
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                var child = go.transform.children[i].gameObject;
                Show(child, path + "/" + child.name, depth + 1);
            }
        }

        static string Able(Selectable s) => s.interactable ? "" : " (disabled)";

        static string Describe(Component c)
        {
            switch (c)
            {
                case Text t when !(t.transform.parent?.GetComponent<Dropdown>()?.captionText == t): return "Text \"" + t.text + "\"";
                case InputField f:
                    string value = f.contentType == InputField.ContentType.Password ? new string('*', f.text.Length) : f.text;
                    return "InputField \"" + value + "\"" + (f.interactable ? " (editable)" : " (not editable)");
                case Button b: return "Button" + (b.interactable ? " (clickable)" : " (not clickable)");
                case Toggle t: return "Toggle " + (t.isOn ? "on" : "off") + Able(t);
                case Dropdown d:
                    return "Dropdown \"" + (d.captionText != null ? d.captionText.text : d.value < d.options.Count ? d.options[d.value].text : "") + "\" [" +
                        string.Join(" | ", d.options.Select((o, i) => i + ": " + o.text)) + "]" + Able(d);
                case Image i when i.sprite != null: return "Image " + i.sprite.name;
                case RawImage r: return "RawImage " + (r.texture != null ? r.texture.name : "none");
                case Animator a when a.state != "": return "Animator " + a.state;
                default: return null;
            }
        }
    }
}
