// Stand-in for Unity's UnityEngine.UI: plain component state and the UI events (persistent calls come from prefabs).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] protected string m_Text = "";
		[SerializeField] int m_FontSize = 14;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }

		/// <summary>
		/// Fills only fontSize and extents; Unity's also sets font, alignment, colour and more.
		/// </summary>
		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings { fontSize = m_FontSize, generationExtents = extents };
		}
	}

	public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField] Graphic m_TargetGraphic;
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		protected virtual void OnDestroy() { }
	}

	/// <summary>
	/// No click handling, so nothing here invokes onClick, unlike Unity's Button on a pointer
	/// click.
	/// </summary>
	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public float value
		{
			get { return m_Value; }
			// Stores any float; Unity clamps to its min and max values, 0 to 1 by default.
			set { if (m_Value == value) return; m_Value = value; m_OnValueChanged.Invoke(value); }
		}
	}

	public class Scrollbar : Selectable
	{
		[SerializeField] float m_Value;
		/// <summary>
		/// Unlike Unity, no clamping to 0–1 and no onValueChanged.
		/// </summary>
		public float value { get { return m_Value; } set { m_Value = value; } }
	}

	public class InputField : Selectable
	{
		public enum InputType { Standard, AutoCorrect, Password }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] protected string m_Text = "";
		[SerializeField] InputType m_InputType;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

		/// <summary>
		/// Only stores; Unity's setter also validates, applies the character limit and raises
		/// onValueChanged.
		/// </summary>
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
	}

	public class Dropdown : Selectable
	{
		[Serializable] public class OptionData
		{
			[SerializeField] string m_Text;
			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public string text { get { return m_Text; } set { m_Text = value; } }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] RectTransform m_Template;
		[SerializeField] Text m_CaptionText;
		[SerializeField] int m_Value;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

		public RectTransform template { get { return m_Template; } set { m_Template = value; } }
		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; } }
		public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		// As Unity: ignored without options or when unchanged; clamped; the caption follows.
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0) return;
				m_Value = Mathf.Max(0, Mathf.Min(value, m_Options.Count - 1));
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		public void AddOptions(List<string> options)
		{
			foreach (string s in options) m_Options.Add(new OptionData(s));
			RefreshShownValue();
		}

		void RefreshShownValue()
		{
			if (m_CaptionText != null) m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : "";
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] Scrollbar m_VerticalScrollbar;
		[SerializeField] float m_VerticalNormalizedPosition = 1f;
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
		/// <summary>
		/// A stored number here; Unity derives it from content and viewport and moves the content
		/// when set.
		/// </summary>
		public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = value; } }
	}

	public class LayoutElement : MonoBehaviour
	{
		[SerializeField] float m_PreferredWidth = -1f;
		[SerializeField] float m_PreferredHeight = -1f;
		public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
		public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
	}

	public class VerticalLayoutGroup : MonoBehaviour
	{
		[SerializeField] RectOffset m_Padding = new RectOffset();
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
	}
}
