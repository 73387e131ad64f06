// Small replacement of the SimpleJSON reader that the scripts use (JSON.Parse, node[int],
// node[string], Value); the parsing is handed on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
			{
				return new JSONNode(doc.RootElement.Clone());
			}
		}
	}

	/// <summary>A node of the parsed document; a missing entry reads as an empty node whose Value is "".</summary>
	public class JSONNode
	{
		static readonly JSONNode Missing = new JSONNode(default(JsonElement));
		readonly JsonElement _element;

		internal JSONNode(JsonElement element)
		{
			_element = element;
		}

		public JSONNode this[int index]
		{
			get
			{
				if (_element.ValueKind != JsonValueKind.Array || index < 0 || index >= _element.GetArrayLength()) return Missing;
				return new JSONNode(_element[index]);
			}
		}

		public JSONNode this[string key]
		{
			get
			{
				JsonElement child;
				return _element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(key, out child) ? new JSONNode(child) : Missing;
			}
		}

		public int Count
		{
			get
			{
				if (_element.ValueKind == JsonValueKind.Array) return _element.GetArrayLength();
				if (_element.ValueKind != JsonValueKind.Object) return 0;
				int n = 0;
				foreach (JsonProperty p in _element.EnumerateObject()) n++;
				return n;
			}
		}

		public string Value
		{
			get
			{
				switch (_element.ValueKind)
				{
					case JsonValueKind.String: return _element.GetString();
					case JsonValueKind.Number:
					case JsonValueKind.True:
					case JsonValueKind.False: return _element.GetRawText();
					default: return string.Empty;
				}
			}
		}
	}
}
