// Stand-in for the engine (Unity): events, pointer handlers and the UI controls the scripts use, written
// from what the scripts call, not from the engine's source.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
    }

    public class PointerEventData
    {
        /// <summary>
        /// The argument is ignored and the object carries no data. Unity's PointerEventData carries
        /// the pointer's position, button and more.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color selectedColor;
        public Color disabledColor;
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// The control Select was last called on.
        /// </summary>
        internal static Selectable lastSelected;

        [SerializeField] private bool interactableValue = true;
        /// <summary>
        /// Left at its default here, so every colour is transparent black; Unity's Selectable
        /// starts from ColorBlock.defaultColorBlock.
        /// </summary>
        [SerializeField] private ColorBlock colorBlock;

        public bool interactable
        {
            get => interactableValue;
            set => interactableValue = value;
        }

        public ColorBlock colors
        {
            get => colorBlock;
            set => colorBlock = value;
        }

        /// <summary>
        /// Only this static is set here; Unity's Select makes the control the selected object of
        /// the current EventSystem.
        /// </summary>
        public void Select() => lastSelected = this;

        protected bool CanClick => isActiveAndEnabled && interactableValue;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// The event data is ignored, so any click counts. Unity's Button reacts to a left click
        /// only.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (CanClick) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] internal bool on;
        [SerializeField] private ToggleGroup toggleGroup;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                toggleGroup?.toggles.Remove(this);
                toggleGroup = value;
                toggleGroup?.toggles.Add(this);
                if (on) toggleGroup?.TurnOthersOff(this);
            }
        }

        /// <summary>
        /// In a group that does not allow switching off, the last toggle on stays on.
        /// </summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                if (!value && toggleGroup != null && !toggleGroup.allowSwitchOff && !toggleGroup.toggles.Exists(t => t != this && t.on)) return;
                on = value;
                if (value) toggleGroup?.TurnOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (CanClick) isOn = !isOn;
        }

        private void OnEnable()
        {
            if (toggleGroup != null && !toggleGroup.toggles.Contains(this)) toggleGroup.toggles.Add(this);
        }

        private void OnDisable() => toggleGroup?.toggles.Remove(this);
    }

    public class ToggleGroup : MonoBehaviour
    {
        [SerializeField] private bool allowSwitchOffValue;
        internal readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get => allowSwitchOffValue;
            set => allowSwitchOffValue = value;
        }

        internal void TurnOthersOff(Toggle keep)
        {
            foreach (Toggle t in toggles.ToArray())
            {
                if (t != keep && t.isOn)
                {
                    t.on = false;
                    t.onValueChanged.Invoke(false);
                }
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float min;
        [SerializeField] private float max = 1f;
        [SerializeField] private bool whole;
        [SerializeField] private float current;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get => min;
            set
            {
                min = value;
                this.value = current;
            }
        }

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }

        public bool wholeNumbers
        {
            get => whole;
            set
            {
                whole = value;
                this.value = current;
            }
        }

        /// <summary>
        /// Clamped to the range and rounded when wholeNumbers is on; a change raises onValueChanged.
        /// </summary>
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, min, max);
                if (whole) v = Mathf.Round(v);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color colorValue = Color.white;

        public Color color
        {
            get => colorValue;
            set => colorValue = value;
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite spriteValue;
        [SerializeField] private float fill = 1f;

        public Sprite sprite
        {
            get => spriteValue;
            set => spriteValue = value;
        }

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }
}
