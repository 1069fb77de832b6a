// Stand-in for Unity's UI packages (UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems),
// written from the game's calls. Not Unity; it only lets the scripts run.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added by code, and persistent ones that a designer set in the scene.</summary>
    public class UnityEvent
    {
        readonly List<UnityAction> persistent = new(), runtime = new();
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        public void RemoveAllListeners() => runtime.Clear();
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);

        public void Invoke()
        {
            foreach (var call in persistent.Concat(runtime).ToList()) call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> persistent = new(), runtime = new();
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void RemoveAllListeners() => runtime.Clear();
        public void AddPersistentListener(UnityAction<T0> call) => persistent.Add(call);

        public void Invoke(T0 arg)
        {
            foreach (var call in persistent.Concat(runtime).ToList()) call(arg);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class MaskableGraphic : Graphic
    {
    }

    /// <summary>Placeholder image: keeps its sprite, colour and fill amount.</summary>
    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public float pixelsPerUnitMultiplier = 1f;
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite, pressedSprite, selectedSprite, disabledSprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;

        public virtual void Select() => EventSystems.EventSystem.current?.SetSelectedGameObject(gameObject);

        internal virtual void OnSelect()
        {
        }

        internal virtual void OnSubmit()
        {
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new();

        internal override void OnSubmit()
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool on;
        public ToggleEvent onValueChanged = new();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => on = value;

        internal override void OnSubmit()
        {
            if (interactable && isActiveAndEnabled) isOn = !isOn;
        }
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public Scrollbar verticalScrollbar;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Selection and keyboard focus: typed text reaches the selected input field, and
    /// Return, KeypadEnter and Space submit the selected button.</summary>
    public class EventSystem : Behaviour
    {
        public static EventSystem current;
        GameObject selected;

        /// <summary>
        /// Unity makes the first enabled event system current, whereas here the one constructed
        /// last becomes current, enabled or not.
        /// </summary>
        public EventSystem() => current = this;

        public GameObject currentSelectedGameObject => selected;

        public void SetSelectedGameObject(GameObject go)
        {
            if (selected == go) return;
            selected = go;
            // Unlike Unity, the previously selected object gets no deselect call; only the new one
            // is told, and a null go just clears the selection.
            go?.GetComponent<Selectable>()?.OnSelect();
        }

        internal void ForgetInactive()
        {
            if (selected != null && !selected.activeInHierarchy) selected = null;
        }

        internal void Process()
        {
            if (selected == null || !isActiveAndEnabled) return;
            try
            {
                var field = selected.GetComponent<TMPro.TMP_InputField>();
                if (field != null) field.Type(Input.inputString, Input.GetKeyDown(KeyCode.Backspace), Input.GetKeyDown(KeyCode.Delete));
                else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Space))
                    selected.GetComponent<Selectable>()?.OnSubmit();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
