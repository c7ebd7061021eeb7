// Stand-in for Unity's UnityEngine.UI (Graphic, Text, Image, Selectable, Button, InputField) (engine stand-in, not the real engine: nothing is drawn).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color m_Color = Color.white;
		public bool raycastTarget = true;

		public virtual Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}

		public RectTransform rectTransform {
			get { return (RectTransform)transform; }
		}
	}

	public class MaskableGraphic : Graphic
	{
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Text : MaskableGraphic
	{
		public string m_Text = "";
		public int fontSize = 14;
		public bool supportRichText = true;
		public TextAnchor alignment;

		public virtual string text {
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		public Sprite m_Sprite;
		public Type type;
		public float fillAmount = 1f;
		public bool preserveAspect;

		public Sprite sprite {
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Sprite overrideSprite {
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		// The size comes from the sprite's rect.
		public void SetNativeSize() {
			if (m_Sprite != null) rectTransform.sizeDelta = m_Sprite.rect.size;
		}
	}

	public class Selectable : MonoBehaviour
	{
		public bool m_Interactable = true;

		public bool interactable {
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public virtual void Select() {
		}

		internal bool IsInteractableNow() {
			return m_Interactable && isActiveAndEnabled;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick {
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		// Invokes onClick when the button is active, enabled and interactable.
		public virtual void OnPointerClick(PointerEventData eventData) {
			if (!IsInteractableNow()) return;
			m_OnClick.Invoke();
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public string m_Text = "";
		public int characterLimit;
		public Text textComponent;
		public OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		public SubmitEvent m_OnEndEdit = new SubmitEvent();
		[NonSerialized] bool focused;

		public string text {
			get { return m_Text; }
			set {
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == m_Text) return;
				m_Text = v;
				if (textComponent != null) textComponent.text = v;
				m_OnValueChanged.Invoke(v);
			}
		}

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }
		public bool isFocused { get { return focused; } }

		public void ActivateInputField() {
			focused = isActiveAndEnabled;
		}

		public void DeactivateInputField() {
			focused = false;
		}
	}
}
