using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Helpers that make a scene's objects as the engine loads them: UI objects with their
	/// components, texts looked up in the dictionary, popups and panels, blank placeholder art.
	/// </summary>
	public static class Build
	{
		public static GameObject Go(string name, Transform parent, bool active = true)
		{
			GameObject go = new GameObject(name, typeof(RectTransform));
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			go.SetActive(active);
			return go;
		}

		public static T Go<T>(string name, Transform parent, bool active = true) where T : Component
		{
			return Go(name, parent, active).AddComponent<T>();
		}

		public static T Add<T>(this Component component) where T : Component
		{
			return component.gameObject.AddComponent<T>();
		}

		/// <summary>A text; with a key, a dictionary item keeps it in the player's language.</summary>
		public static Text Label(string name, Transform parent, string key = null)
		{
			Text text = Go<Text>(name, parent);
			if (key != null)
			{
				text.Add<LanguageDictionaryItem>().Key = key;
			}
			return text;
		}

		public static Button Button(string name, Transform parent, string key)
		{
			Button button = Go<Button>(name, parent);
			button.Add<Image>().sprite = Blank("Button");
			Label("Label", button.transform, key);
			return button;
		}

		public static Image Image(string name, Transform parent, string sprite = null)
		{
			Image image = Go<Image>(name, parent);
			image.sprite = Blank(sprite ?? name);
			return image;
		}

		public static Panel Panel(string name, Transform parent, bool visible = true)
		{
			return Go<Panel>(name, parent, visible);
		}

		/// <summary>A popup (it hides itself once set up) whose hide animation ends with EndHide.</summary>
		public static T Popup<T>(string name, Transform parent, string textKey = null) where T : Popup
		{
			GameObject go = Go(name, parent);
			Animator animator = go.AddComponent<Animator>();
			animator.AddClipEvent("Hide", 0.25f, a => a.SendMessage("EndHide"));
			T popup = go.AddComponent<T>();
			if (textKey != null)
			{
				popup.Text = Label("Text", go.transform, textKey);
			}
			return popup;
		}

		/// <summary>Blank placeholder art, named after what it stands for.</summary>
		public static Sprite Blank(string name)
		{
			return new Sprite(name);
		}

		public static T Prefab<T>(T component) where T : Component
		{
			return Engine.MakePrefab(component);
		}

		public static GameObject GameplayManager(Parameters parameters)
		{
			GameObject go = new GameObject("GameplayManager");
			global::GameplayManager gameplay = go.AddComponent<global::GameplayManager>();
			gameplay.Parameters = parameters;
			gameplay.Player = go.AddComponent<Player>();
			return go;
		}

		public static Color Rgb(float r, float g, float b)
		{
			return new Color(r, g, b, 1f);
		}
	}
}
