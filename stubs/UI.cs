// Stand-in for Unity's UI: UnityEngine.Canvas and UnityEngine.UI (Graphic, Text, Image, Button, ScrollRect, InputField, Dropdown).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>An enabled Canvas on an active object is a layer of the console player's screen.</summary>
    public sealed class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial360
        }

        public Sprite sprite;
        public FillMethod fillMethod = FillMethod.Radial360;
        public int fillOrigin;
        private float m_FillAmount = 1f;

        /// <summary>Clamped to [0, 1].</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;

        /// <summary>A tap: invokes onClick when the button is active and enabled.</summary>
        internal void Press()
        {
            // Unity's Button also ignores a press when it is not interactable; this stub checks
            // only that it is active and enabled.
            if (isActiveAndEnabled)
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public RectTransform viewport;
    }

    public class InputField : Behaviour
    {
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        public Text captionText;
        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;
        private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options => m_Options;

        public DropdownEvent onValueChanged => m_OnValueChanged;

        /// <summary>Chosen option index; the caption shows it, and a change is sent to onValueChanged.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                int old = m_Value;
                m_Value = Math.Clamp(value, 0, Math.Max(0, m_Options.Count - 1));
                RefreshShownValue();
                // Unity's Dropdown skips a set equal to the current value, or any set while
                // playing with no options, and otherwise calls onValueChanged even when clamping
                // keeps the index; this stub compares the clamped value with the old one instead.
                if (m_Value != old)
                {
                    m_OnValueChanged.Invoke(m_Value);
                }
            }
        }

        public void AddOptions(List<string> options)
        {
            m_Options.AddRange(options.ConvertAll(o => new OptionData(o)));
            RefreshShownValue();
        }

        private void RefreshShownValue()
        {
            if (captionText != null)
            {
                captionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : "";
            }
        }
    }
}
