// Stand-in for the Unity engine (UnityEngine.UI): the controls — Selectable (with its ColorBlock), Button, Toggle,
// Slider, Dropdown, ScrollRect — with their values and events (a value change invokes onValueChanged, as in Unity).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private ColorBlock m_Colors = new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f) };

		public ColorBlock colors
		{
			get { return m_Colors; }
			set { m_Colors = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField] private bool m_IsOn;

		// Setting a new value invokes onValueChanged.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
				{
					return;
				}
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				m_MaxValue = value;
				this.value = m_Value;
			}
		}

		// Kept within [0, maxValue]; a change invokes onValueChanged.
		public virtual float value
		{
			get { return m_Value; }
			set
			{
				float clamped = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (m_Value == clamped)
				{
					return;
				}
				m_Value = clamped;
				m_OnValueChanged.Invoke(clamped);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] private string m_Text;

			public OptionData(string text)
			{
				m_Text = text;
			}

			public string text
			{
				get { return m_Text; }
				set { m_Text = value; }
			}
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		[SerializeField] private Text m_CaptionText;
		[SerializeField] private List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] private int m_Value;
		[SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

		public Text captionText
		{
			get { return m_CaptionText; }
			set { m_CaptionText = value; }
		}

		public List<OptionData> options
		{
			get { return m_Options; }
			set
			{
				m_Options = value;
				RefreshShownValue();
			}
		}

		public DropdownEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		// As Unity: ignored when unchanged or without options; else clamped to the options, shown and, but for
		// SetValueWithoutNotify, notified. ClearOptions goes back to the first option.
		public int value
		{
			get { return m_Value; }
			set { Set(value, true); }
		}

		public void SetValueWithoutNotify(int input)
		{
			Set(input, false);
		}

		private void Set(int value, bool sendCallback)
		{
			if (value == m_Value || m_Options.Count == 0)
			{
				return;
			}
			m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
			RefreshShownValue();
			if (sendCallback)
			{
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		public void AddOptions(List<OptionData> options)
		{
			m_Options.AddRange(options);
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}

		// Shows the chosen option's text in the caption, if there is one.
		public void RefreshShownValue()
		{
			if (m_CaptionText != null)
			{
				m_CaptionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text : "";
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		[SerializeField] private float m_VerticalNormalizedPosition;

		/// <summary>
		/// In this stub the value is only a stored number, clamped to 0..1, and setting it moves
		/// nothing. In Unity it is read from the content's position within the viewport, and
		/// setting it moves that content.
		/// </summary>
		public float verticalNormalizedPosition
		{
			get { return m_VerticalNormalizedPosition; }
			set { m_VerticalNormalizedPosition = Mathf.Clamp01(value); }
		}
	}
}
