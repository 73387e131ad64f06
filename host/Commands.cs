using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The player's typed commands, in place of clicks and keys:
	///   click &lt;object path&gt; &lt;method&gt; [argument]   what a button does: the method, sent to the object
	///   key &lt;KeyCode&gt;                            the key is down for one frame
	///   wait &lt;seconds&gt;                           frames go by
	///   load &lt;scene&gt;                             loads a scene, as the main menu would
	///   screen [object path]                     what the player sees under the path
	/// Frames go by after each command.
	/// </summary>
	public class Commands
	{
		public const float FramesAfterCommand = 0.1f;
		private readonly TextWriter _output;

		public Commands(TextWriter output)
		{
			_output = output;
		}

		public void Run(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				return;
			}
			string[] parts = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (parts[0])
				{
					case "click":
						Click(parts[1], parts[2], parts.Length > 3 ? parts[3] : null);
						break;
					case "key":
						Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
						Engine.Frame();
						break;
					case "wait":
						Engine.Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
						break;
					case "load":
						Engine.LoadScene(parts[1]);
						break;
					case "screen":
						Screen(parts.Length > 1 ? parts[1] : null);
						return;
					default:
						_output.WriteLine("Unknown command: " + parts[0]);
						return;
				}
				Engine.Wait(FramesAfterCommand);
				_output.WriteLine("ok (scene " + Engine.LoadedScene + ")");
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is FormatException || e is InvalidOperationException)
			{
				_output.WriteLine("Cannot do that: " + e.Message);
			}
			catch (Exception e)
			{
				// A script's exception is logged and the game goes on, as the engine does.
				Debug.LogException(e);
				_output.WriteLine("Error: " + e.Message);
			}
		}

		/// <summary>
		/// Finds a live object by path: "Canvas/GalaxyView" from a root, or a name anywhere.
		/// </summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			foreach (GameObject root in Engine.LiveRoots())
			{
				if (root.name != parts[0])
				{
					continue;
				}
				Transform t = root.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					t = t.Find(parts[i]);
				}
				if (t != null)
				{
					return t.gameObject;
				}
			}
			foreach (GameObject go in Engine.AllLiveObjects())
			{
				if (go.name == path)
				{
					return go;
				}
			}
			throw new ArgumentException("no object " + path);
		}

		/// <summary>
		/// Sends the method to the object, as its button would; the argument is converted to the
		/// method's parameter (a number, a word, or an object path for a component).
		/// </summary>
		public static void Click(string path, string method, string argument)
		{
			GameObject target = Find(path);
			if (!target.activeInHierarchy)
			{
				throw new InvalidOperationException(path + " is not shown");
			}
			object value = null;
			if (argument != null)
			{
				value = Convert(target, method, argument);
			}
			target.SendMessage(method, value);
		}

		static object Convert(GameObject target, string method, string argument)
		{
			foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
			{
				for (Type type = behaviour.GetType(); type != null; type = type.BaseType)
				{
					foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						ParameterInfo[] parameters = m.GetParameters();
						if (m.Name != method || parameters.Length != 1)
						{
							continue;
						}
						Type parameterType = parameters[0].ParameterType;
						if (typeof(Component).IsAssignableFrom(parameterType))
						{
							return Find(argument).GetComponent(parameterType);
						}
						if (parameterType.IsEnum)
						{
							return Enum.Parse(parameterType, argument, true);
						}
						return System.Convert.ChangeType(argument, parameterType, CultureInfo.InvariantCulture);
					}
				}
			}
			return argument;
		}

		/// <summary>
		/// Prints the active objects under the path (the whole scene without one) with what they show.
		/// </summary>
		public void Screen(string path)
		{
			if (path != null)
			{
				Print(Find(path).transform, 0);
				return;
			}
			foreach (GameObject root in Engine.LiveRoots())
			{
				Print(root.transform, 0);
			}
		}

		void Print(Transform t, int depth)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			string state = Describe(t.gameObject);
			_output.WriteLine(new string(' ', depth * 2) + t.name + state);
			for (int i = 0; i < t.childCount; i++)
			{
				Print(t.GetChild(i), depth + 1);
			}
		}

		static string Describe(GameObject go)
		{
			string state = string.Empty;
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled && text.color.a > 0 && text.text.Length > 0)
			{
				state += " \"" + text.text.Replace("\n", " ") + "\"";
			}
			Image image = go.GetComponent<Image>();
			if (image != null && image.sprite != null)
			{
				state += " [" + image.sprite.name + "]";
			}
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			if (sprite != null && sprite.sprite != null)
			{
				state += " [" + sprite.sprite.name + "]";
			}
			Animator animator = go.GetComponent<Animator>();
			if (animator != null)
			{
				foreach (var flag in animator.Bools)
				{
					state += " " + flag.Key + "=" + flag.Value;
				}
			}
			Selectable selectable = go.GetComponent<Selectable>();
			if (selectable != null && (!selectable.interactable || !selectable.enabled))
			{
				state += " (disabled)";
			}
			Slider slider = go.GetComponent<Slider>();
			if (slider != null)
			{
				state += " value " + slider.value + " of " + slider.minValue + ".." + slider.maxValue;
			}
			Toggle toggle = go.GetComponent<Toggle>();
			if (toggle != null)
			{
				state += toggle.isOn ? " (on)" : " (off)";
			}
			return state;
		}
	}
}
