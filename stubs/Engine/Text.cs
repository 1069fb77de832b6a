// Stand-in for the TextMesh Pro package (TMPro): texts, input fields, dropdowns and font assets,
// written from the game's calls. Not TextMesh Pro; it keeps text and raises the events the scripts use.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>Placeholder font asset: a name only.</summary>
    public class TMP_FontAsset : Object
    {
        public TMP_FontAsset(string name) => this.name = name;
    }

    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public TMP_FontAsset font;
        public float fontSize = 36;
        public float characterSpacing;

        /// <summary>A plain estimate: half the font size a character, one line high.</summary>
        public Vector2 GetPreferredValues(string text) => new(text.Length * fontSize * 0.5f, fontSize);
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            IntegerNumber,
            DecimalNumber
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SelectionEvent : UnityEvent<string>
        {
        }

        string value = "";
        public OnChangeEvent onValueChanged = new();
        public SelectionEvent onSelect = new();
        public int characterLimit;
        public ContentType contentType;
        public TMP_Text textComponent;
        public int caretPosition;

        public string text
        {
            get => value;
            set => Set(value ?? "", true);
        }

        public void SetTextWithoutNotify(string input) => Set(input ?? "", false);

        void Set(string input, bool notify)
        {
            if (input == value) return;
            value = input;
            caretPosition = value.Length;
            if (textComponent != null) textComponent.text = value;
            if (notify) onValueChanged.Invoke(value);
        }

        /// <summary>Focuses the field; an inactive or non-interactable one is left alone, as in Unity.</summary>
        public void ActivateInputField()
        {
            if (isActiveAndEnabled && interactable) Select();
        }

        bool allSelected;

        internal override void OnSelect()
        {
            allSelected = true;
            onSelect.Invoke(value);
        }

        /// <summary>Keys typed while focused: focus selects all, so the first key replaces the text;
        /// a key typed into a full field with nothing selected is dropped; Delete removes only a
        /// selection, as the caret stands at the end.</summary>
        internal void Type(string chars, bool backspace, bool delete)
        {
            if (!interactable) return;
            if (backspace || delete && allSelected)
            {
                text = allSelected || value.Length == 0 ? "" : value.Substring(0, value.Length - 1);
                allSelected = false;
            }
            foreach (char c in chars)
            {
                if (allSelected)
                {
                    allSelected = false;
                    value = "";
                }
                if (contentType == ContentType.IntegerNumber && !char.IsDigit(c) && !(c == '-' && value.Length == 0)) continue;
                if (contentType == ContentType.DecimalNumber && !char.IsDigit(c) && !(c == '.' && !value.Contains('.')) && !(c == '-' && value.Length == 0)) continue;
                if (characterLimit > 0 && value.Length >= characterLimit) continue;
                text = value + c;
            }
        }
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) => this.text = text;
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        int current;
        public List<OptionData> options = new();
        public DropdownEvent onValueChanged = new();

        public int value
        {
            get => current;
            set
            {
                if (value == current || options.Count == 0) return;
                current = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(current);
            }
        }

        public string shownText => current < options.Count ? options[current].text : "";
    }
}
