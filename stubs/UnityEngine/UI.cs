// Stand-in for Unity's UnityEngine.UI (Graphic, Text, Image, Button, InputField) (engine stand-in, not the real engine: nothing is drawn).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	// The common base of Text and Image (the code sets color on both).
	public class Graphic : MonoBehaviour
	{
		public Color m_Color = Color.white;

		public Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public class Text : Graphic
	{
		public string m_Text = "";

		public string text {
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}

	public class Image : Graphic
	{
		public Sprite m_Sprite;

		public Sprite sprite {
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		// The size comes from the sprite.
		public void SetNativeSize() {
			if (m_Sprite != null) ((RectTransform)transform).sizeDelta = m_Sprite.size;
		}
	}

	public class Button : MonoBehaviour, IPointerClickHandler
	{
		public UnityEvent m_OnClick = new UnityEvent();

		public UnityEvent onClick {
			get { return m_OnClick; }
		}

		// Invokes onClick (ExecuteEvents reaches only active and enabled buttons).
		public void OnPointerClick(PointerEventData eventData) {
			m_OnClick.Invoke();
		}
	}

	public class InputField : MonoBehaviour
	{
		public string m_Text = "";

		public string text {
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public void ActivateInputField() {
		}
	}
}
