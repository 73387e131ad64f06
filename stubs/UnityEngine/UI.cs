// Stand-in for the game engine's UI, event and event-system types: they keep their state only
// (a slider clamps its value and raises onValueChanged); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> _listeners = new List<Action>();
		public void AddListener(Action call) { _listeners.Add(call); }
		public void Invoke() { foreach (Action a in _listeners.ToArray()) a(); }
	}

	public class UnityEvent<T>
	{
		readonly List<Action<T>> _listeners = new List<Action<T>>();
		public void AddListener(Action<T> call) { _listeners.Add(call); }
		public void Invoke(T value) { foreach (Action<T> a in _listeners.ToArray()) a(value); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 scrollDelta;
	}

	public interface IEventSystemHandler { }

	public interface IScrollHandler : IEventSystemHandler
	{
		void OnScroll(PointerEventData eventData);
	}

	public class UIBehaviour : MonoBehaviour { }

	public class EventTrigger : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;

		/// <summary>
		/// Both do nothing in this stub, unlike Unity, which rebuilds the graphic and marks its
		/// layout for rebuild.
		/// </summary>
		public void Rebuild(CanvasUpdate update) { }
		public void SetLayoutDirty() { }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		/// <summary>The engine's built-in font, which every text has until another is set.</summary>
		public static readonly Font DefaultFont = new Font("Arial");

		public string text = string.Empty;
		public Font font = DefaultFont;
		public TextAnchor alignment = TextAnchor.UpperLeft;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		private bool _isOn;

		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value) return;
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public bool wholeNumbers;
		private float _minValue;
		private float _maxValue = 1f;
		private float _value;

		public float minValue
		{
			get { return _minValue; }
			set { _minValue = value; Set(_value); }
		}

		public float maxValue
		{
			get { return _maxValue; }
			set { _maxValue = value; Set(_value); }
		}

		/// <summary>Clamped to minValue..maxValue (rounded with wholeNumbers); a change raises onValueChanged.</summary>
		public float value
		{
			get { return _value; }
			set { Set(value); }
		}

		void Set(float v)
		{
			v = Mathf.Clamp(v, _minValue, _maxValue);
			if (wholeNumbers) v = Mathf.Round(v);
			if (v == _value) return;
			_value = v;
			onValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		/// <summary>
		/// A plain field here, whereas Unity's Scrollbar clamps value to 0..1 and raises
		/// onValueChanged when it changes.
		/// </summary>
		public float value;
	}

	public class LayoutElement : UIBehaviour
	{
		public float preferredHeight = -1f;
	}

	public class GridLayoutGroup : UIBehaviour
	{
		public Vector2 cellSize = new Vector2(100, 100);
	}
}
