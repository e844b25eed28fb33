// Stand-in for the Unity engine's UI part (UnityEngine.UI, plus Canvas of UnityEngine).
// No rendering and no layout: the components hold their state, and the interactive ones fire their
// events when the host sends them pointer events (ExecuteEvents) or when code sets their values.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>
        /// Unlike Unity, which returns the shared default material without assigning it, this
        /// stores a newly made material in m_Material on first read, so every later read returns
        /// that same instance.
        /// </summary>
        public virtual Material material { get { return m_Material ?? (m_Material = new Material(Shader.Find("UI/Default"))); } set { m_Material = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class RawImage : Graphic
    {
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public virtual bool IsInteractable() { return m_Interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        // Setting a new value fires onValueChanged, like Unity.
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Password, Pin }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
        public Text textComponent;
        public ContentType contentType = ContentType.Standard;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        // Setting text fires onValueChanged when it changes (Unity), and updates the label.
        public string text { get { return m_Text; } set { SetText(value, true); } }

        private void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (m_Text == value) return;
            m_Text = value;
            if (textComponent != null) textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string('*', value.Length) : value;
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public float scrollSensitivity = 1f;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        // No layout here: the normalized position is held as set (0..1 each axis) and reported through onValueChanged.
        private Vector2 m_Normalized = new Vector2(0f, 1f);
        public Vector2 normalizedPosition { get { return m_Normalized; } set { SetNormalized(value); } }
        public float horizontalNormalizedPosition { get { return m_Normalized.x; } set { SetNormalized(new Vector2(value, m_Normalized.y)); } }

        private void SetNormalized(Vector2 v)
        {
            if (v == m_Normalized) return;
            m_Normalized = v;
            onValueChanged.Invoke(m_Normalized);
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        // Moves the content by the pointer's motion along the axes that scroll.
        public virtual void OnDrag(PointerEventData eventData) { if (content != null) content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f); }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1f;
        public float minHeight = -1f;
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
    }
}
