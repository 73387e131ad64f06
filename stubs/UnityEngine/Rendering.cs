// Stand-in for the game engine's assets, rendering, animation and audio types: they keep their
// state only (no rendering, no sound output), and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return Activator.CreateInstance<T>();
		}
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(string name) { this.name = name; }
	}

	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

		public Material(string name) { this.name = name; }

		public void SetTexture(string property, Texture texture) { _properties[property] = texture; }
		public void SetColor(string property, Color c) { _properties[property] = c; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;

		/// <summary>The renderer's material (one is made on first use when none is set).</summary>
		public Material material
		{
			get { return sharedMaterial ?? (sharedMaterial = new Material("Default-Material")); }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1f;
	}

	public class CanvasGroup : Component
	{
	}

	public class Canvas : Behaviour
	{
	}

	/// <summary>
	/// Keeps the parameters set and records what is played. The clips themselves are not here: the
	/// scene may give a state or trigger an event that fires when its clip ends, as the clips' animation
	/// events and animated properties do.
	/// </summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		readonly HashSet<string> _triggers = new HashSet<string>();
		List<ClipEvent> _events = new List<ClipEvent>();
		public readonly List<string> Played = new List<string>();

		class ClipEvent
		{
			public string Name;
			public float Length;
			public Action<Animator> Action;
		}

		/// <summary>What the clip of a state or trigger does when it ends (set up by the scene).</summary>
		public void AddClipEvent(string stateOrTrigger, float length, Action<Animator> action)
		{
			_events.Add(new ClipEvent { Name = stateOrTrigger, Length = length, Action = action });
		}

		public string LastPlayed { get { return Played.Count > 0 ? Played[Played.Count - 1] : null; } }

		public IReadOnlyDictionary<string, bool> Bools { get { return _bools; } }

		public void SetBool(string name, bool value) { _bools[name] = value; }
		public bool GetBool(string name) { bool v; return _bools.TryGetValue(name, out v) && v; }

		public void SetTrigger(string name)
		{
			_triggers.Add(name);
			Run(name);
		}

		public void ResetTrigger(string name) { _triggers.Remove(name); }

		public void Play(string stateName)
		{
			Run(stateName);
		}

		public void StopPlayback() { }

		/// <summary>A new state interrupts the clips that were playing, and their end events.</summary>
		void Run(string name)
		{
			Engine.CancelAfter(this);
			Played.Add(name);
			foreach (ClipEvent e in _events)
			{
				if (e.Name != name) continue;
				if (gameObject.activeInHierarchy) Engine.After(this, e.Length, e.Action);
			}
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	[Serializable]
	public class AnimationCurve
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class MultilineAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
