// Stand-in for the Unity engine (not Unity's code): UnityEvent and UnityAction, the UI widgets
// (Text, Image, Button, Toggle, Slider, InputField, Dropdown, CanvasGroup, Canvas), pointer
// events and the EventSystem, immediate-mode GUI labels, and the outside UI assets the scripts
// use (TMPro's TextMeshProUGUI, the Outline component).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// Gives the scripts' UI types fields and events and little else. Persistent and runtime
    /// listeners are both called through reflection, and widget values fire their events when set.
    /// The host stands in for the pointer, clicks and the event system, while GUI labels are only
    /// collected as text.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added at run time, and persistent ones (a target object and a method
    /// name, as a scene file wires them) that Instantiate points at the clone's objects.</summary>
    public abstract class UnityEventBase
    {
        internal List<(Object target, string method, object[] args)> m_Persistent = new List<(Object, string, object[])>();
        protected List<Delegate> m_Calls = new List<Delegate>();

        /// <summary>For the host: wires a method of a scene object, as the editor does.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args)
        {
            m_Persistent.Add((target, method, args));
        }

        public void RemoveAllListeners() { m_Calls.Clear(); }

        internal UnityEventBase CloneWith(Func<Object, Object> map)
        {
            UnityEventBase e = (UnityEventBase)Activator.CreateInstance(GetType());
            e.m_Persistent = m_Persistent.Select(p => (map(p.target), p.method, p.args)).ToList();
            return e;
        }

        protected void InvokeAll(object[] dynamicArgs)
        {
            foreach (var p in m_Persistent.ToList())
            {
                if (p.target == null) continue;
                object[] args = p.args.Length > 0 ? p.args : dynamicArgs;
                // A method without parameters may take any event, as the editor's "void" calls do.
                MethodInfo m = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == p.method).OrderBy(x => x.GetParameters().Length == args.Length ? 0 : 1).First();
                if (m.GetParameters().Length == 0) args = null;
                try { m.Invoke(p.target, args); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
            foreach (Delegate d in m_Calls.ToList())
            {
                try { d.DynamicInvoke(dynamicArgs); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerEnter;
        public Vector2 position;
        public InputButton button;
        public enum InputButton { Left, Right, Middle }
    }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerClick = 4 }

    /// <summary>Calls its entries' events when the pointer enters, leaves or clicks its object
    /// (the host sends those).</summary>
    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    /// <summary>Knows which UI object the pointer is over (the host sets it).</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject pointerOver;

        void Awake() { current = this; }

        public bool IsPointerOverGameObject() { return pointerOver != null && pointerOver.activeInHierarchy; }
    }
}

namespace UnityEngine.UI
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable = true;
        public Image image { get { return GetComponent<Image>(); } }
        /// <summary>
        /// Does nothing in this stub. In Unity it makes this object the EventSystem's current
        /// selection.
        /// </summary>
        public void Select() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>For the host: a click, which does nothing when not interactable or hidden.</summary>
        public bool Click()
        {
            // Only the widget's own interactable flag and its active state are checked. A
            // CanvasGroup above it with interactable off does not block the click here, whereas in
            // Unity it does.
            if (!interactable || !isActiveAndEnabled) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        float m_Value;
        public float value
        {
            get { return m_Value; }
            set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Graphic placeholder;
        public Text textComponent;
        string m_Text = "";
        public string text { get { return m_Text; } set { value = value ?? ""; if (m_Text == value) return; m_Text = value; if (textComponent != null) textComponent.text = value; onValueChanged.Invoke(value); } }
        public bool isFocused { get; private set; }
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int m_Value;
        public int value
        {
            get { return m_Value; }
            set
            {
                int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the screen point is read as a world point, and the result
            // is always true. Unity does this only with no camera; with one, it casts a ray onto
            // the rectangle's plane and returns false when that misses.
            localPoint = (Vector2)rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState { public Color textColor; }
    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Immediate-mode labels: what OnGUI drew in the last frame, for the host to show.</summary>
    public static class GUI
    {
        public static readonly List<string> s_Labels = new List<string>();
        /// <summary>
        /// Records only the text; position and style are ignored, whereas Unity draws the label in
        /// that rectangle.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { s_Labels.Add(text); }
    }

    /// <summary>Stand-in for the Outline asset component (an outline drawn around a mesh).</summary>
    public class Outline : MonoBehaviour
    {
        public Color OutlineColor = Color.white;
        public float OutlineWidth = 2f;
    }
}

namespace TMPro
{
    /// <summary>Stand-in for TextMesh Pro's UI text: a text label.</summary>
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.PostProcessing
{
    /// <summary>Stand-in for the post-processing stack's GraphicsUtils.</summary>
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) { Object.Destroy(obj); }
    }
}
