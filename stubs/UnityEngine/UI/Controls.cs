// Stand-in for the controls of UnityEngine.UI (Unity is not here): values and events behave as in
// Unity: a tap on an interactable Button fires onClick, setting Slider.value or Toggle.isOn fires
// onValueChanged when the value changes, a ToggleGroup keeps one toggle on.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool interactableValue = true;
        public Graphic targetGraphic;
        public bool interactable { get { return interactableValue; } set { interactableValue = value; } }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        /// <summary>
        /// Unlike Unity, where a parent CanvasGroup that blocks interaction also makes a control
        /// non-interactable, this stub checks only the control's own flag and whether it is active
        /// and enabled.
        /// </summary>
        protected bool Usable { get { return isActiveAndEnabled && interactableValue; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// The pointer button is ignored here, so a click with any button fires onClick; Unity's
        /// Button and Toggle react only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Usable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool on;
        [SerializeField] ToggleGroup groupValue;

        public ToggleGroup group
        {
            get { return groupValue; }
            set { groupValue?.toggles.Remove(this); groupValue = value; value?.Register(this); }
        }
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                if (!value && groupValue != null && !groupValue.allowSwitchOff && !groupValue.AnyOtherOn(this)) return;
                on = value;
                if (on) groupValue?.TurnOthersOff(this);
                onValueChanged.Invoke(on);
            }
        }
        void Awake() { groupValue?.Register(this); }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Usable) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
        internal void Register(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal bool AnyOtherOn(Toggle t) { return toggles.Exists(o => o != t && o.isOn); }
        internal void TurnOthersOff(Toggle t)
        {
            foreach (Toggle o in toggles.ToArray()) if (o != t) o.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField] float current;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string textValue = "";
        public string text
        {
            get { return textValue; }
            set { string v = value ?? ""; if (v == textValue) return; textValue = v; onValueChanged.Invoke(v); }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [Serializable] public class OptionData { public string text; public OptionData(string text) { this.text = text; } }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        [SerializeField] int current;
        public int value
        {
            get { return current; }
            set
            {
                int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    /// <summary>Its own rect is the view; the content moves under it (0 shows the content's left end, 1 its right end).</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public Vector2 velocity;
        float ViewWidth { get { return ((RectTransform)transform).rect.width; } }
        float HiddenWidth { get { return content.rect.width - ViewWidth; } }
        // The content's left edge, from the view's left edge.
        float LeftEdge { get { return content.anchorMin.x * ViewWidth + content.offsetMin.x; } }
        public float horizontalNormalizedPosition
        {
            get { return HiddenWidth > 0f ? -LeftEdge / HiddenWidth : 0f; }
            set { content.anchoredPosition += new Vector2(-value * HiddenWidth - LeftEdge, 0f); }
        }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// The content moves by the raw horizontal screen delta, with no inertia or elastic edges,
        /// and velocity is never updated, unlike Unity's ScrollRect, which converts the pointer
        /// into local coordinates.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content != null && horizontal) content.anchoredPosition += new Vector2(eventData.delta.x, 0f);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
