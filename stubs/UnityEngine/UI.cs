// Unity engine stand-in: UnityEngine.UI components (state only, no layout or drawing), Canvas and EventSystems.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	// Draw order of the UI: the canvas's sortingOrder (a nested canvas's own only with overrideSorting), then
	// hierarchy order.
	public sealed class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
	}
}

namespace UnityEngine.EventSystems
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static EventSystem s_current;
		// The one set last, else the first active one in the scenes.
		public static EventSystem current
		{
			get { return s_current ? s_current : s_current = Object.FindObjectOfType<EventSystem>(); }
			set { s_current = value; }
		}
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
		public bool used { get; private set; }
		public void Use() { used = true; }
	}
	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public InputButton button { get; set; }
		public int clickCount { get; set; }
		public GameObject pointerDrag { get; set; }
		public GameObject pointerEnter { get; set; }
	}
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
	}
	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}
	public class Image : MaskableGraphic
	{
		/// <summary>
		/// Unity clamps fillAmount to the range 0 to 1. This stub keeps any value as set.
		/// </summary>
		public float fillAmount { get; set; } = 1f;
	}
	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public virtual void Select()
		{
			EventSystem es = EventSystem.current;
			if (es != null) es.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		/// <summary>
		/// Unity's Button ignores clicks from any pointer button but the left one. Here a click
		/// from any button invokes onClick.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) onClick.Invoke();
		}
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		bool m_IsOn;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public bool isOn
		{
			get { return m_IsOn; }
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
		public void SetIsOnWithoutNotify(bool value) { m_IsOn = value; }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		float m_Value;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public bool wholeNumbers { get; set; }
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (m_Value == v) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public string text { get; set; }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		int m_Value;
		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public Text captionText { get; set; }
		public int value
		{
			get { return m_Value; }
			set
			{
				int v = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
				if (m_Value == v) return;
				m_Value = v;
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}
		public void RefreshShownValue()
		{
			if (captionText != null) captionText.text = m_Value < options.Count ? options[m_Value].text : "";
		}
		public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
		public void AddOptions(List<string> list) { foreach (string s in list) options.Add(new OptionData(s)); RefreshShownValue(); }
		public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		string m_Text = "";
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public string text
		{
			get { return m_Text; }
			set { string v = value ?? ""; if (m_Text == v) return; m_Text = v; onValueChanged.Invoke(v); }
		}
	}

	// The stand-in's raycast, without layout: the pointer on a UI object also hits every active raycast-target
	// Graphic in a canvas whose rect covers the whole screen. The topmost of those drawn above the object
	// (Engine.CoveredBy) takes the pointer instead. Objects outside canvases draw below every canvas.
	internal static class Raycast
	{
		internal static GameObject Cover(GameObject target)
		{
			Graphic top = null;
			foreach (Graphic g in Object.FindObjectsOfType<Graphic>())
				if (g.isActiveAndEnabled && g.raycastTarget && Order(g.transform) != int.MinValue && FullScreen(g.transform)
					&& Compare(g.transform, target.transform) > 0 && (!top || Compare(g.transform, top.transform) > 0)) top = g;
			return top ? top.gameObject : null;
		}

		static bool FullScreen(Transform t)
		{
			RectTransform r = t as RectTransform;
			return r != null && r.rect.width >= Screen.width && r.rect.height >= Screen.height;
		}

		static int Order(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				Canvas c = t.GetComponent<Canvas>();
				if (c && (c.overrideSorting || t.parent == null || !t.parent.GetComponentInParent<Canvas>())) return c.sortingOrder;
			}
			return int.MinValue;
		}

		static List<int> Path(Transform t)
		{
			var p = new List<int>();
			for (; t != null; t = t.parent) p.Insert(0, t.GetSiblingIndex());
			return p;
		}

		// Above zero when a draws after (above) b; a child draws after its parent.
		static int Compare(Transform a, Transform b)
		{
			int c = Order(a).CompareTo(Order(b));
			if (c != 0) return c;
			List<int> pa = Path(a), pb = Path(b);
			for (int i = 0; i < pa.Count && i < pb.Count; i++) if (pa[i] != pb[i]) return pa[i].CompareTo(pb[i]);
			return pa.Count.CompareTo(pb.Count);
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
		/// <summary>
		/// The value is only kept. Unlike Unity, setting it does not move the content.
		/// </summary>
		public float verticalNormalizedPosition { get; set; } = 1f;
	}
}
