// Stand-in for the Unity engine: UnityEngine.UI and UnityEngine.EventSystems, only the members
// that the project's scripts use. Value setters fire their events as Unity's do.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public FontStyle fontStyle;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color disabledColor;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
        };
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;

        /// <summary>
        /// Sets the field directly and sends no select or deselect events, unlike Unity, whose
        /// Select goes through SetSelectedGameObject, which notifies both objects.
        /// </summary>
        public virtual void Select() { EventSystem.current.selected = gameObject; }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Password }

        [SerializeField] string m_Text = "";
        public ContentType contentType;
        public Graphic placeholder;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (m_Text == v) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }

        public void ActivateInputField() { Select(); }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        [SerializeField] int m_Value;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        [System.NonSerialized] internal bool expanded;

        public int value
        {
            get { return m_Value; }
            set
            {
                // With no options this stub stores 0 and refreshes the caption, while Unity, in
                // play mode, ignores a value set on an empty option list.
                int v = options.Count == 0 ? 0 : System.Math.Max(0, System.Math.Min(value, options.Count - 1));
                bool changed = v != m_Value;
                m_Value = v;
                RefreshCaption();
                if (changed) onValueChanged.Invoke(v);
            }
        }

        string Caption(int index) => index < options.Count ? options[index].text : "";

        void RefreshCaption()
        {
            if (captionText != null) captionText.text = Caption(m_Value);
        }

        public void AddOptions(List<string> labels)
        {
            options.AddRange(labels.Select(l => new OptionData(l)));
            RefreshCaption();
        }

        public void AddOptions(List<OptionData> items)
        {
            options.AddRange(items);
            RefreshCaption();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshCaption();
        }

        /// <summary>
        /// Only sets a flag in this stub, unlike Unity, whose Show builds and displays the option
        /// list.
        /// </summary>
        public void Show() { expanded = true; }

        public void Hide() { expanded = false; }
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class ScrollRect : MonoBehaviour
    {
        public Scrollbar verticalScrollbar;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// Never null in this stub, unlike Unity, where current stays null until an EventSystem
        /// component is enabled.
        /// </summary>
        public static EventSystem current { get; internal set; } = new EventSystem();

        /// <summary>The object that has the focus (Select).</summary>
        public GameObject selected;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
